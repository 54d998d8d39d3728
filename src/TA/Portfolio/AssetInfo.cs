/*
 * Replays filled buy and sell signals for one instrument over a shared timeline to build its
 * equity curve. The constructor keeps only filled signals and indexes closing prices by time.
 * SetQuantity must be called before GetOpenEquity, since the starting capital and every trade use
 * that lot size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;

namespace TA.Portfolio
{
	public class AssetInfo
	{
		public int Id { get; private set; }
		public int Idfi { get; private set; }
		private double repoPercent;
		private double commission;
		private int quantity;
		private IEnumerable<ICandlePoint> points;
		private Dictionary<DateTime, double> pointsDic;
		private List<ISignalInfo> signals;
		public AssetInfo(int id, int idfi, double repoPercent, double commission, IEnumerable<ICandlePoint> points, List<ISignalInfo> signals)
		{
			Id = id;
			Idfi = idfi;
			this.repoPercent = repoPercent;
			this.commission = commission;
			this.points = points;
			this.pointsDic = points.ToDictionary(key => key.Time, val => val.GetClose());
			this.signals = signals.Where(s => s.IsStatusFilled).ToList();
		}

		public void SetQuantity(int quantity)
		{
			this.quantity = quantity;
		}

		public IEnumerable<DateTime> GetPointDates()
		{
			return points.Select(p => p.Time);
		}

		public AssetEquity GetOpenEquity(IEnumerable<DateTime> dates)
		{
			// Starting capital is the last close times the lot size; for example, close 50 and
			// quantity 10 give 500.
			var equity = new AssetEquity(Idfi, points.Last().GetClose() * quantity);
			var position = 0;
			var capital = equity.StartCapital;
			var signalIndex = 0;
			var prevTime = dates.First().AddMinutes(-1);
			foreach (var dateTime in dates)
			{
				// Uses the exact close if there is one, otherwise the close of the last earlier
				// entry, and if no entry is earlier, the first entry's close.
				var price = pointsDic.ContainsKey(dateTime) ?
					pointsDic[dateTime] :
					pointsDic.LastOrDefault(kvp => kvp.Key < dateTime).Key == DateTime.MinValue
						? pointsDic.First().Value
						: pointsDic.LastOrDefault(kvp => kvp.Key < dateTime).Value;
				var days = (dateTime.Date - prevTime.Date).TotalDays;
				prevTime = dateTime;
				if (position < 0 && days > 0)
				{
					// Short positions pay repo for each calendar day crossed; for example, 10
					// short at price 100 with 7.3 percent over 1 day costs 0.2.
					capital -= Math.Abs(position) * price * repoPercent * days / 100 / 365;
				}
				// The point is recorded before this date's signals are applied, so their trades
				// show from the next date onward.
				equity.AddPoint(capital + position * price);
				for (; signalIndex < signals.Count && signals[signalIndex].DateTime == dateTime; signalIndex++)
				{
					if (signals[signalIndex].OrderType == TA.Script.enumOrderType.Buy)
					{
						position += quantity;
						capital -= quantity * price * (1 + commission / 100);
					}
					else
					{
						position -= quantity;
						capital += quantity * price * (1 - commission / 100);
					}
				}
			}
			return equity;
		}
	}
}
