/*
 * Holds the user's appearance settings: culture, main-window placement, splitter and tab-panel
 * layout, popup message behaviour, fonts and colours. GetConfigName supplies the section name.
 * Setters only store their value, and a few first raise it to a lower bound or normalize it, so a
 * change has no other effect. Defaults come from field initializers, so a new instance already
 * holds a complete set of values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Core
{
	public class AppearanceConfig : ITorlafenConfigSection
	{
        /// <summary>
        /// Backs UsePaintStyles even though it is declared apart from the other fields, and starts
        /// false.
        /// </summary>
        private bool usePaintStyles;

        /// <summary>
        /// Fixed section name, so every instance reports the same value.
        /// </summary>
        public string GetConfigName()
        {
            return @"Appearance";
        }

        // windows

        /// <summary>
        /// Текущая культура
        /// </summary>
		private string m_CurentCulture = @"ru-RU";
		/// <summary>
		/// Stored as given with no validation, so null or an unknown culture name is accepted.
		/// </summary>
		public string CurentCulture
		{
			set { m_CurentCulture = value; }
			get { return m_CurentCulture; }
		}
        /// <summary>
        /// Языки программы
        /// </summary>
        public List<string> LanguageNames = new List<string>();
        /// <summary>
        /// Культуры
        /// </summary>
        public List<string> Cultures = new List<string>();
		// main window

        FormWindowState windowState = FormWindowState.Maximized;
	    public FormWindowState WindowState
		{
			get { return windowState; }
			set
			{
				// The inequality check only skips a redundant store, so the result equals a plain
				// assignment. The same pattern repeats in the properties below unless a clamp is
				// added.
				if (windowState != value)
				{
					windowState = value;
				}
			}
		} // state

        /// <summary>
        /// The main window defaults to 800 by 600, and both sizes are stored without bounds, so
        /// zero or negative values are kept.
        /// </summary>
        int height = 600;
	    public int Height
		{
			get { return height; }
			set
			{
				if (height != value)
				{
					height = value;
				}
			}
		} // height

        int width = 800;
	    public int Width
		{
			get { return width; }
			set
			{
				if (width != value)
				{
					width = value;
				}
			}
		} // width

        /// <summary>
        /// X and Y both start at -1000 and are stored unchecked, so negative coordinates are
        /// accepted.
        /// </summary>
        int x = -1000;
	    public int X
		{
			get { return x; }
			set
			{
				if (x != value)
				{
					x = value;
				}
			}
		} // X

        int y = -1000;
	    public int Y
		{
			get { return y; }
			set
			{
				if (y != value)
				{
					y = value;
				}
			}
		} // Y

	    public bool UsePaintStyles
		{
			get { return usePaintStyles; }
			set
			{
				if (usePaintStyles != value)
				{
					usePaintStyles = value;
				}
			}
		}

		// markets window

        int splitterPosition = 100;
	    public int SplitterPosition
		{
			get { return splitterPosition; }
			set
			{
				if (splitterPosition != value)
				{
					splitterPosition = value;
				}
			}
		}

        bool tabControlPanelVisible = true;
	    public bool TabControlPanelVisible
		{
			get { return tabControlPanelVisible; }
			set
			{
				if (tabControlPanelVisible != value)
				{
					tabControlPanelVisible = value;
				}
			}
		}

        /// <summary>
        /// Kept as a plain int with a default of 2 and no range check, so any integer is stored.
        /// </summary>
        int tabControlPanelDock = 2;
	    public int TabControlPanelDock
		{
			get { return tabControlPanelDock; }
			set
			{
				if (tabControlPanelDock != value)
				{
					tabControlPanelDock = value;
				}
			}
		}

        bool navBarGroupExpanded = true;
	    public bool NavBarGroupExpanded
		{
			get { return navBarGroupExpanded; }
			set
			{
				if (navBarGroupExpanded != value)
				{
					navBarGroupExpanded = value;
				}
			}
		}
		// queue

        int queueExScrollRange = 20;
	    public int QueueExScrollRange
		{
			get { return queueExScrollRange; }
			set
			{
				if (queueExScrollRange != value)
				{
					queueExScrollRange = value;
				}
			}
		}

		// messages popup
        bool popupMessageEnabled = true;
	    public bool PopupMessageEnabled
		{
			get { return popupMessageEnabled; }
			set
			{
				if (popupMessageEnabled != value)
				{
					popupMessageEnabled = value;
				}
			}
		}

        bool popupTopRight;
	    public bool PopupTopRight
		{
			get { return popupTopRight; }
			set
			{
				if (popupTopRight != value)
				{
					popupTopRight = value;
				}
			}
		}

        bool popupMessageInNewWindow;
	    public bool PopupMessageInNewWindow
		{
			get { return popupMessageInNewWindow; }
			set
			{
				if (popupMessageInNewWindow != value)
				{
					popupMessageInNewWindow = value;
				}
			}
		}

        /// <summary>
        /// These auto-properties have no change check; this one starts true.
        /// </summary>
        public bool PopupInvestIdesMessages { get; set; } = true;

        bool popupNews = true;
	    public bool PopupNews
		{
			get { return popupNews; }
			set
			{
				if (popupNews != value)
				{
					popupNews = value;
				}
			}
		}

        /// <summary>
        /// Has no initializer, so it starts false, unlike the other popup switches.
        /// </summary>
        public bool PopupTradingMessages { get; set; }

        int popupMessageDuration = 10000;
	    public int PopupMessageDuration
		{
			get { return popupMessageDuration; }
			set
			{
				if (popupMessageDuration != value)
				{
					// Raised to at least 1000: assigning 500 stores 1000, while 15000 is kept. The
					// clamp runs only inside the change check, so assigning the current value does
					// nothing.
					popupMessageDuration = Math.Max(1000, value);
				}
			}
		}

        int popupMessageNewsFilter = 600;
	    public int PopupMessageNewsFilter
		{
			get { return popupMessageNewsFilter; }
			set
			{
				if (popupMessageNewsFilter != value)
				{
					// Raised to at least 10: assigning 3 stores 10.
					popupMessageNewsFilter = Math.Max(10, value);
				}
			}
		}

        int popupMessageHeight = 300;
	    public int PopupMessageHeight
		{
			get { return popupMessageHeight; }
			set
			{
				if (popupMessageHeight != value)
				{
					// Height and width below share a floor of 100: assigning 40 stores 100, and
					// 300 stays 300.
					popupMessageHeight = Math.Max(100, value);
				}
			}
		}

        int popupMessageWidth = 300;
	    public int PopupMessageWidth
		{
			get { return popupMessageWidth; }
			set
			{
				if (popupMessageWidth != value)
				{
					popupMessageWidth = Math.Max(100, value);
				}
			}
		}

        double popupMessageOpacity = 0.7;
	    public double PopupMessageOpacity
		{
			get { return popupMessageOpacity; }
			set
			{
				if (popupMessageOpacity != value)
				{
					// Only negative values are changed, so -0.2 becomes 0.0 and anything above
					// zero is stored as given.
					popupMessageOpacity = Math.Max(0.0, value);
				}
			}
		}

		double connectionStatiscticFormOpacity = 1.0;
		public double ConnectionStatiscticFormOpacity
		{
			get { return connectionStatiscticFormOpacity; }
			set
			{
				if (connectionStatiscticFormOpacity != value)
				{
					// Unlike the popup opacity above, any value is stored without clamping.
					connectionStatiscticFormOpacity = value;
				}
			}
		}

        /// <summary>
        /// An integer that starts at 0, unlike the double opacities above.
        /// </summary>
        int newsDetailPopupOpacity;
	    public int NewsDetailPopupOpacity
		{
			get { return newsDetailPopupOpacity; }
			set
			{
				if (newsDetailPopupOpacity != value)
				{
					newsDetailPopupOpacity = value;
				}
			}
		}

		// frames
        bool useBrowseSettings;
	    public bool UseBrowseSettings
		{
			get { return useBrowseSettings; }
			set
			{
				if (useBrowseSettings != value)
				{
					useBrowseSettings = value;
				}
			}
		}

        Color browseBackColor = Color.WhiteSmoke;
	    public Color BrowseBackColor
		{
			get { return browseBackColor; }
			set
			{
				if (browseBackColor != value)
				{
					browseBackColor = value;
				}
			}
		}

        Color browseForeColor = Color.Black;
	    public Color BrowseForeColor
		{
			get { return browseForeColor; }
			set
			{
				if (browseForeColor != value)
				{
					browseForeColor = value;
				}
			}
		}

        /// <summary>
        /// Each instance builds its own Font objects here. Font does not overload !=, so the
        /// setters compare references, and assigning a separate Font with equal values still
        /// replaces the stored one.
        /// </summary>
        Font browseFont = new Font("Tahoma", 10f);
	    public Font BrowseFont
		{
			get { return browseFont; }
			set
			{
				if (browseFont != value)
				{
					browseFont = value;
				}
			}
		}

		//news
        int maximumNewsToShow = 10;
	    /// <summary>
	    /// No lower bound is applied, so zero or negative counts are stored.
	    /// </summary>
	    public int MaximumNewsToShow
		{
			get { return maximumNewsToShow; }
			set
			{
				if (maximumNewsToShow != value)
				{
					maximumNewsToShow = value;
				}
			}
		}
		// Common settins

        bool enableWindowsSelectionStyle;
	    public bool EnableWindowsSelectionStyle
		{
			get { return enableWindowsSelectionStyle; }
			set
			{
				if (enableWindowsSelectionStyle != value)
				{
					enableWindowsSelectionStyle = value;
				}
			}
		}

        Font captionFont = new Font("Tahoma", 12f);
	    public Font CaptionFont
		{
			get { return captionFont; }
			set
			{
				if (captionFont != value)
				{
					captionFont = value;
				}
			}
		}

        Color captionForeColor = Color.Orange;
	    public Color CaptionForeColor
		{
			get { return captionForeColor; }
			set
			{
				if (captionForeColor != value)
				{
					captionForeColor = value;
				}
			}
		}
        Font tabsFont = new Font("Tahoma", 12f, FontStyle.Bold);
	    public Font TabsFont
		{
			get { return tabsFont; }
			set
			{
				if (tabsFont != value)
				{
					tabsFont = value;
				}
			}
		}

        Color tabsForeColor = Color.WhiteSmoke;
	    public Color TabsForeColor
		{
			get { return tabsForeColor; }
			set
			{
				if (tabsForeColor != value)
				{
					tabsForeColor = value;
				}
			}
		}

        /// <summary>
        /// Starts true, like SaveWindowLocationWhenDragged below.
        /// </summary>
        public bool ShowTabsInLine { get; set; } = true;

        /// <summary>
        /// Флаг сохранения позиции окна гуи при его перемещении
        /// </summary>
        public bool SaveWindowLocationWhenDragged { get; set; } = true;

        /// <summary>
        /// Fallback returned by MessagesPopupFont while no popup font has been assigned.
        /// </summary>
        Font defaultPopupFont = new Font("Tahoma", 10f);
        Font messagesPopupFont;
		public Font MessagesPopupFont
		{
			// Returns the fallback font while the field is still null.
			get { return messagesPopupFont ?? defaultPopupFont; }
			set
			{
				// The value is compared with the effective font through Font.Equals, so it must
				// not be null. If no font is set and the assigned font equals the default, the
				// field stays null and the getter keeps returning the default.
				if (!value.Equals(MessagesPopupFont))
				{
					messagesPopupFont = value;
				}
			}
		}

        /// <summary>
        /// Starts as Color.Empty, the same value the setter stores for an all-zero ARGB.
        /// </summary>
        Color messagesPopupForeColor = Color.Empty;
		public Color MessagesPopupForeColor
		{
			get { return messagesPopupForeColor; }
			set
			{
				// ToArgb is zero only when all four channels are zero, as with Color.FromArgb(0,
				// 0, 0, 0). Such a value is stored as Color.Empty so callers can test IsEmpty.
				// Color.Transparent has a nonzero ARGB and is kept. Unlike the other setters, this
				// one always assigns.
				if (value.ToArgb() == 0)
					value = Color.Empty;
				messagesPopupForeColor = value;
			}
		}
	} // class AppearanceConfig
}
