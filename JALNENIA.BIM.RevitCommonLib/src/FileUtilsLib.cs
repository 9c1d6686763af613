using System.IO;
using System.IO.Compression;

namespace JALNENIA.BIM.RevitCommonLib
{
    public static class FileUtilsLib
    {
        /// <summary>
        /// Zips a folder, or a single file, into the archive zipPath; an existing archive is replaced.
        /// </summary>
        public static void CompressFile(string sourcePath, string zipPath)
        {
            if (File.Exists(zipPath))
            {
                File.Delete(zipPath);
            }
            if (Directory.Exists(sourcePath))
            {
                ZipFile.CreateFromDirectory(sourcePath, zipPath);
                return;
            }
            using (ZipArchive archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(sourcePath, Path.GetFileName(sourcePath));
            }
        }
    }
}
