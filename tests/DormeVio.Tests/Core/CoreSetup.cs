using System;
using System.IO;
using Core;
using DormeVio.Tests.Common;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// Puts the settings the build ships beside the product assembly (DefaultFolders, DefaultConfigs,
	/// languages.ini) beside the runner's shadow copy of it as well, and makes that folder the
	/// current one (AppConfig reads languages.ini from there), as the program's start has them.
	/// </summary>
	internal static class CoreSetup
	{
		private static readonly object Lock = new object();
		private static bool _done;

		public static void Prepare()
		{
			lock (Lock)
			{
				if (_done)
					return;
				CommonSetup.Prepare();
				var source = AppDomain.CurrentDomain.BaseDirectory;
				var target = Path.GetDirectoryName(typeof(AppConfig).Assembly.Location);
				foreach (var file in new[] { Path.Combine("DefaultFolders", "Config", "ConnectionInfo.cfg"), Path.Combine("DefaultFolders", "Config", "Application.info"), Path.Combine("DefaultConfigs", "current.cfg"), "languages.ini" })
				{
					var to = Path.Combine(target, file);
					if (string.Equals(Path.GetFullPath(Path.Combine(source, file)), Path.GetFullPath(to), StringComparison.Ordinal))
						continue;
					Directory.CreateDirectory(Path.GetDirectoryName(to));
					File.Copy(Path.Combine(source, file), to, true);
				}
				Environment.CurrentDirectory = target;
				_done = true;
			}
		}
	}
}
