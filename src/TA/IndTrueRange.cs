/*
 * Computes the true range of each OHLC bar against the bar before it into the "TR" list that
 * InitSeries registers. Evaluate walks the series once, carrying the previous bar from one step to
 * the next. It fills the list only when the list is empty, and it always returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TA.Script;
using SELRABEX.Common.DataStructures;

namespace TA
{
	public class IndTrueRange : IndicatorBase
	{
		public IndTrueRange(params Object[] parameters) : base(parameters)
		{
			this.InputType = DataPointsEnum.dpsOHLCVA;
			this.ChangeParameters(parameters);
			this.Algorithm = "LIB.TR";
			this.Description = "True Range";
			this.DefaultSeries = "TR";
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
			System.Collections.Generic.SortedList<long, double> resultArray = values["TR"];

			if (resultArray.Count == 0)
			{
				OhlcvDataPointEntity previousPoint = null;
				OhlcvDataPointEntity currentPoint;
				long baseTime;
				foreach (DataPoint dataPoint in series)
				{
					currentPoint = dataPoint as OhlcvDataPointEntity;
					// The first bar has no previous close, so it gets no value. A non-OHLC point
					// sets previousPoint to null at the end of the loop, so the bar after it is
					// skipped as well.
					if (currentPoint != null && previousPoint != null)
					{
						baseTime = dataPoint.Identity;
						// Takes the largest of |Low - prevClose|, |High - prevClose| and High -
						// Low. For example, previous close 10, High 12 and Low 11 give max(1, 2,
						// 1) = 2, a gap that High - Low alone would not show.
						resultArray.Add(
							baseTime,
							Math.Max(
								Math.Abs(currentPoint.Low - previousPoint.Close),
								Math.Max(
									Math.Abs(currentPoint.High - previousPoint.Close),
									Math.Abs(currentPoint.High - currentPoint.Low)
								)
							)
						);
					}
					previousPoint = currentPoint;
				}
			}
			return 0;
		}

		public override void InitSeries(SortedList<string, System.Collections.Generic.SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
		{
			points.Add("TR", new System.Collections.Generic.SortedList<long, double>());
		}
	}
}
