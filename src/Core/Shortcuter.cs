/*
 * Creates and removes desktop and Start Menu shortcuts through the WScript.Shell COM object,
 * reached with dynamic. Each create method first tries the localized display name; if anything
 * throws, it repeats the same steps with the English name and then logs the first error. Shortcuts
 * point at the start or uninstall executable inside the install path and use that path as their
 * working directory. The delete methods remove whatever exists under either name and let file
 * errors propagate.
 */
using Installer.Data;
using System;

namespace Installer.Core
{
    internal class Shortcuter
    {
        //创建桌面快捷
        public static void CreateDesktopShortcut(string installPath)
        {
            // Builds Desktop\<name>.lnk and writes it with Save.
            void action(string name)
            {
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                var shortcut = shell.CreateShortcut(desktopPath + $"\\{name}.lnk");
                shortcut.TargetPath = installPath + "\\" + Constants.StartExe;
                shortcut.WorkingDirectory = installPath;
                shortcut.Save();
            }
            try
            {
                action(Constants.DisplayName);
            }
            catch (Exception ex)
            {
                // If this retry also throws, the exception leaves the method and the log line
                // below is never reached.
                action(Constants.DisplayEnglishName);
                App.Log("CreateDesktopShortcut " + ex.Message);
            }
        }

        //创建菜单快捷 
        public static void CreateMenuShortcut(string installPath)
        {
            void action(string name)
            {
                // Shortcuts live in a per-app folder under the user's Start Menu, such as
                // StartMenu\<name>\<name>.lnk. The folder is created when missing.
                string menuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + $"\\{name}";
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                if (!System.IO.Directory.Exists(menuPath))
                {
                    System.IO.Directory.CreateDirectory(menuPath);
                }
                var shortcut = shell.CreateShortcut(menuPath + $"\\{name}.lnk");
                shortcut.TargetPath = installPath + "\\" + Constants.StartExe;
                shortcut.WorkingDirectory = installPath;
                shortcut.Save();
            }
            try
            {
                action(Constants.DisplayName);
            }
            catch (Exception ex)
            {
                action(Constants.DisplayEnglishName);
                App.Log("CreateMenuShortcut " + ex.Message);
            }
        }
        public static void CreateMenuUninstallShortcut(string installPath)
        {
            // Places the uninstall shortcut in the same Start Menu folder that CreateMenuShortcut
            // uses, so DelMenuShortcut removes both together.
            void action(string name, string uninstallName)
            {
                string menuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + $"\\{name}";
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                if (!System.IO.Directory.Exists(menuPath))
                {
                    System.IO.Directory.CreateDirectory(menuPath);
                }
                var shortcut = shell.CreateShortcut(menuPath + $"\\{uninstallName}.lnk");
                shortcut.TargetPath = installPath + "\\" + Constants.UninstallExe;
                shortcut.WorkingDirectory = installPath;
                shortcut.Save();
            }
            try
            {
                action(Constants.DisplayName, Constants.DisplayUninstallName);
            }
            catch (Exception ex)
            {
                action(Constants.DisplayEnglishName, Constants.DisplayUninstallEnglishName);
                App.Log("CreateMenuUninstallShortcut " + ex.Message);
            }
        }

        //删除桌面快捷
        public static void DelDesktopShortcut()
        {
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (System.IO.File.Exists(desktopPath + $"\\{Constants.DisplayName}.lnk"))
            {
                System.IO.File.Delete(desktopPath + $"\\{Constants.DisplayName}.lnk");
            }
            if (System.IO.File.Exists(desktopPath + $"\\{Constants.DisplayEnglishName}.lnk"))
            {
                System.IO.File.Delete(desktopPath + $"\\{Constants.DisplayEnglishName}.lnk");
            }
        }
        //删除菜单快捷 
        public static void DelMenuShortcut()
        {
            // Deletes the whole folder recursively, which also removes the uninstall shortcut.
            // Both the localized and the English folder names are tried, since either may have
            // been created.
            string menuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            if (System.IO.Directory.Exists(menuPath + $"\\{Constants.DisplayName}"))
            {
                System.IO.Directory.Delete(menuPath + $"\\{Constants.DisplayName}", true);
            }
            if (System.IO.Directory.Exists(menuPath + $"\\{Constants.DisplayEnglishName}"))
            {
                System.IO.Directory.Delete(menuPath + $"\\{Constants.DisplayEnglishName}", true);
            }
        }
    }
}
