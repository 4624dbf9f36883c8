/*
 * Whether the app is absent, current, or older than the server's version.
 */
namespace Installer.Data
{
    enum APPStateEnum
    {
        FirstInstall,
        HasInstall,
        NeedUpdate
    }
}
