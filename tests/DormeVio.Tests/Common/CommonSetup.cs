using SELRABEX.Common.Helpers;
using Xunit;

// The protocol engine's singletons (built in a fixed order on first touch) and
// LogFileManager.Instance are process-wide: test classes that set them up must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// ... and run in one order, the same in every run: the sign-in tests of the "Front end" collection
// first, before a signed-in start bar's timers exist in the process
[assembly: TestCollectionOrderer("DormeVio.Tests.Common.CollectionsByName", "DormeVio.Tests")]

namespace DormeVio.Tests.Common
{
	public class CollectionsByName : ITestCollectionOrderer
	{
		public System.Collections.Generic.IEnumerable<Xunit.Abstractions.ITestCollection> OrderTestCollections(System.Collections.Generic.IEnumerable<Xunit.Abstractions.ITestCollection> testCollections)
		{
			return System.Linq.Enumerable.OrderBy(testCollections, c => c.DisplayName, System.StringComparer.Ordinal);
		}
	}

	/// <summary>
	/// Sets the protocol up as the program's start does (ApplicationInfo: the client factory, then
	/// Packer.Initialize on the ad.xml beside the program) before a test touches an entity.
	/// </summary>
	internal static class CommonSetup
	{
		private static readonly object Lock = new object();
		private static bool _done;

		/// <summary>
		/// Runs when the test assembly loads, before any test: the user's settings folder exists after
		/// the program's first start, and AppConfig (which tests of any part may touch first) puts its
		/// own copy of the settings there.
		/// </summary>
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void MakeSettingsFolder()
		{
			System.IO.Directory.CreateDirectory(ApplicationPaths.Config);
		}

		public static void Prepare()
		{
			lock (Lock)
			{
				if (_done)
					return;
				Packer.ADFactory = new ClientADFactoryWithSDK();
				Packer.Initialize(System.IO.Path.Combine(ApplicationPaths.Bin, "ad.xml"));
				// The first logged event starts LogFileManager's queue writer, a task that loops until
				// Stop; the runner's unload of the test domain must abort it, and under Mono its catch-all
				// at times swallows the abort for good, so the unload (and the run) never ends. A test
				// that logs stops it when done (an abort while it closes its files breaks the domain's
				// finalization); this is the last resort.
				System.AppDomain.CurrentDomain.DomainUnload += (sender, args) => LogFileManager.Instance.Stop();
				_done = true;
			}
		}
	}
}

namespace System.Runtime.CompilerServices
{
	/// <summary>The C# compiler's module-initializer marker, which net48 lacks.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}
