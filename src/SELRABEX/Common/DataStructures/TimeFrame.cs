/*
 * Wraps an int time-frame code and converts it implicitly among int, BaseFrameTypes and
 * BaseTimeFrame. The BaseFrameTypes conversion sorts raw codes into broad categories using a fixed
 * table. The BaseTimeFrame conversion and ToString both pass through that table, so codes such as
 * 5 and 15 print the same.
 */
using System;

namespace SELRABEX.Common.DataStructures
{
	public struct TimeFrame
	{
		public readonly int Data;

		/// <summary>
		/// Private, so values come only from the implicit conversions.
		/// </summary>
		TimeFrame(int data) { Data = data; }

		public static implicit operator TimeFrame(int t) { return new TimeFrame(t); }
		/// <summary>
		/// Stores the enum's integer value as the code, so converting back gives the same category
		/// only if that value appears in the table below.
		/// </summary>
		public static implicit operator TimeFrame(BaseFrameTypes t) { return new TimeFrame((int) t); }
		public static implicit operator TimeFrame(BaseTimeFrame t)
		{
			switch (t)
			{
				case BaseTimeFrame.Tick: return (TimeFrame) BaseFrameTypes.Tick;
				case BaseTimeFrame.Minute: return (TimeFrame) BaseFrameTypes.Minute;
				case BaseTimeFrame.Hour: return (TimeFrame) BaseFrameTypes.Hour;
				case BaseTimeFrame.Day: return (TimeFrame) BaseFrameTypes.Day;
				case BaseTimeFrame.Week: return (TimeFrame) BaseFrameTypes.Week;
				case BaseTimeFrame.Month: return (TimeFrame) BaseFrameTypes.Month;
				default: throw new NotImplementedException("TimeFrame not supported " + t.ToString());
			}
		}
		public static implicit operator int(TimeFrame t) { return t.Data; }
		public static implicit operator BaseTimeFrame(TimeFrame t)
		{
			// Classifies first, then maps: code 15 gives Minute, but 1440 gives DayInMinutes,
			// which has no case here and throws.
			BaseFrameTypes tf = (BaseFrameTypes) t;
			switch (tf)
			{
				case BaseFrameTypes.Tick: return BaseTimeFrame.Tick;
				case BaseFrameTypes.Minute: return BaseTimeFrame.Minute;
				case BaseFrameTypes.Hour: return BaseTimeFrame.Hour;
				case BaseFrameTypes.Day: return BaseTimeFrame.Day;
				case BaseFrameTypes.Week: return BaseTimeFrame.Week;
				case BaseFrameTypes.Month: return BaseTimeFrame.Month;
				default:
					throw new NotImplementedException("TimeFrame not supported " + ((int) t).ToString());
			}
		}
		public static implicit operator BaseFrameTypes(TimeFrame t)
		{
			int data = t.Data;

			// The listed negative codes down to -30 are tick frames, positive 1 to 30 are minute
			// frames, and 60 to 720 are hour frames; for example, -30005 gives Month.
			switch (data)
			{
				case -1:
				case -2:
				case -3:
				case -4:
				case -5:
				case -6:
				case -10:
				case -12:
				case -15:
				case -20:
				case -30:
					return BaseFrameTypes.Tick;

				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 10:
				case 12:
				case 15:
				case 20:
				case 30:
					return BaseFrameTypes.Minute;

				case 60:
				case 120:
				case 180:
				case 240:
				case 360:
				case 480:
				case 720:
					return BaseFrameTypes.Hour;

				case 1440: return BaseFrameTypes.DayInMinutes;
				case 10080: return BaseFrameTypes.WeekInMinutes;
				case 43200: return BaseFrameTypes.MonthInMinutes;
				case 525600: return BaseFrameTypes.YearInMinutes;

				case -10000: return BaseFrameTypes.Day;
				case -20000: return BaseFrameTypes.Week;

				case -30000:
				case -30001:
				case -30002:
				case -30003:
				case -30004:
				case -30005:
				case -30010:
				case -30015:
					return BaseFrameTypes.Month;

				case -250:
				case -500:
				case -40000:
				case -40250:
				case -40500:
					return BaseFrameTypes.Year;

				// Unlisted codes, for example 7, give None instead of throwing.
				default:
					return BaseFrameTypes.None;
			}
		}

		public override string ToString()
		{
			return ((BaseFrameTypes) this).ToString();
		}
	}

}
