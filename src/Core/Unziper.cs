/*
 * Extracts a zip archive into a folder and deletes the archive only after extraction succeeds.
 */
using System.IO.Compression;

namespace Installer.Core
{
    internal class Unziper
    {
        internal static void Unzip(string filePath, string folderPath)
        {
            ZipFile.ExtractToDirectory(filePath, folderPath);
            System.IO.File.Delete(filePath);
        }
    }
}
