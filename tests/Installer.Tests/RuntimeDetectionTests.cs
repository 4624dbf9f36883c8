/*
 * Tests Register's runtime detection against real registry keys, deleting each key before and
 * after so that leftovers from other runs can't leak in. A value named 6.0.35 under the x64
 * desktop runtime key makes .net6 found but not .net8, and the x86 check still sees nothing;
 * adding 8.0.10 makes .net8 found. WebView2 counts as present once its client key exists under the
 * current user, even when it is empty.
 */
using Installer.Core;
using Installer.Data;
using Microsoft.Win32;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// Mono keeps the registry in files; each test writes its own keys and removes them.
    /// </summary>
    public class RuntimeDetectionTests
    {
        const string DesktopRuntimeKey = @"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x64\sharedfx\Microsoft.WindowsDesktop.App";
        const string Webview2Key = @"Software\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";

        [Fact]
        public void DesktopRuntimeIsFoundByItsMajorVersion()
        {
            // With false, DeleteSubKeyTree doesn't throw on a missing key, so both a clean
            // registry and a leftover key start from nothing.
            Registry.LocalMachine.DeleteSubKeyTree(DesktopRuntimeKey, false);
            Assert.False(Register.DetectNet6Runtime(ArchitectureEnum.x64));
            Assert.False(Register.DetectNet8Runtime(ArchitectureEnum.x64));
            try
            {
                using (var key = Registry.LocalMachine.CreateSubKey(DesktopRuntimeKey))
                {
                    // The version is written as the value's name, with 1 as its data.
                    key.SetValue("6.0.35", 1, RegistryValueKind.DWord);
                }
                Assert.True(Register.DetectNet6Runtime(ArchitectureEnum.x64));
                Assert.False(Register.DetectNet8Runtime(ArchitectureEnum.x64));
                // The only key written is the x64 one, so the x86 check finds nothing.
                Assert.False(Register.DetectNet6Runtime(ArchitectureEnum.x86));

                // CreateSubKey opens the existing key, so 8.0.10 is added beside 6.0.35 rather
                // than replacing it.
                using (var key = Registry.LocalMachine.CreateSubKey(DesktopRuntimeKey))
                {
                    key.SetValue("8.0.10", 1, RegistryValueKind.DWord);
                }
                Assert.True(Register.DetectNet8Runtime(ArchitectureEnum.x64));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(DesktopRuntimeKey, false);
            }
        }

        [Fact]
        public void Webview2IsFoundByItsClientKey()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Webview2Key, false);
            Assert.False(Register.DetectWebview2Runtime(ArchitectureEnum.x64));
            try
            {
                // Close releases the handle at once, since only the key's existence is tested.
                Registry.CurrentUser.CreateSubKey(Webview2Key).Close();
                Assert.True(Register.DetectWebview2Runtime(ArchitectureEnum.x64));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(Webview2Key, false);
            }
        }
    }
}
