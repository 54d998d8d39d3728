/*
 * Computes a linearly weighted moving average over Period points into the "WMA" series, which is
 * drawn as a yellow extended line. The newest point gets weight Period and the oldest gets weight
 * 1. SetParameters and ChangeParameters both read Period from parameter 0 and rebuild
 * SummaryWeight, and this constructor reads no parameter itself. The two Evaluate overloads
 * compute the same values, one into a list passed by ref and one into values["WMA"], and each
 * fills its list only when that list is empty.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    /// <summary>
    /// индикатор "Weighted Moving Average"
    /// </summary>
    public class IndWMA : IndicatorBase
	{
		protected double Period;
		/// <summary>
		/// Holds the sum of the weights 1..Period, the divisor that turns the weighted sum into an
		/// average. For example, Period 4 gives 1+2+3+4 = 10.
		/// </summary>
		protected int SummaryWeight;
		public IndWMA(params Object[] parameters) : base(parameters)
		{
			this.Algorithm = "WMA";
			this.Description = "Weighted moving average";
			this.DefaultSeries = "WMA";
			this.ParentAxis = true;
		}

		/// <summary>
		/// Список параметров индикатора:
		/// 0 - Period - период WMA.
		/// </summary>
		public override void SetParameters(params Object[] parameters)
		{
			base.SetParameters(parameters);
			Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
			SummaryWeight = 0;
			for (int j = 1; j <= Period; j++)
			{
				SummaryWeight += j;
			}
		}

		public override void SetRealParameter(int index, object value)
		{
			base.SetRealParameter(index, value);
			if (index == 0)
			{
				// Passes the new value as the only element of parameters, so ChangeParameters
				// reads it as parameter 0 and also recomputes SummaryWeight.
				ChangeParameters(value);
			}
		}

		public override void ChangeParameters(params Object[] parameters)
		{
			base.ChangeParameters(parameters);
			Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
			SummaryWeight = 0;
			for (int j = 1; j <= Period; j++)
			{
				SummaryWeight += j;
			}
		}

		public override double Evaluate(ref SortedList<long, double> values, SortedList<long, double> series, DataPointsEnum pointsType, bool all)
		{
			double result = 0;
			double wmai;
			int resultCount = values.Count;
			double prevWMA = 0;
			if (resultCount == 0)
			{
				// The loop starts at Period rather than Period-1, so the first Period points get
				// no value and the window i-Period+1..i stays inside the list.
				for (int i = (int) Period; i < series.Count; i++)
				{
					wmai = 0;
					for (int j = 0; j < Period; j++)
					{
						// The weight falls from Period for the newest point to 1 for the oldest.
						// For example, Period 3 and the values 1, 2, 3 (oldest first) give (3*3 +
						// 2*2 + 1*1) / 6 = 14 / 6 ≈ 2.33.
						wmai += series.Values[i - j] * (Period - j);
					}
					result = wmai/SummaryWeight;
					values.Add(series.Keys[i], result);
					resultCount ++;
					prevWMA = result;
				}
			}
			// Returns the last average written, or 0 when the list was not empty or the series has
			// Period points or fewer.
			return result;
		}

		public override double Evaluate(SortedList<string, SortedList<long, double>> values, SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
		{
			double result = 0;
			double wmai;
			// Looked up by key, so InitSeries must have added "WMA" before this overload is
			// called.
			SortedList<long, double> wmaArray = values["WMA"];
			int resultCount = wmaArray.Count;
			double prevWMA = 0;
			if (resultCount == 0)
			{
				for (int i = (int) Period; i < series.Count; i++)
				{
					wmai = 0;
					for (int j = 0; j < Period; j++)
					{
						wmai += series.Values[i - j] * (Period - j);
					}
					result = wmai / SummaryWeight;
					wmaArray.Add(series.Keys[i], result);
					resultCount++;
					prevWMA = result;
				}
			}
			return result;
		}

		public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
		{
			points.Add("WMA", new SortedList<long, double>());

			drawing.Add("WMA", new AdsSeriesDrawing(true, SeriesStyle.ssExtendedLine, Color.Yellow));
		}
	}
}
