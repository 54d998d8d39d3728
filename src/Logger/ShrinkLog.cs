using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Logger
{
    /// <summary>
    /// Limits of the log archive.
    /// </summary>
    public class ShrinkLogConfig
    {
        /// <summary>
        /// Size the archive folder is kept under, in megabytes.
        /// </summary>
        public int MaximumLogSizeMB { get; set; } = 100;
    }

    /// <summary>
    /// Archive upkeep: log files of past days are zipped one by one, then the oldest zips are
    /// deleted while the folder is larger than the limit.
    /// </summary>
    public static class ShrinkLog
    {
        public class ShrinkResult
        {
            public int FilesZipped { get; set; }
            public int ZippedDeleted { get; set; }
            public double LogSizeMB { get; set; }
        }

        public static ShrinkResult Shrink(string archivePath, ShrinkLogConfig config)
        {
            var result = new ShrinkResult();
            var folder = new DirectoryInfo(archivePath);
            if (!folder.Exists)
                return result;

            // Today's files may still be written to, so only older ones are zipped.
            foreach (var log in folder.GetFiles("*.log").Where(f => f.LastWriteTime.Date < DateTime.Today))
            {
                var zipPath = log.FullName + ".zip";
                if (File.Exists(zipPath))
                    File.Delete(zipPath);
                using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                    zip.CreateEntryFromFile(log.FullName, log.Name, CompressionLevel.Optimal);
                File.SetLastWriteTime(zipPath, log.LastWriteTime);
                log.Delete();
                result.FilesZipped++;
            }

            var limit = (long)config.MaximumLogSizeMB * 1024 * 1024;
            var files = folder.GetFiles();
            var size = files.Sum(f => f.Length);
            foreach (var zip in files.Where(f => f.Extension.Equals(".zip", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f.LastWriteTime))
            {
                if (size <= limit)
                    break;
                size -= zip.Length;
                zip.Delete();
                result.ZippedDeleted++;
            }

            result.LogSizeMB = size / (1024.0 * 1024.0);
            return result;
        }
    }
}
