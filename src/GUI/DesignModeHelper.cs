using NetProtocol.Managers;

namespace GUI
	{
	public static class DesignModeHelper
		{
		/// <summary>
		/// Extension on bool, so callers can write flag.ApplyDesignMode().
		/// </summary>
		public static void ApplyDesignMode(this bool value)
			{
			ReaderAdFile.DesignMode= value;
			}

		/// <summary>
		/// Design mode only where the forms designer hosts the code: a running program reads ad.xml
		/// from the start (windows restored or opened before sign-in need it).
		/// </summary>
		public static void ApplyDesignMode()
			{
			ReaderAdFile.DesignMode = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
			}
		}
	}
