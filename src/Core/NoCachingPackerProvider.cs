/*
 * Provider that never stores anything: every read reports a miss, writes are discarded, and the
 * per-day path is an empty string.
 */
namespace Core {
	using SELRABEX.Common.DataStructures;
	using SELRABEX.Common.Helpers;
	using System;
	using System.Collections.Generic;

	public class NoCachingPackerProvider : CandlesProvider {
		public NoCachingPackerProvider(string path)
			: base(path) {
		}

		/// <summary>
		/// Returning false makes every day look unavailable locally.
		/// </summary>
		protected override bool TryReadOneDay(CandleType candleType, string path, ICollection<DataPoint> list) {
			return false;
		}

		protected override void WriteOneDay(IList<DataPoint> points, string path) {
		}

		protected override string CreateChartDatdormeVioory(CandleType candleType, BaseTimeFrame timeFrame, int idFI, DateTime day) {
			return "";
		}
	}
}
