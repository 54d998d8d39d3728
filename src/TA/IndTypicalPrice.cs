/*
 * Computes the typical price (High + Low + Close) / 3 of each OHLC bar into the "TP" list that
 * InitSeries registers. InitSeries must be called first, since Evaluate looks the list up by key.
 * Evaluate fills the list only when it is empty, skips points that are not OhlcvDataPointEntity,
 * and always returns 0.
 */
using System;
using System.Collections.Generic;
using TA.Script;
using SELRABEX.Common.DataStructures;

namespace TA
{
	public class IndTypicalPrice : IndicatorBase
	{
		public IndTypicalPrice(params Object[] parameters) : base(parameters)
		{
			this.InputType = DataPointsEnum.dpsOHLCVA;
			this.ChangeParameters(parameters);
			this.Algorithm = "LIB.TP";
			this.Description = "Typical Price";
			this.DefaultSeries = "TP";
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
			System.Collections.Generic.SortedList<long, double> resultArray = values["TP"];

			if (resultArray.Count == 0)
			{
				long baseTime;
				foreach (DataPoint dataPoint in series)
				{
					OhlcvDataPointEntity typicalDataPoint = dataPoint as OhlcvDataPointEntity;
					if (typicalDataPoint != null)
					{
						baseTime = dataPoint.Identity;
						// For example, High 12, Low 6 and Close 9 give 27 / 3 = 9. Two points with
						// the same Identity make Add throw.
						resultArray.Add(baseTime, (typicalDataPoint.High + typicalDataPoint.Low + typicalDataPoint.Close)/3);
					}
				}
			}
			return 0;
		}

		public override void InitSeries(SortedList<string, System.Collections.Generic.SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
		{
			points.Add("TP", new System.Collections.Generic.SortedList<long, double>());
		}
	}
}
