/*
 * Computes the medium price, the midpoint (High + Low) / 2 of each OHLC bar, into the "MID" list
 * that InitSeries registers. InitSeries must run before Evaluate, because Evaluate looks the list
 * up by key and the SortedList indexer throws on a missing key. Evaluate fills the list only while
 * it is empty, so later calls leave earlier results as they are. The result lives in the list, and
 * the method always returns 0.
 */
using System;
using System.Collections.Generic;
using TA.Script;
using SELRABEX.Common.DataStructures;

namespace TA
{
	public class IndMediumPrice : IndicatorBase
	{
		public IndMediumPrice(params Object[] parameters) : base(parameters)
		{
			this.InputType = DataPointsEnum.dpsOHLCVA;
			this.ChangeParameters(parameters);
			this.Algorithm = "LIB.MID";
			this.Description = "Medium Price";
			this.DefaultSeries = "MID";
		}

		public override void SetParameters(params Object[] parameters)
		{
			base.SetParameters(parameters);
			this.ChangeParameters(parameters);
		}

		public override void ChangeParameters(params Object[] parameters)
		{
			base.ChangeParameters(parameters);
		}

        public override double Evaluate(SortedList<string, System.Collections.Generic.SortedList<long, double>> values, List<DataPoint> series, DataPointsEnum pointsType, bool all, string where)
		{
			System.Collections.Generic.SortedList<long, double> resultArray = values["MID"];

			if (resultArray.Count == 0)
			{
				long baseTime;
				foreach (DataPoint dataPoint in series)
				{
					OhlcvDataPointEntity typicalDataPoint = dataPoint as OhlcvDataPointEntity;
					if (typicalDataPoint != null)
					{
						baseTime = dataPoint.Identity;
						// Points that are not OhlcvDataPointEntity are skipped. For example, High
						// 12 and Low 8 give 10. Two points with the same Identity make Add throw.
						resultArray.Add(baseTime, (typicalDataPoint.High + typicalDataPoint.Low)/2);
					}
				}
			}
			return 0;
		}

		public override void InitSeries(SortedList<string, System.Collections.Generic.SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
		{
			points.Add("MID", new System.Collections.Generic.SortedList<long, double>());
		}
	}
}
