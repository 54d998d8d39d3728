using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ChartEngines.Interfaces;

//Interfaces that will be used with clients' series defined DataPoint's:

namespace ChartEngines
{
	/// <summary>
	/// Lets a client-defined data point fill the info window with its own rows.
	/// </summary>
	public interface IChartDataPoint
	{
		/// <summary>
		/// Implements Info Window Info section: It fills two to lists corresponding to left and right part of the window
		/// </summary>
		/// <param name="series">The series(source data)</param>
		/// <param name="textLeft">Left text</param>
		/// <param name="textRight">Right text</param>
		/// <param name="delta">The interval, 0 means DateTime, otherwise TimeSpan</param>
		/// <param name="brush">Color of the text. if null, then the color defined in the series will be used</param>
		void FillInfoSection(IAcSeries series,
			SortedList<int, InfoWindowItem> textLeft,
			SortedList<int, InfoWindowItem> textRight,
			ref int top, int delta, int padding, Brush brush);
	}
}
