using System;
using System.Drawing;
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using Xunit;

namespace DormeVio.Tests.TA
{
	/// <summary>
	/// The chart engine given bars paints them, a line series, a level and its axes into a bitmap
	/// (a display is needed: run under Xvfb).
	/// </summary>
	public class TorlafenChartTests
	{
		private static readonly Color CandleColor = Color.FromArgb(0, 255, 0);
		private static readonly Color LineColor = Color.FromArgb(255, 255, 0);
		private static readonly Color LevelColor = Color.FromArgb(255, 0, 0);
		private static readonly Color TextColor = Color.White;

		/// <summary>
		/// A chart with 40 one-minute bars, a line of their closes and a level at 100, drawn once.
		/// </summary>
		private static TorlafenChart DrawnChart(Bitmap bitmap, DateTime start)
		{
			var chart = new TorlafenChart { Size = new Size(640, 400) };
			// What a chart template gives: the text colour and the time axis font.
			chart.FontColor = TextColor;
			chart.TimeLineFont = new AcFont(chart.Font, TextColor);
			chart.AddPanel(-1, Color.Black, new Pen(Color.Gray), false);
			int candles = chart.AddSeries(null, "Bars", SeriesStyle.Bar_Candle, PointTypes.OHLCV, 0, 1, 2, null, CandleColor, true);
			int line = chart.AddSeries(null, "Close", SeriesStyle.Line, PointTypes.Any, 0, 1, 2, null, LineColor, true);
			for (int i = 0; i < 40; i++)
			{
				DateTime time = start.AddMinutes(i);
				double close = 100 + 10 * Math.Sin(i / 5.0);
				var bar = new OhlcvDataPointEntity(time, close, 100, 0, 0, i)
				{
					Open = close - 1,
					High = close + 2,
					Low = close - 3,
					Close = close
				};
				long key = DataPoint.SecondsFromDateTime(time);
				chart.AddPoint(time, candles, bar, key, false, 0, null, 1.0);
				chart.AddPoint(time, line, close, key, false, 0, null, 1.0);
			}
			chart.ChartPanels[0].RightAxis.AddLevel(100, new Pen(LevelColor), null, LevelColor);
			using (var graphics = Graphics.FromImage(bitmap))
			{
				chart.DrawChart(graphics, new Rectangle(0, 0, bitmap.Width, bitmap.Height), true);
			}
			return chart;
		}

		[Fact]
		public void ChartGivenBarsPaintsCandlesLineLevelAndAxes()
		{
			var start = new DateTime(2024, 3, 1, 10, 0, 0);
			using (var bitmap = new Bitmap(640, 400))
			using (var chart = DrawnChart(bitmap, start))
			{
				Rectangle plot = chart.ChartPanels[0].Area;
				Assert.True(plot.Width > 0 && plot.Height > 0);
				Assert.Equal(DataPoint.SecondsFromDateTime(start), chart.GetVisibleStart());
				Assert.True(Count(bitmap, plot, CandleColor) > 40, "no candles");
				Assert.True(Count(bitmap, plot, LineColor) > 40, "no line");
				Assert.True(Count(bitmap, plot, LevelColor) > plot.Width / 2, "no level");
				Rectangle valueAxis = chart.ChartPanels[0].AreaRight;
				// Labels are drawn smoothed: any light pixel counts.
				Assert.True(Count(bitmap, valueAxis, c => c.R > 160 && c.G > 160 && c.B > 160) > 20, "no value axis labels");
				var timeAxis = Rectangle.FromLTRB(plot.Left, plot.Bottom + 1, plot.Right, bitmap.Height);
				Assert.True(Count(bitmap, timeAxis, c => c.R > 160 && c.G > 160 && c.B > 160) > 20, "no time axis labels");
			}
		}

		[Fact]
		public void ClickOnTheLevelFindsItAndBesideItFindsNothing()
		{
			using (var bitmap = new Bitmap(640, 400))
			using (var chart = DrawnChart(bitmap, new DateTime(2024, 3, 1, 10, 0, 0)))
			{
				IAcValueAxis axis = chart.ChartPanels[0].RightAxis;
				int y = axis.GetY(100);
				int x = chart.ChartPanels[0].Area.Right - 20;

				PrimitiveAtMousePosition hit = chart.GetObjectAtPosition(x, y + 1);
				Assert.IsType<AcHorizontalLine>(hit.Primitive);
				Assert.True(chart.GetObjectAtPosition(x, y + 3 * TorlafenChart.LocationLapse).IsEmpty);
			}
		}

		/// <summary>
		/// A line of 40 one-minute points at one flat price.
		/// </summary>
		private static TorlafenChart FlatChart(double price)
		{
			var chart = new TorlafenChart { Size = new Size(640, 400) };
			chart.FontColor = TextColor;
			chart.TimeLineFont = new AcFont(chart.Font, TextColor);
			chart.AddPanel(-1, Color.Black, new Pen(Color.Gray), false);
			int line = chart.AddSeries(null, "Close", SeriesStyle.Line, PointTypes.Any, 0, 1, 2, null, LineColor, true);
			var start = new DateTime(2024, 3, 1, 10, 0, 0);
			for (int i = 0; i < 40; i++)
			{
				DateTime time = start.AddMinutes(i);
				chart.AddPoint(time, line, price, DataPoint.SecondsFromDateTime(time), false, 0, null, 1.0);
			}
			return chart;
		}

		[Fact]
		public void FlatNegativePricesStillGetValueAxisLabels()
		{
			using (var bitmap = new Bitmap(640, 400))
			using (var chart = FlatChart(-50))
			{
				using (var graphics = Graphics.FromImage(bitmap))
					chart.DrawChart(graphics, new Rectangle(0, 0, bitmap.Width, bitmap.Height), true);
				// Labels only: the axis border line at the area's left edge is left out.
				Rectangle labels = chart.ChartPanels[0].AreaRight;
				labels.Inflate(-3, 0);
				Assert.True(Count(bitmap, labels, c => c.R > 160 && c.G > 160 && c.B > 160) > 20, "no value axis labels");
				IAcValueAxis axis = chart.ChartPanels[0].RightAxis;
				Assert.True(axis.FMax > axis.FMin, "range inverted");
			}
		}

		[Fact]
		public void CandlesShownAsALineDoNotStopTheOtherLastValueLabels()
		{
			var start = new DateTime(2024, 3, 1, 10, 0, 0);
			using (var bitmap = new Bitmap(640, 400))
			using (var chart = DrawnChart(bitmap, start))
			{
				// Bars shown as a line, added last, so their label is drawn before the close line's.
				int asLine = chart.AddSeries(null, "Bars", SeriesStyle.Line, PointTypes.OHLCV, 0, 1, 2, null, CandleColor, true);
				for (int i = 0; i < 40; i++)
				{
					DateTime time = start.AddMinutes(i);
					var bar = new OhlcvDataPointEntity(time, 100, 100, 0, 0, i) { Open = 100, High = 100, Low = 100, Close = 100 };
					chart.AddPoint(time, asLine, bar, DataPoint.SecondsFromDateTime(time), false, 0, null, 1.0);
				}
				// The candles' close label would lie over the close line's.
				foreach (IAcSeries series in chart.Series.Values)
					series.ShowLastValue = series.Style != SeriesStyle.Bar_Candle;
				using (var graphics = Graphics.FromImage(bitmap))
					chart.DrawChart(graphics, new Rectangle(0, 0, bitmap.Width, bitmap.Height), true);
				// The close line's label is filled in its (yellow) colour.
				Assert.True(Count(bitmap, chart.ChartPanels[0].AreaRight, c => c.R > 200 && c.G > 200 && c.B < 60) > 20, "no last value label");
			}
		}

		// A series given no colour is still added, in the chart's first colour.
		[Fact]
		public void SeriesGivenNoColorIsAddedInTheChartsFirstColor()
		{
			using (var chart = new TorlafenChart { Size = new Size(640, 400) })
			{
				chart.AddPanel(-1, Color.Black, new Pen(Color.Gray), false);
				int line = chart.AddSeries(null, "Close", SeriesStyle.Line, PointTypes.Any, 0, 1, 2, null, null, true);
				Assert.True(line >= 0, "not added");
				Assert.Equal(chart.ExtGetColor(0), chart.Series[line].LineColor);
			}
		}

		private static int Count(Bitmap bitmap, Rectangle area, Color color)
		{
			return Count(bitmap, area, c => c.ToArgb() == color.ToArgb());
		}

		private static int Count(Bitmap bitmap, Rectangle area, Func<Color, bool> match)
		{
			int count = 0;
			for (int x = Math.Max(0, area.Left); x < Math.Min(bitmap.Width, area.Right); x++)
				for (int y = Math.Max(0, area.Top); y < Math.Min(bitmap.Height, area.Bottom); y++)
					if (match(bitmap.GetPixel(x, y)))
						count++;
			return count;
		}
	}
}
