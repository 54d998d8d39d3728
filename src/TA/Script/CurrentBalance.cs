/*
 * Holds a decimal snapshot of a sub-account balance, with a shared Null instance whose values are
 * all zero. It also defines a value pair of begin and end positions that is compared field by
 * field.
 */
using System;
using SELRABEX.Common.DataStructures;

namespace TA.Script
{
	public class CurrentBalance
	{
		public static readonly CurrentBalance Null = new CurrentBalance();

		private CurrentBalance()
		{ }

		public CurrentBalance(ClientSubAccountBalance balance)
		{
			Balance = (decimal)balance.Balance;
			Money = (decimal)balance.Money;
			NPL = (decimal)balance.NPL;
			NPLPercent = (decimal) balance.NPLPercent;
			DailyPL = (decimal)balance.DailyPL;
			DailyPLPercent = (decimal)balance.DailyPLPercent;
		}

		public decimal Balance { get; private set; }
		public decimal Money { get; private set; }
		public decimal NPL { get; private set; }
		public decimal NPLPercent { get; private set; }
		public decimal DailyPL { get; private set; }
		public decimal DailyPLPercent { get; private set; }
	}

	public struct TimesIndex
	{
		/// <summary>
		/// Default is 0 to 0; TimesByNames stores it as the starting marker for a new input name.
		/// </summary>
		public static TimesIndex Default { get; } = new TimesIndex(0, 0);

		private long Begin;
		private long End;

		public TimesIndex(long begin,long end)
		{
			Begin = begin;
			End = end;
		}

		public TimesIndex(System.Collections.Generic.IList<long> list)
		{
			// Takes the first and last elements, so an empty list throws.
			Begin = System.Linq.Enumerable.First(list);
			End = System.Linq.Enumerable.Last(list);
		}

		public static bool operator ==(TimesIndex a, TimesIndex b)
		{
			return (a.Begin == b.Begin) && (a.End == b.End);
		}

		public static bool operator !=(TimesIndex a, TimesIndex b)
		{
			return !( a == b);
		}

		public override int GetHashCode()
		{
			// For example, begin 2 and end 3 hash to 41.
			return (int)(Begin + 13 * End);
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
	}
}
