/*
 * Splits each OHLC bar's volume into an ask part and a bid part, written into the "VolumeAsk" and
 * "VolumeBid" lists. This class adds neither key itself, so both must already exist in values, or
 * the lookups throw. Evaluate fills both lists only when VolumeAsk is empty, and it always returns
 * 0.
 */
using System;
using System.Collections.Generic;
using TA.Script;
using SELRABEX.Common.DataStructures;

namespace TA
{
	public class IndVolumeBidAsk : IndicatorBase
	{
		public IndVolumeBidAsk(params Object[] parameters) : base(parameters)
		{
			this.InputType = DataPointsEnum.dpsOHLCVA;
			this.ChangeParameters(parameters);
			this.Algorithm = "Volume Bid/Ask";
			this.Description = "Volume Bid/Ask";
			this.DefaultSeries = "VolumeAsk";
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

		public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series, DataPointsEnum pointsType, bool all, string where)
		{
			SortedList<long, double> resultVolumeAskArray = values["VolumeAsk"];
			SortedList<long, double> resultVolumeBidArray = values["VolumeBid"];

			if (resultVolumeAskArray.Count == 0)
			{
				// VolumeAsk is already empty at this point. Clearing VolumeBid keeps the two lists
				// in step, so a leftover bid entry cannot make Add throw on a duplicate key.
				resultVolumeAskArray.Clear();
				resultVolumeBidArray.Clear();

				long baseTime;
				OhlcvDataPointEntity currentPoint;
				foreach (DataPoint dataPoint in series)
				{
					currentPoint = dataPoint as OhlcvDataPointEntity;
					if (currentPoint != null)
					{
						baseTime = dataPoint.Identity;
						resultVolumeAskArray.Add(baseTime, currentPoint.VolumeAsk);
						// Bid volume is what remains of the total, stored as a negative number.
						// For example, Volume 100 and VolumeAsk 60 give -40.
						resultVolumeBidArray.Add(baseTime, -1 * (currentPoint.Volume - currentPoint.VolumeAsk));
					}
				}
			}
			return 0;
		}
	}
}
