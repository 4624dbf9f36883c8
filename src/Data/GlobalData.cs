/*
 * Process-wide mutable state passed between installer steps. An empty runtime URL makes
 * InstallFlow skip that runtime's download and install.
 */
namespace Installer.Data
{
    class GlobalData
    {
        internal static string InstallVersion { get; set; } = "0.0.0.0";
        internal static double InstallSize { get; set; } = 100;
        internal static string InstallPath { get; set; }
        internal static string PackageUrl { get; set; }
        internal static string Webview2Url { get; set; }
        internal static string Net6Url { get; set; }
        internal static string Net8Url { get; set; }

        internal static APPStateEnum AppState { get; set; }
    }
}
