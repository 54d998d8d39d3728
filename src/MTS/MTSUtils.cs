/*
 * Extension helpers: a lazy Cartesian product, a quote check against the server's current day, and
 * a worker check that applies only after a minute without activity.
 */
using SELRABEX.Common.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MTS
{
	public static class MTSUtils
	{
		/// <summary>
		/// Folds the sequences, starting from one empty tuple, and extends every partial tuple with
		/// each item of the next sequence. For example, {1,2} and {a} give (1,a),(2,a); no
		/// sequences give one empty tuple; any empty sequence gives none.
		/// </summary>
		public static IEnumerable<IEnumerable<T>>
					CartesianProduct<T>(this IEnumerable<IEnumerable<T>> sequences)
		{
			// base case: 
			IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };
			// recursive case: use SelectMany to build 
			// the cartesian product (accumulate) one sequence at a time
			return sequences.Aggregate(
				emptyProduct,
				(accumulator, sequence) => {
					var enumerable = sequence as T[] ?? sequence.ToArray();
					return
						from accseq in accumulator
						from item in enumerable
						select accseq.Concat(new[] { item });
				});
		}

		public static bool IsQuoteCorrect(this FinInfoEntity quote)
		{
			var time = Core.ConnectionManager.Instance.GetServerTime();
			return quote.LastTime.Date == time.Date && quote.Bid > 0.0 && quote.Ask > 0.0 && quote.Last > 0.0;
		}

		public static bool IsActive(this MTSWorker worker)
		{
			// True only for a Normal worker whose recorded LastActivity is over 60000 ms old and
			// whose PokeIt() result exceeds MaxPokeCount.
			if (worker.StateOfWork == TA.Script.WorkingStates.Normal && worker.LastActivity > DateTime.MinValue)
			{
				if (DateTime.Now.Subtract(worker.LastActivity).TotalMilliseconds > 60000)
				{
					return worker.PokeIt() > MTSWorker.MaxPokeCount;
				}
			}

			return false;
		}
	}
}
