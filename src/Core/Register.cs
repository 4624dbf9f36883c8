/*
 * Records the installed app in the current user's Uninstall registry key, reads it back to find an
 * existing install, and checks the registry for the WebView2 and .NET desktop runtimes. AddRegedit
 * first runs DelRegedit, then writes each value directly through the Registry API. GetRegedit and
 * DelRegedit instead run command strings from Constants through CMD, and GetRegedit parses their
 * text output. GetRegedit fills the shared GlobalData install path, version or first-install
 * state. The Detect methods only read keys and turn any exception into false.
 */
using Installer.Data;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Installer.Core
{
    internal class Register
    {
        /// <summary>
        /// Each tuple holds a name, a type and a value. Values keep backslash-escaped quotes so the
        /// same text fits Constants.AddRegistryCmdFormat in the log line, and the quotes are
        /// unescaped only when written. The loop stops at the first value that fails, so later
        /// values stay unwritten.
        /// </summary>
        public static void AddRegedit(string installPath, string version, double size)
        {
            // Runs the delete command before writing. DelRegedit catches and logs its own errors,
            // so writing goes ahead even if that step fails.
            DelRegedit();
            // EstimatedSize is size times 1024, truncated to a whole number: 123.45 gives
            // 126412.8, which is stored as 126412. InstallDateTime uses DateTime text in the
            // current culture.
            var paths = new List<Tuple<string, string, string>> { new Tuple<string, string, string>("DisplayIcon", "REG_SZ", $"\\\"{installPath}\\logo.ico\\\""), new Tuple<string, string, string>("DisplayName", "REG_SZ", Constants.DisplayName), new Tuple<string, string, string>("DisplayVersion", "REG_SZ", version), new Tuple<string, string, string>("EstimatedSize", "REG_DWORD", $"{(long)(size * 1024)}"), new Tuple<string, string, string>("InstallDateTime", "REG_SZ", $"{DateTime.Now}"), new Tuple<string, string, string>("InstallLocation", "REG_SZ", $"\\\"{installPath}\\\""), new Tuple<string, string, string>("Publisher", "REG_SZ", "示例发行商"), new Tuple<string, string, string>("UninstallString", "REG_SZ", $"\\\"{installPath}\\{Constants.UninstallExe}\\\"") };
            foreach (var key in paths)
            {
                string ret_val;
                try
                {
                    using (var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\PumpkinWindows"))
                    {
                        if (key.Item2 == "REG_DWORD")
                        {
                            // The DWORD text is parsed back to a long and cast unchecked to int,
                            // so values above int.MaxValue wrap instead of throwing.
                            regKey.SetValue(key.Item1, unchecked((int)long.Parse(key.Item3)), RegistryValueKind.DWord);
                        }
                        else
                        {
                            // Turns each escaped \" into a plain quote, so paths are stored
                            // wrapped in real quote characters.
                            regKey.SetValue(key.Item1, key.Item3.Replace("\\\"", "\""), RegistryValueKind.String);
                        }
                    }
                    ret_val = "successfully";
                }
                catch (Exception ex)
                {
                    ret_val = ex.Message;
                }
                App.Log("AddRegedit " + string.Format(Constants.AddRegistryCmdFormat, key.Item1, key.Item2, key.Item3) + $"  \n  Result: {ret_val}");
                // Only text containing "successfully" or "成功" counts as success. An exception
                // message without either word ends the method after logging.
                if (string.IsNullOrEmpty(ret_val) || (!ret_val.Contains("成功") && !ret_val.ToLower().Contains("successfully")))
                {
                    App.Log($"AddRegedit 写入注册表失败: {ret_val}");
                    return;
                }
            }
        }
        /// <summary>
        /// Reads InstallLocation and DisplayVersion by parsing the text printed by the query
        /// command. Both outputs must mention their value name, or the app is treated as a first
        /// install.
        /// </summary>
        internal static void GetRegedit()
        {
            var installLocation = CMD.ExecuteCMD(string.Format(Constants.QueryRegistryCmd, "InstallLocation"));
            var installVersion = CMD.ExecuteCMD(string.Format(Constants.QueryRegistryCmd, "DisplayVersion"));
            if (!string.IsNullOrWhiteSpace(installLocation) && installLocation.ToLower().Contains("installlocation") && !string.IsNullOrWhiteSpace(installVersion) && installVersion.ToLower().Contains("displayversion"))
            {
                // Strips line breaks, quotes, the key path, the value name and the type label,
                // leaving only the data. For example, the key path, a newline, then
                // InstallLocation REG_SZ "D:\App" reduces to D:\App. The Replace calls are
                // case-sensitive, unlike the checks above.
                var ret_location = installLocation.Replace("\r", "").Replace("\n", "").Replace("\"", "").Replace("HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\PumpkinWindows", "").Replace("InstallLocation", "").Replace("REG_SZ", "").Trim();
                var ret_version = installVersion.Replace("\r", "").Replace("\n", "").Replace("\"", "").Replace("HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\PumpkinWindows", "").Replace("DisplayVersion", "").Replace("REG_SZ", "").Trim();
                // Takes the found location and version only when the start executable exists
                // there. Otherwise GlobalData and AppState are left as they were.
                if (System.IO.File.Exists(System.IO.Path.Combine(ret_location, Constants.StartExe)))
                {
                    GlobalData.InstallPath = ret_location;
                    GlobalData.InstallVersion = ret_version;
                }
            }
            else
            {
                GlobalData.AppState = APPStateEnum.FirstInstall;
            }
        }
        /// <summary>
        /// Any failure from the command is logged and swallowed, so callers such as AddRegedit
        /// never see it.
        /// </summary>
        public static void DelRegedit()
        {
            try
            {
                CMD.ExecuteCMD(Constants.DelRegistryCmd);
            }
            catch(Exception ex)
            {
                App.Log("删除注册表失败: " + ex.Message);
            }
        }

        /// <summary>
        /// Only the presence of the WebView2 client key in either hive counts; its version is not
        /// read. For x64 the HKLM lookup uses the WOW6432Node view, while HKCU uses one path for
        /// both architectures. Any other architecture leaves both keys null and returns false.
        /// </summary>
        public static bool DetectWebview2Runtime(ArchitectureEnum architecture)//检查webview2
        {
            try
            {
                RegistryKey keyLocal = null, keyUser= null;
                switch (architecture)
                {
                    case ArchitectureEnum.x86:
                        keyLocal = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}");
                        keyUser = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}");
                        break;
                    case ArchitectureEnum.x64:
                        keyLocal = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}");
                        keyUser = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}");
                        break;
                }
                bool result = keyLocal != null || keyUser != null;
                keyLocal?.Close();
                keyUser?.Close();
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"DetectWebview2Runtime: {ex.Message}");
                return false;
            }
        }
        /// <summary>
        /// Reads the value names under the sharedfx key for the given architecture in the
        /// WOW6432Node view. Returns true if any name parses as a version with major 6, such as
        /// 6.0.25. Names that are not versions are skipped. A missing key leaves vNames null, Any
        /// then throws, and the catch returns false.
        /// </summary>
        public static bool DetectNet6Runtime(ArchitectureEnum architecture)
        {
            try
            {
                RegistryKey key = null;
                switch (architecture)
                {
                    case ArchitectureEnum.x64:
                        key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x64\sharedfx\Microsoft.WindowsDesktop.App");
                        break;
                    case ArchitectureEnum.x86:
                        key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x86\sharedfx\Microsoft.WindowsDesktop.App");
                        break;
                    case ArchitectureEnum.Arm64:
                        key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\arm64\sharedfx\Microsoft.WindowsDesktop.App");
                        break;
                }
                var vNames = key?.GetValueNames();
                key?.Close();
                return vNames.Any(x =>
                {
                    try
                    {
                        return new Version(x).Major == 6;
                    }
                    catch
                    {
                        return false;
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine($"DetectNet6Runtime: {ex.Message}");
                return false;
            }
        }
        /// <summary>
        /// Same lookup as DetectNet6Runtime, but it matches major version 8 instead, such as 8.0.4.
        /// </summary>
        public static bool DetectNet8Runtime(ArchitectureEnum architecture)
        {
            try
            {
                RegistryKey key = null;
                switch (architecture)
                {
                    case ArchitectureEnum.x64:
                        key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x64\sharedfx\Microsoft.WindowsDesktop.App");
                        break;
                    case ArchitectureEnum.x86:
                        key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x86\sharedfx\Microsoft.WindowsDesktop.App");
                        break;
                    case ArchitectureEnum.Arm64:
                        key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\arm64\sharedfx\Microsoft.WindowsDesktop.App");
                        break;
                }
                var vNames = key?.GetValueNames();
                key?.Close();
                return vNames.Any(x =>
                {
                    try
                    {
                        return new Version(x).Major == 8;
                    }
                    catch
                    {
                        return false;
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine($"DetectNet8Runtime: {ex.Message}");
                return false;
            }
        }
    }
}
