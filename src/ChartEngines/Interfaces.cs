using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SELRABEX.Common;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using System.Collections.Concurrent;

namespace ChartEngines
{
	/// <summary>
	/// Custom drawing and mouse hooks for drawings placed on an aggregated series.
	/// </summary>
	public interface IDrawingForAggregatedSeries
	{
		List<TextDefine> GetTexts();
		void MouseButtonUp(MouseEventArgs e);
		void MouseButtonDown(IAcValue value, MouseEventArgs e);
		void MouseOver(IAcValue value, MouseEventArgs e);
		void DrawCustom(
			IGraphics canvas,
			IAcSeries series,
			int x,
			IAcValue value,
			bool first,
			bool selected,
			bool visible,
			int index,
			int imin,
			int imax
			);
		// for profiles
		bool GetProfileLabel(out double value, out Brush back);
	}

	public interface IElementOfChart
	{
		string GetAbout();
		AcPoint[] GetLimits();
	}

	public interface ITimeLineFormat
	{
		string DateFormat { get; set; }
		string TimeFormat { get; set; }
		bool ShowTimes { get; set; }
		System.Globalization.CultureInfo Culture { get; set; }
		/// <summary>
		/// The day and time flags select which parts of the date go into the result.
		/// </summary>
		string Format(DateTime dt, bool day = false, bool time = false);
	}
	public interface IFigureWithBackgroundAndTransparency
	{
		AcColorChecked BackColor { get; set; }
		AcInterval Transparency { get; set; }
	}

	/// <summary>
	/// Used by datapoint-styles OHLC/LHC/LC/C and indicators: Volume, OpenInterest and LastVolume - not for Footprint charts
	/// </summary>
	public interface IPositiveNegativeIndicator
	{
		AcColorChecked NegativeColor { get; set; }
		/// <summary>
		/// The int selects which series the pen or brush is for; visible selects the drawing state.
		/// </summary>
		Pen GetNegativePen(int series, bool visible);
		Brush GetNegativeBrush(int series, bool visible);
		Pen GetDownPen(int series, bool visible);
		Brush GetDownBrush(int series, bool visible);
		void UpdateNegativeAndDownWidth(Pen pen);
		/// <summary>
		/// The down colour is used only by the LHC and C styles.
		/// </summary>
		AcColorChecked DownColor { get; set; } //only LHC/C
		/// <summary>
		/// ToConfigString and InitParams must write and read the same keys so the settings
		/// round-trip.
		/// </summary>
		string ToConfigString();
		void InitParams(Dictionary<string, string> allParams);
	}

	public interface IInfoWindowItem
	{
		/// <summary>
		/// Width is measured against the canvas and font so the window can size its columns before
		/// drawing.
		/// </summary>
		int MeasuredWidth(IGraphics canvas, IAcFont font);
		void Draw(IGraphics canvas, int y, IAcFont font, int x, int yTop);
	}

	public interface ICustomSeries
	{
		/// <summary>
		/// There might be customSeries without appropriate SeriesData. I.e. no value available for the station.
		/// This function has all the information about the datapoint. Therefore it is allowed to pull data-
		/// needs from another stations and adjust rendering according to to correct values.
		/// The values should ALWAYS be available, because the redraw request if sent if the station is missing.
		/// </summary>
		double GetCorrection(int BarWidth, AcValue pointValue);
	}

	/// <summary>
	/// Flags; Orders and Position can be shown together.
	/// </summary>
	[Flags]
	public enum ShowTradingModes : int
	{
		/// <summary>
		/// None 
		/// </summary>
		No = 0,
		/// <summary>
		/// Orders
		/// </summary>
		Orders = 1,
		/// <summary>
		/// Position 
		/// </summary>
		Position = 2
	}
}

namespace ChartEngines
{
	/// <summary>
	/// An indicator that owns a series and may give each of its values its own brush (null: the
	/// series' own).
	/// </summary>
	public interface IIndicator
	{
		System.Drawing.Brush GetBrush(ChartEngines.Interfaces.IAcValue value, int seriesId);
	}
}
