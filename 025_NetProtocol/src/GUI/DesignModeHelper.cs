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
		}
	}
