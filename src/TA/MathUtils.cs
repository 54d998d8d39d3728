/*
 * Computes statistics over the last period elements ending at index. SMA averages them, and STD
 * returns their population standard deviation around that average. Both check the list and the
 * index range first and throw rather than read outside the list.
 */
using System;
using System.Collections.Generic;

namespace TA
{
	public static class MathUtils
	{
		public static double STD(IList<double> list, int index, int period, IList<long> times)
		{
			if (list == null)
			{
				throw new ArgumentNullException();
			}
			// Index must be at least period-1, so the window list[index-period+1..index] starts
			// at or after element zero.
			if (index >= list.Count || index < period - 1 || period < 1)
			{
				throw new ArgumentOutOfRangeException();
			}
			double result = 0;

			double averageValue = SMA(list, index, period);

			for (int i = 0; i < period; i++)
			{
				result = result + ((list[index - i] - averageValue) * (list[index - i] - averageValue));
			}
			// Divides by period, not period-1. For example, the window 2, 4, 6 has mean 4, squared
			// deviations 4+0+4 = 8, and sqrt(8/3) ≈ 1.63.
			return Math.Sqrt(result / period);
		}

		public static double SMA(IList<double> list, int index, int period)
		{
			if (list == null)
			{
				throw new ArgumentNullException();
			}
			// Period 0 passes this check, skips the loop and returns 0/0 = NaN.
			if (index >= list.Count || index < period - 1)
			{
				throw new ArgumentOutOfRangeException();
			}
			double result = 0;
			for (int i = 0; i < period; i++)
			{
				result = result + list[index - i];
			}
			result = result / period;
			return result;
		}
	}
}
