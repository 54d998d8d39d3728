/*
 * Exercises the file logger and the log shrinker against throwaway temp folders. The first test
 * swaps a Logger into the shared static LogFileManager.Instance, writes one info and one error
 * entry, flushes, and then polls the archive subfolder for the result; the finally block stops
 * that logger and restores the previous instance even when an assert fails. The second test seeds
 * three large old logs and one current log and checks which logs get zipped and which zips are
 * dropped to fit the size limit.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Common
{
	public class LoggerTests
	{
		public LoggerTests()
		{
			CommonSetup.Prepare();
		}

		[Fact]
		public void LogFileManagerWithTheLoggerWritesWhatItIsGiven()
		{
			var folder = Path.Combine(Path.GetTempPath(), "dormevio-log-" + Guid.NewGuid().ToString("N"));
			var previous = LogFileManager.Instance;
			try
			{
				LogFileManager.Instance = new Logger.Logger();
				LogFileManager.Instance.FolderPath = folder;

				Assert.True(LogFileManager.AddInfo("first line 1", "testlog"));
				Assert.True(LogFileManager.AddError("broken thing", new InvalidOperationException("inner cause"), "testerr"));
				LogFileManager.Instance.WriteAllStream();

				var archive = Path.Combine(folder, "archive");
				var info = ReadWhenWritten(archive, "testlog_*.log", "first line 1");
				var error = ReadWhenWritten(archive, "testerr_*.log", "broken thing");
				Assert.Contains("first line 1", info);
				Assert.Contains("broken thing", error);
				Assert.Contains("inner cause", error);
			}
			finally
			{
				LogFileManager.Instance.Stop();
				LogFileManager.Instance = previous;
			}
		}

		/// <summary>
		/// The logger writes its batches on a dataflow block after the flush returns.
		/// </summary>
		private static string ReadWhenWritten(string folder, string pattern, string text)
		{
			var written = "";
			// Polls up to 100 times, 50 ms apart (about five seconds), until the matching file
			// holds the text. A missing folder or file reads as empty, so the loop keeps waiting.
			for (var i = 0; i < 100 && !written.Contains(text); i++)
			{
				if (i > 0)
					Thread.Sleep(50);
				// SingleOrDefault throws if more than one file matches the pattern, so the test
				// also fails when a prefix produced several files.
				var file = Directory.Exists(folder) ? Directory.GetFiles(folder, pattern).SingleOrDefault() : null;
				written = file == null ? "" : File.ReadAllText(file);
			}
			return written;
		}

		[Fact]
		public void ShrinkZipsOldLogsAndDropsOldestZipsOverTheLimit()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dormevio-shrink-" + Guid.NewGuid().ToString("N"))).FullName;
			var random = new Random(1);
			for (var day = 1; day <= 3; day++)
			{
				// Random bytes barely compress, so each of the three 700 KB logs stays near 700 KB
				// when zipped. Three zips are about 2.1 MB; dropping the oldest leaves 1.4 MB,
				// still over the 1 MB limit, and dropping the next leaves 0.7 MB, hence two
				// deleted and only the newest kept.
				var bytes = new byte[700 * 1024];
				random.NextBytes(bytes);
				var path = Path.Combine(folder, $"app_2024010{day}#000.log");
				File.WriteAllBytes(path, bytes);
				File.SetLastWriteTime(path, new DateTime(2024, 1, day));
			}
			// This log gets the current write time rather than an old one, and it is expected to
			// stay unzipped.
			var today = Path.Combine(folder, "app_today#000.log");
			File.WriteAllText(today, "current");

			var result = Logger.ShrinkLog.Shrink(folder, new Logger.ShrinkLogConfig { MaximumLogSizeMB = 1 });

			Assert.Equal(3, result.FilesZipped);
			Assert.Equal(2, result.ZippedDeleted);
			Assert.True(File.Exists(today));
			Assert.Equal(new[] { "app_20240103#000.log.zip" }, Directory.GetFiles(folder, "*.zip").Select(Path.GetFileName));
			Assert.True(result.LogSizeMB < 1);
		}
	}
}
