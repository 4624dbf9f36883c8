/*
 * Detects the OS version, OS architecture and whether a .NET SDK is present by running shell
 * commands and parsing their text output. Each query tries wmic first and falls back to a
 * PowerShell CIM query when parsing throws. An unknown OS or architecture maps to win10 or x64.
 * ExecuteCMD swallows its own errors and returns an empty string, so callers see a parse failure
 * rather than an exception.
 */
using Installer.Data;
using System;
using System.Diagnostics;

namespace Installer.Core
{
    internal class CMD
    {
        internal static OSEnum GetOS()
        {
            string os = string.Empty;
            try
            {
                // If the output is empty, IndexOf gives -1, the start index becomes 6, and
                // Substring throws, which sends control to the PowerShell fallback.
                var tempOs = ExecuteCMD("wmic os get Version");
                // The 7 skips past the "Version" header text, so the rest of the output, trimmed,
                // is the version number.
                var tempIndex = tempOs.IndexOf("Version") + 7;
                os = tempOs.Substring(tempIndex).Trim();
                App.Log("GetOS Success: " + os + " ");
            }
            catch (Exception ex)
            {
                try
                {
                    App.Log("GetOS Failed: " + ex.Message + " ");
                    os = ExecuteCMD("PowerShell (Get-CimInstance Win32_OperatingSystem).Version").Replace(" ", "");
                    App.Log("GetOS2 Success: " + os + " ");
                }
                catch (Exception ex2)
                {
                    App.Log("GetOS2 Failed: " + ex2.Message + " ");
                }
            }
            if (string.IsNullOrWhiteSpace(os) == false)
            {
                try
                {
                    // Worked cases: "10.0.22631" is win11, "10.0.19045" is win10, "6.1.7601" is
                    // win7, and "6.0.6002" falls through to the win10 default. Text that does not
                    // parse as a Version also yields win10.
                    var ver = new System.Version(os);
                    if (ver >= new System.Version("10.0.22000")) return OSEnum.win11;
                    if (ver >= new System.Version("10.0.0")) return OSEnum.win10;
                    if (ver >= new System.Version("6.1.0")) return OSEnum.win7;
                    return OSEnum.win10;
                }
                catch
                {
                    return OSEnum.win10;
                }
            }
            return OSEnum.win10;
        }

        internal static ArchitectureEnum GetOSArchitecture()
        {
            string architecture = string.Empty;
            try
            {
                var tempArch = ExecuteCMD("wmic os get osarchitecture");
                // The 15 skips the 14-character header plus one more character. On empty output
                // the Substring throws and the PowerShell fallback runs.
                var tempIndex = tempArch.IndexOf("osarchitecture") + 15;
                architecture = tempArch.Substring(tempIndex).Trim();
                App.Log("GetOSArchitecture Success: " + architecture + " ");
            }
            catch (Exception ex)
            {
                App.Log("GetOSArchitecture Failed: " + ex.Message + " ");
                try
                {
                    architecture = ExecuteCMD("PowerShell (Get-CimInstance Win32_OperatingSystem).OSArchitecture");
                    App.Log("GetOSArchitecture2 Success: " + architecture + " ");
                }
                catch (Exception ex2)
                {
                    App.Log("GetOSArchitecture2 Failed: " + ex2.Message + " ");
                }
            }
            // ARM is tested first because text such as "ARM 64-bit" also contains "64" and would
            // otherwise be classed as x64.
            if (architecture.IndexOf("ARM 64", StringComparison.OrdinalIgnoreCase) >= 0) return ArchitectureEnum.Arm64;
            if (architecture.Contains("64")) return ArchitectureEnum.x64;
            if (architecture.Contains("32")) return ArchitectureEnum.x86;
            // Empty or unrecognised text, for example after both queries failed, defaults to x64.
            return ArchitectureEnum.x64;
        }

        internal static bool DetectNet6SDK()
        {
            try
            {
                // Succeeds only if the output is exactly a parsable version. Empty or extra text
                // throws, which is caught and gives false.
                var version = ExecuteCMD("dotnet --version");
                var v = new System.Version(version);
                // For example "6.0.100" and "8.0.204" give true, while "5.0.400" gives false.
                return v >= new System.Version("6.0.100");
            }
            catch (Exception ex)
            {
                App.Log("DetectNet6 Failed: " + ex.Message + " ");
                return false;
            }
        }

        /// <summary>
        /// Runs one command line in a hidden cmd.exe through redirected stdin and returns only the
        /// text printed after the echoed command. Any failure is logged and turned into an empty
        /// string.
        /// </summary>
        internal static string ExecuteCMD(string command)
        {
            try
            {
                using (Process p = new Process())
                {
                    // Appending "&exit" makes cmd quit after the command; without it, cmd keeps
                    // waiting for input and ReadToEnd would never return. For example, "dir&"
                    // becomes "dir&exit".
                    command = command.Trim().TrimEnd('&') + "&exit";
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardInput = true;
                    p.StartInfo.Verb = "runas";
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    p.StartInfo.FileName = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\cmd.exe";
                    p.Start();
                    p.StandardInput.WriteLine(command);
                    p.StandardInput.AutoFlush = true;
                    string output = p.StandardOutput.ReadToEnd();

                    // cmd echoes the prompt and the typed command into stdout. The slice starts
                    // just after that echo, so only the command's own output remains.
                    var tempIndex = output.IndexOf(command) + command.Length;
                    output = output.Substring(tempIndex, output.Length - tempIndex).Trim();
                    p.WaitForExit();
                    p.Close();
                    return output;
                }
            }
            catch (Exception ex)
            {
                App.Log("ExecuteCMD 失败:" + ex.Message);
                return string.Empty;
            }
        }
    }
}
