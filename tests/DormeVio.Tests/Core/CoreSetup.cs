using System;
using Core;
using DormeVio.Tests.Common;
using SELRABEX.Common.Helpers;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// The classes that sign in to a front end stand-in or connect the core's zones share the
	/// process-wide connection state: they run one after another, in one fixed order.
	/// </summary>
	[Xunit.CollectionDefinition("Front end", DisableParallelization = true)]
	public class FrontEndCollection
	{
	}

	/// <summary>
	/// Sets up what the program's start has before the core runs: the protocol, the program's
	/// folder as the current one (AppConfig reads languages.ini from there; the build puts it and the
	/// other shipped settings beside the program) and the user's settings folder.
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
				Environment.CurrentDirectory = ApplicationPaths.Bin;
				// AppConfig saves itself from its finalizer; at the runner's domain unload the objects
				// it saves (fonts) are finalized first and the save fails, so the tests save nothing there.
				GC.SuppressFinalize(AppConfig.Instance);
				_done = true;
			}
		}
	}
}
