using System;
using System.IO;
using NetProtocol.Managers;
using SELRABEX.Common.Helpers;
using Xunit;

// The protocol engine, the protocol file and LogFileManager.Instance are process-wide: test classes
// that set them up must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DormeVio.Tests.Common
{
	/// <summary>
	/// Sets the protocol up as the program's start does (ApplicationInfo: the client factory, then
	/// Packer.Initialize on ad.xml) before a test touches an entity. The runner shadow-copies the
	/// assemblies, so the ad.xml the build puts beside the product assembly is copied beside the copy.
	/// </summary>
	internal static class CommonSetup
	{
		private static readonly object Lock = new object();
		private static bool _done;

		public static void Prepare()
		{
			lock (Lock)
			{
				if (_done)
					return;
				var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ad.xml");
				var target = Path.Combine(Path.GetDirectoryName(typeof(PackManager).Assembly.Location), "ad.xml");
				if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(target), StringComparison.Ordinal)
					&& (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source)))
					File.Copy(source, target, true);
				Packer.ADFactory = new ClientADFactoryWithSDK();
				Packer.Initialize(target);
				_done = true;
			}
		}
	}
}
