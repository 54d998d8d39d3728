/*
 * Defines a work-window rule: a set of MTS weekday flags plus a time-of-day range in which
 * activity is allowed. It is built directly or from a name-to-number parameter dictionary, and
 * Serialize writes the same three parameters back. Both its display text and its hash are derived
 * from the days and times.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace MTS
{
	public class TimeManagementWorkPeriod : ITimeManagementRule
	{
		public DayOfWeek DayOfWeek { get; private set; }
		public string TimeManagementRuleName { get; private set; }
		public string TimeManagementRulePeriod
		{
			get 
			{
				var result = string.Format("{0} - {1}", TimeFrom.ToString("hh\\:mm"), TimeTo.ToString("hh\\:mm"));

				if (DayOfWeek == DayOfWeek.All)
				{
					return result + " Все дни";
				}

				var info = Thread.CurrentThread.CurrentCulture;
				var dtfm = info.DateTimeFormat;

				var daysOfWeek = Enum.GetValues(typeof(DayOfWeek));

				// DayOfWeek is tested as bit flags, so each weekday whose bit is set adds its
				// shortest current-culture name, in enum order.
				foreach (DayOfWeek day in daysOfWeek)
				{
					if (day == DayOfWeek.All) continue;

					if ((DayOfWeek & day) > 0)
					{
						result += " " + dtfm.GetShortestDayName(day.ToSystemDayOfWeek());
					}
				}

				return result;
			}
		}
		public TimeManagementRuleType TimeManagementRuleType
		{
			get { return TimeManagementRuleType.WorkPeriod; }
		}
		public static string ShortName
		{
			get
			{
				return "Интервал работы";
			}
		}
		public static string Description
		{
			get
			{
				return "Интервал времени работы робота";
			}
		}
		public TimeSpan TimeFrom { get; } = TimeSpan.Zero;
		public TimeSpan TimeTo { get; } = TimeSpan.Zero;


		public TimeManagementWorkPeriod(string timeManagementName, DayOfWeek dayOfWeek, TimeSpan timeFrom, TimeSpan timeTo)
		{
			TimeManagementRuleName = timeManagementName;
			DayOfWeek = dayOfWeek;
			TimeFrom = timeFrom;
			TimeTo = timeTo;
		}

		public TimeManagementWorkPeriod(string timeManagementName, Dictionary<string, double> parameters)
		{
			if (parameters == null)
				throw new Exception("parameters == null");

			if (!parameters.ContainsKey("dayOfWeek"))
				throw new Exception("miss dayOfWeek parameter");

			TimeManagementRuleName = timeManagementName;
			// The stored double is truncated to int before the flag cast.
			DayOfWeek = (DayOfWeek)(int)parameters["dayOfWeek"];

			// Times are minutes since midnight, so 570 is 09:30. If either key is missing, both
			// times stay zero and TimeOk returns false for every time.
			if (parameters.ContainsKey("timeFrom") && parameters.ContainsKey("timeTo"))
			{
				TimeFrom = TimeSpan.FromMinutes(parameters["timeFrom"]);
				TimeTo = TimeSpan.FromMinutes(parameters["timeTo"]);
			}
		}

		public ITimeManagementRule Clone()
		{
			return new TimeManagementWorkPeriod(TimeManagementRuleName, DayOfWeek, TimeFrom, TimeTo);
		}

		/// <summary>
		/// The day bit must be set, and the time must fall in the half-open range [TimeFrom,
		/// TimeTo). With 09:00-18:00, 09:00 passes and 18:00 fails, and a range where TimeTo is not
		/// after TimeFrom never passes.
		/// </summary>
		public bool TimeOk(DateTime serverDateTime)
		{
			var currDayOfWeek = serverDateTime.DayOfWeek.ToMtsDayOfWeek();
			if ((DayOfWeek & currDayOfWeek) == 0)
				return false;

			if (serverDateTime.TimeOfDay < TimeFrom)
				return false;

			if (serverDateTime.TimeOfDay >= TimeTo)
				return false;

			return true;
		}

		public string[] RuleNameDescription()
		{
			return new string[] { TimeManagementRuleName, TimeManagementRulePeriod };
		}

		public TimeManagementRuleSaveObject Serialize()
		{
			var result = new TimeManagementRuleSaveObject() { TimeManagementType = TimeManagementRuleType.WorkPeriod, TimeManagementName = TimeManagementRuleName };
			result.AddParameter("dayOfWeek", Convert.ToDouble(DayOfWeek));
			result.AddParameter("timeFrom", TimeFrom.TotalMinutes);
			result.AddParameter("timeTo", TimeTo.TotalMinutes);
			return result;
		}

		/// <summary>
		/// The rule name is left out, so two rules that differ only in name hash alike. Because the
		/// period text uses current-culture day names, the hash can change with the thread culture.
		/// </summary>
		public override int GetHashCode()
		{
			return string.Join("_",
				TimeFrom.TotalMinutes.ToString(),
				TimeTo.TotalMinutes.ToString(),
				TimeManagementRulePeriod).GetHashCode();
		}
	}
}
