/*
 * Processor architecture; CheckFlow picks runtime downloads and the Arm64 channel by it.
 */
namespace Installer.Data
{
    enum ArchitectureEnum
    {
        x86,
        x64,
        Arm64
    }
}
