/*
 * Holds one text to draw: its start point, font, pen, brush, string, series and visibility.
 */
using System.Drawing;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;

namespace ChartEngines
{
	public class TextDefine
	{
		public Point start;
		public Font font;
		public Pen pen;
		public Brush brush;
		public string text;
		public object series;
		public bool visible;

		public TextDefine ()
		{
		}

		/// <summary>
		/// Leaves pen and series null and visible false.
		/// </summary>
		public TextDefine(Point x, Font f, Brush b, string t)
		{
			start = x;
			font = f;
			brush = b;
			text = t;
		}
	}
}
