/*
 * Converts between System.DayOfWeek and the MTS DayOfWeek by parsing the member name, so every
 * converted value needs a same-named member on the other side.
 */
using System;

namespace MTS
{
	public static class DayOfWeekExtensions
	{
		public static DayOfWeek ToMtsDayOfWeek(this System.DayOfWeek value)
		{
			return (DayOfWeek)Enum.Parse(typeof(DayOfWeek), value.ToString());
		}

		public static System.DayOfWeek ToSystemDayOfWeek(this DayOfWeek value) 
		{
			return (System.DayOfWeek)Enum.Parse(typeof(System.DayOfWeek), value.ToString());
		}
	}
}
