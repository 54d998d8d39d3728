using System;
using System.IO;
using NetProtocol.Managers;

namespace DormeVio.Tests.NetProtocol
{
	/// <summary>
	/// ConvertBuilder&lt;T&gt;.Instance and the NetProtocol logger read the protocol version from ad.xml beside
	/// the product assembly on first touch. A build with the Common part ships the real file there; without it
	/// (or in a shadow copy) the plainest one is written, dated old so that a later build's copy replaces it.
	/// </summary>
	internal static class AdFile
	{
		private static readonly object Lock = new object();

		public static void EnsureBesideAssembly()
		{
			lock (Lock)
			{
				var path = Path.Combine(Path.GetDirectoryName(typeof(PackManager).Assembly.Location), "ad.xml");
				if (File.Exists(path))
					return;
				File.WriteAllText(path, "<specification version=\"1.0\" maxversion=\"1.0\"><messages/><enums>"
					+ "<enum name=\"EntityType\"/><enum name=\"Messages\"/></enums></specification>");
				File.SetLastWriteTimeUtc(path, new DateTime(2000, 1, 1));
			}
		}
	}
}
