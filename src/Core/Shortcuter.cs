using System;
using System.Runtime.InteropServices.ComTypes;

namespace Installer.Core
{
    internal class Shortcuter
    {
        //创建桌面快捷
        public static void CreateDesktopShortcut(string installPath)
        {
            void action(string name)
            {
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                var shortcut = shell.CreateShortcut(desktopPath + $"\\{name}.lnk");
                shortcut.TargetPath = installPath + "\\PumpkinWindows.exe";
                shortcut.WorkingDirectory = installPath;
                shortcut.Save();
            }
            try
            {
                action("南瓜电影");
            }
            catch (Exception ex)
            {
                action("PumpkinWindows");
                App.Log("CreateDesktopShortcut " + ex.Message);
            }
        }

        //创建菜单快捷 
        public static void CreateMenuShortcut(string installPath)
        {
            void action(string name)
            {
                string menuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + $"\\{name}";
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                if (!System.IO.Directory.Exists(menuPath))
                {
                    System.IO.Directory.CreateDirectory(menuPath);
                }
                var shortcut = shell.CreateShortcut(menuPath + $"\\{name}.lnk");
                shortcut.TargetPath = installPath + "\\PumpkinWindows.exe";
                shortcut.WorkingDirectory = installPath;
                shortcut.Save();
            }
            try
            {
                action("南瓜电影");
            }
            catch (Exception ex)
            {
                action("PumpkinWindows");
                App.Log("CreateMenuShortcut " + ex.Message);
            }
        }
        public static void CreateMenuUninstallShortcut(string installPath)
        {
            void action(string name, string uninstallName)
            {
                string menuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + $"\\{name}";
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                if (!System.IO.Directory.Exists(menuPath))
                {
                    System.IO.Directory.CreateDirectory(menuPath);
                }
                var shortcut = shell.CreateShortcut(menuPath + $"\\{uninstallName}.lnk");
                shortcut.TargetPath = installPath + "\\Uninstaller.exe";
                shortcut.WorkingDirectory = installPath;
                shortcut.Save();
            }
            try
            {
                action("南瓜电影", "卸载南瓜电影");
            }
            catch (Exception ex)
            {
                action("PumpkinWindows", "UnInstallPumpkinWindows");
                App.Log("CreateMenuUninstallShortcut " + ex.Message);
            }
        }

        //删除桌面快捷
        public static void DelDesktopShortcut()
        {
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (System.IO.File.Exists(desktopPath + $"\\南瓜电影.lnk"))
            {
                System.IO.File.Delete(desktopPath + $"\\南瓜电影.lnk");
            }
            if (System.IO.File.Exists(desktopPath + $"\\PumpkinWindows.lnk"))
            {
                System.IO.File.Delete(desktopPath + $"\\PumpkinWindows.lnk");
            }
        }
        //删除菜单快捷 
        public static void DelMenuShortcut()
        {
            string menuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            if (System.IO.Directory.Exists(menuPath + $"\\南瓜电影"))
            {
                System.IO.Directory.Delete(menuPath + $"\\南瓜电影", true);
            }
            if (System.IO.Directory.Exists(menuPath + $"\\PumpkinWindows"))
            {
                System.IO.Directory.Delete(menuPath + $"\\PumpkinWindows", true);
            }
        }
    }
}
