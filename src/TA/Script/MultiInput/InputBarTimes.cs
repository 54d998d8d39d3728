/*
 * Snapshot of one input's bar state: new-bar and trading flags, timeframe, name, and the previous
 * and live bar times. SameBarClose decides whether a live bar time closes a bar of this timeframe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;

namespace TA.Script.MultiInput
{
	public class InputBarTimes
	{
		public bool NewBar {
			get;
			private set;
		}

		public bool IsForTrading {
			get;
			private set;
		}
		public int TimeFrame {
			get;
			private set;
		}

		public string Name {
			get;
			private set;
		}

		public DateTime DatePrev {
			get;
			private set;
		}
		public DateTime DateLive {
			get;
			private set;
		}

		public InputBarTimes(bool newBar, bool isForTrading, int timeFrame, string name, DateTime datePrev, DateTime dateLive)
		{
			NewBar = newBar;
			IsForTrading = isForTrading;
			TimeFrame = timeFrame;
			Name = name;
			DatePrev = datePrev;
            DateLive = dateLive;
		}

		public InputBarTimes(bool newBar, bool isForTrading, int timeFrame, string name, LinkedList<DataPoint> lastTwoPoints)
		{
			NewBar = newBar;
			IsForTrading = isForTrading;
			TimeFrame = timeFrame;
			Name = name;
			DateLive = lastTwoPoints.Last().DateTime;
			// Needs at least two points: the last gives the live time and the one before it gives
			// the previous time.
			DatePrev = lastTwoPoints.Last.Previous.Value.DateTime;
		}

		public DateTime GetCurrentIndexTime(DateTime lastDate)
		{
			return DatePrev;
		}

		public bool SameBarClose(DateTime updatedLiveBarTime)
		{
			// Positive timeframes are minutes and negative ones are seconds; for example,
			// timeframe 5 and 10:15:00 shift to 10:10:00, whose minute divides by 5, so the result
			// is true.
			DateTime shiftedLiveBarTime = updatedLiveBarTime.AddMinutes(-TimeFrame);

			if (TimeFrame < 0) // проверка на кратность указанному количеству секунд.
			{
				shiftedLiveBarTime = updatedLiveBarTime.AddSeconds(TimeFrame);
				if (shiftedLiveBarTime.Second % (-TimeFrame) == 0)
					return true;
			}
			if (TimeFrame >= 1 && TimeFrame < 60 && shiftedLiveBarTime.Minute % TimeFrame == 0 && shiftedLiveBarTime.Second == 0)
				return true;
			// For example, timeframe 60 and 11:00:00 shift to 10:00:00, and hour 10 divides by 1,
			// so the result is true; timeframe 0 always gives false.
			if (TimeFrame >= 60 && shiftedLiveBarTime.Minute == 0 && shiftedLiveBarTime.Hour % (TimeFrame / 60) == 0 && shiftedLiveBarTime.Second == 0)
				return true;

			return false;
		}
	}
}
