/*
 * Recursively copies a directory tree, creating missing target folders and leaving any file that
 * already exists in the target untouched.
 */
namespace Core.Helpers
{
    #region Using Directives

    using System.IO;

    #endregion

    public static class FileHelper
    {
        /// <summary>
        /// Копирует все файлы и папки с сохранением структуры
        /// </summary>
        /// <param name="sourceDirName">Папка источник</param>
        /// <param name="destDirName">Папка назначения</param>
        public static void DirectoryCopy(string sourceDirName, string destDirName)
        {
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // If the source directory does not exist, GetFiles throws DirectoryNotFoundException,
            // by which time the destination has already been created.
            var dir = new DirectoryInfo(sourceDirName);

            foreach (var file in dir.GetFiles())
            {
                var path = Path.Combine(destDirName, file.Name);
                // Existing target files are skipped rather than overwritten, so running the copy
                // again only adds files that are missing.
                if (!File.Exists(path))
                {
                    file.CopyTo(path);
                }
            }

            foreach (var subDir in dir.GetDirectories())
            {
                var path = Path.Combine(destDirName, subDir.Name);
                // Each subdirectory recurses with a target path of the same name, which keeps the
                // tree's structure.
                DirectoryCopy(subDir.FullName, path);
            }
        }
    }
}
