/*
 * Tests file helpers against real temporary folders. The first test zips a random temp folder
 * holding a nested Configs file. It checks that Unziper.Unzip recreates both files under the
 * install path and deletes the zip, and it removes the folder afterwards. The second test expects
 * a positive free space for the temp drive's root and -1 for Q:\, which it assumes is absent.
 */
using Installer.Core;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Installer.Tests
{
    public class FileTests
    {
        [Fact]
        public void UnzipExtractsIntoTheFolderAndDeletesTheZip()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var source = Path.Combine(folder, "source");
            Directory.CreateDirectory(Path.Combine(source, "Configs"));
            File.WriteAllText(Path.Combine(source, "app.exe"), "app");
            File.WriteAllText(Path.Combine(source, "Configs", "user.json"), "{}");
            var zip = Path.Combine(folder, "package.zip");
            // CreateFromDirectory stores entries relative to source, so the zip holds app.exe and
            // Configs/user.json without the source folder's name.
            ZipFile.CreateFromDirectory(source, zip);
            // The install folder is never created here, so Unzip has to make it itself.
            var install = Path.Combine(folder, "install");
            try
            {
                Unziper.Unzip(zip, install);

                Assert.Equal("app", File.ReadAllText(Path.Combine(install, "app.exe")));
                Assert.True(File.Exists(Path.Combine(install, "Configs", "user.json")));
                Assert.False(File.Exists(zip));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DiskFreeSpaceIsReadForAnExistingDriveOnly()
        {
            var root = Path.GetPathRoot(Path.GetTempPath());

            Assert.True(Utils.GetDiskFreeSpace(root) > 0);
            Assert.Equal(-1, Utils.GetDiskFreeSpace(@"Q:\"));
        }
    }
}
