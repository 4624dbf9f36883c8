/*
 * Windows versions; CheckFlow treats win7 apart, with its own build and .net6.
 */
namespace Installer.Data
{
    enum OSEnum
    {
        win7,
        win10,
        win11
    }
}
