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
		/// Turns design mode on (the program starts in it; login turns it off).
		/// </summary>
		public static void ApplyDesignMode()
			{
			ReaderAdFile.DesignMode = true;
			}
		}
	}
