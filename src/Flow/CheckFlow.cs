/*
 * Decides what the installer must fetch. It reads the OS and architecture, asks the update server
 * for the package that matches them, and fills GlobalData with the package URL, size, install
 * state and new version. It then sets a download URL for each missing runtime: .net6 on Windows 7
 * or .net8 elsewhere, plus WebView2. It assigns nothing for a runtime that is already present.
 */
using Installer.Core;
using Installer.Data;
using System;
using System.Globalization;

namespace Installer.Flow
{
    internal class CheckFlow
    {
        /// <summary>
        /// Reads the system and the update server's reply into GlobalData: the package, its size,
        /// the install state and the runtimes the machine lacks.
        /// </summary>
        internal static void Start()
        {
            var os = CMD.GetOS();
            var architecture = CMD.GetOSArchitecture();
            App.Log("CheckFlow os: " + os + " architecture: " + architecture);

            // Windows 7 gets its own build, which runs on .net6; Arm64 has its own channel.
            var url = os == OSEnum.win7 ? Constants.Win7NewAppInfoUrl : architecture == ArchitectureEnum.Arm64 ? Constants.Arm64NewAppInfoUrl : Constants.NewAppInfoUrl;
            var newApp = WebClienter.GetNewAppInfo(url);
            // A failed request or an empty content reports the error and returns, so none of the
            // GlobalData values below are set.
            if (newApp?.Content == null)
            {
                App.UnhandledError("获取安装包信息失败");
                return;
            }

            GlobalData.PackageUrl = newApp.Content.Path;
            // 文件大小 (MB)
            if (double.TryParse(newApp.Content.FileSize, NumberStyles.Float, CultureInfo.InvariantCulture, out var size))
            {
                // Parsing with the invariant culture reads "215.5" as 215.5 even where the decimal
                // separator is a comma; an unparsable size leaves InstallSize as it was.
                GlobalData.InstallSize = size;
            }

            // GetRegedit replaces the default version only when it finds an install.
            if (GlobalData.InstallVersion != "0.0.0.0")
            {
                GlobalData.AppState = new Version(newApp.Content.Version) > new Version(GlobalData.InstallVersion) ? APPStateEnum.NeedUpdate : APPStateEnum.HasInstall;
            }
            else
            {
                GlobalData.AppState = APPStateEnum.FirstInstall;
            }
            // From here InstallVersion holds the server's version, not the installed one, so
            // AppState has to be computed before this line.
            GlobalData.InstallVersion = newApp.Content.Version;
            App.Log("CheckFlow AppState: " + GlobalData.AppState + " version: " + GlobalData.InstallVersion);

            if (os == OSEnum.win7)
            {
                // Windows 7 gets the .net6 URL only when neither the registry check nor
                // CMD.DetectNet6SDK finds it.
                if (!Register.DetectNet6Runtime(architecture) && !CMD.DetectNet6SDK())
                {
                    GlobalData.Net6Url = ByArchitecture(architecture, Constants.Net6X86DownloadUrl, Constants.Net6X64DownloadUrl, Constants.Net6Arm64DownloadUrl);
                }
            }
            else if (!Register.DetectNet8Runtime(architecture))
            {
                GlobalData.Net8Url = ByArchitecture(architecture, Constants.Net8X86DownloadUrl, Constants.Net8X64DownloadUrl, Constants.Net8Arm64DownloadUrl);
            }
            if (!Register.DetectWebview2Runtime(architecture))
            {
                GlobalData.Webview2Url = ByArchitecture(architecture, Constants.Webview2X86DownloadUrl, Constants.Webview2X64DownloadUrl, Constants.Webview2Arm64DownloadUrl);
            }
        }

        /// <summary>
        /// The x64 URL sits in the default branch, so it also serves any value outside the three
        /// enum members.
        /// </summary>
        private static string ByArchitecture(ArchitectureEnum architecture, string x86, string x64, string arm64)
        {
            switch (architecture)
            {
                case ArchitectureEnum.x86:
                    return x86;
                case ArchitectureEnum.Arm64:
                    return arm64;
                default:
                    return x64;
            }
        }
    }
}
