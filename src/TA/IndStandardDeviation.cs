/*
 * Computes a rolling population standard deviation of closing values over Period points into the
 * "STD" list that InitSeries registers. The constructor, SetParameters, ChangeParameters and
 * SetRealParameter(0) all re-read Period from the first parameter, and Period is truncated to int
 * when it is used. Evaluate fills the list only when it is empty. It returns the last value
 * written, or 0 if nothing was written.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    /// <summary>
    /// индикатор "Standard Deviation"
    /// </summary>
    public class IndStandardDeviation : IndicatorBase
	{
		protected double Period;

		public IndStandardDeviation(params Object[] parameters) : base(parameters)
		{
			this.InputType = DataPointsEnum.dpsClose;
			ChangeParameters(parameters);
			this.Algorithm = "LIB.STD";
			this.Description = "Standard Deviation";
			this.DefaultSeries = "STD";
			// ChangeParameters has already read this value, so the constructor reads parameter 0
			// twice. An empty parameters array makes parameters[0] throw.
			this.Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
		}

		public override void SetParameters(params Object[] parameters)
		{
			base.SetParameters(parameters);
			this.Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
		}

		public override void ChangeParameters(params Object[] parameters)
		{
			base.ChangeParameters(parameters);
			this.Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
		}

		public override void SetRealParameter(int index, object value)
		{
			base.SetRealParameter(index, value);
			if (index == 0)
			{
				Period = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
			}
		}

		public override double Evaluate(SortedList<string, System.Collections.Generic.SortedList<long, double>> values, SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
		{
			System.Collections.Generic.SortedList<long, double> resultArray = values["STD"];
			double result = 0;
			if (resultArray.Count == 0)
			{
				// The loop starts at Period, like the Bollinger bands, so the first Period points
				// get no value.
				for (int i = (int)Period; i < series.Count; i++)
				{
					// MathUtils.STD uses series.Values[i-Period+1..i]. For example, Period 3 and i
					// 3 use points 1..3, so point 0 never falls in any window. Starting at i =
					// Period also keeps i >= Period-1, which STD requires.
					result = MathUtils.STD(series.Values, i, (int)Period, series.Keys);
					resultArray.Add(series.Keys[i], result);
				}
			}
			// The return value is the deviation of the newest window, or 0 when the list already
			// held values or the series has Period points or fewer.
			return result;
		}
		public override void InitSeries(SortedList<string, System.Collections.Generic.SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
		{
			points.Add("STD", new System.Collections.Generic.SortedList<long, double>());
		}
	}
}
