/*
 * Install stages, declared in order with implicit values 0 through 3.
 */
namespace Installer.Data
{
    enum InstallStateEnum
    {
        LoadingEnv,
        StartInstall,
        Installing,
        InstallComplete
    }
}
