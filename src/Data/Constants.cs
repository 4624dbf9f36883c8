/*
 * Holds fixed installer identity strings, the registry command templates for the uninstall entry,
 * and download locations for the runtime installers per CPU architecture. The static constructor
 * reads the distribution channels from an attribute on the entry assembly and builds the
 * update-info URLs from them. The temp-file names are the ones InstallFlow saves downloaded
 * runtime installers under.
 */
using Installer.Attributes;
using System.Reflection;

namespace Installer.Data
{
    class Constants
    {
        /// <summary>
        /// Shown as the publisher text; kept as given.
        /// </summary>
        public const string Publisher = "北京晓明筑梦数据服务有限公司";
        public const string UninstallExe = "Uninstaller.exe";
        public const string StartExe = "PumpkinWindows.exe";
        public const string DisplayName = "南瓜电影";
        public const string DisplayUninstallName = "卸载南瓜电影";
        public const string DisplayEnglishName = "PumpkinWindows";
        public const string DisplayUninstallEnglishName = "UnInstallPumpkinWindows";
        /// <summary>
        /// File name of the downloaded package; InstallFlow saves it inside the install folder and
        /// unzips it there.
        /// </summary>
        public const string PackageZip = "PumpkinWindows.zip";

        /// <summary>
        /// Both channel fields are plain mutable statics, not readonly. Changing them after the
        /// type is first touched does not rebuild the URLs below.
        /// </summary>
        public static string Channel;
        public static string ArmChannel;

        /// <summary>
        /// The readonly URL fields are declared below but have no initializers, so the values
        /// assigned here are the ones that stick.
        /// </summary>
        static Constants()
        {
            // If there is no entry assembly or no AssemblyChannelAttribute, the built-in default
            // channel is used instead.
            Channel = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyChannelAttribute>()?.Channel ?? "surfaceWin0";

            ArmChannel = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyChannelAttribute>()?.ArmChannel ?? "surfaceArm0";

            // The channel is spliced into the request path, so each build channel asks for its own
            // latest release. The Win7 URL below uses a fixed channel instead.
            NewAppInfoUrl = "https://upgrade-api.miromex.cn:2020/software/rest/soft/getNewApp/" + Channel + "/1/5?isBetaRelease=1";

            Win7NewAppInfoUrl = "https://upgrade-api.miromex.cn:2020/software/rest/soft/getNewApp/Win0/1/5?isBetaRelease=3";

            Arm64NewAppInfoUrl = "https://upgrade-api.miromex.cn:2020/software/rest/soft/getNewApp/" + ArmChannel + "/1/5?isBetaRelease=1";
        }

        public static readonly string NewAppInfoUrl;
        public static readonly string Win7NewAppInfoUrl;
        public static readonly string Arm64NewAppInfoUrl;

        /// <summary>
        /// Placeholders: {0} is the value name, {1} the registry type, and {2} the data, which is
        /// wrapped in quotes so paths with spaces survive.
        /// </summary>
        public const string AddRegistryCmdFormat = "reg add HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\PumpkinWindows /v {0} /t {1} /d \"{2}\"";
        /// <summary>
        /// /f removes the whole uninstall key without a confirmation prompt.
        /// </summary>
        public const string DelRegistryCmd = "reg delete HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\PumpkinWindows /f";
        /// <summary>
        /// {0} is the value name to read from the uninstall key.
        /// </summary>
        public const string QueryRegistryCmd = @"reg query HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\PumpkinWindows /v {0}";

        /// <summary>
        /// There is one runtime installer per architecture; the caller picks one and stores it in
        /// GlobalData.
        /// </summary>
        public const string Net6X86DownloadUrl = @"https://download.visualstudio.microsoft.com/download/pr/1ae73e99-0083-4dbb-b0c1-438385f1b593/3dadc5bcb35f51e35741ecb4429f51be/windowsdesktop-runtime-6.0.35-win-x86.exe";
        public const string Net6X64DownloadUrl = @"https://download.visualstudio.microsoft.com/download/pr/0bfb4b48-9221-491f-8157-eed2307f13e6/3d7890b36ae32759d141633afd43787e/windowsdesktop-runtime-6.0.35-win-x64.exe";
        public const string Net6Arm64DownloadUrl = @"https://download.visualstudio.microsoft.com/download/pr/59aa44e0-fc7b-49e3-a47b-9b9b186e5716/f819ee6c199b807772b9d313317a0c39/windowsdesktop-runtime-6.0.35-win-arm64.exe";

        public const string Net8X86DownloadUrl = @"https://download.visualstudio.microsoft.com/download/pr/9836a475-66af-47eb-a726-8046c47ce6d5/ccb7d60db407a6d022a856852ef9e763/windowsdesktop-runtime-8.0.10-win-x86.exe";
        public const string Net8X64DownloadUrl = @"https://download.visualstudio.microsoft.com/download/pr/f398d462-9d4e-4b9c-abd3-86c54262869a/4a8e3a10ca0a9903a989578140ef0499/windowsdesktop-runtime-8.0.10-win-x64.exe";
        public const string Net8Arm64DownloadUrl = "https://download.visualstudio.microsoft.com/download/pr/c1387fab-1960-4cdc-8653-1e0333f6385a/3bd819d5f2aecff94803006a9e2c945a/windowsdesktop-runtime-8.0.10-win-arm64.exe";

        /// <summary>
        /// InstallFlow appends these names to the temp path for downloads and deletes the files
        /// after running them.
        /// </summary>
        public const string Net6RuntimeExe = "windowsdesktop-runtime-6.exe";
        public const string Net8RuntimeExe = "windowsdesktop-runtime-8.exe";

        public const string Webview2X86DownloadUrl = "https://msedge.sf.dl.delivery.mp.microsoft.com/filestreamingservice/files/3f194246-d66f-4290-80aa-ba80e7c4d996/MicrosoftEdgeWebView2RuntimeInstallerX86.exe";
        public const string Webview2X64DownloadUrl = "https://msedge.sf.dl.delivery.mp.microsoft.com/filestreamingservice/files/4bb4ec02-b6af-4b91-a938-4004be3d0782/MicrosoftEdgeWebView2RuntimeInstallerX64.exe";
        public const string Webview2Arm64DownloadUrl = "https://msedge.sf.dl.delivery.mp.microsoft.com/filestreamingservice/files/4d894dba-6186-4e32-938b-d1017034d020/MicrosoftEdgeWebView2RuntimeInstallerARM64.exe";
        public const string Webview2RuntimeExe = "Webview2Runtime.exe";
    }
}
