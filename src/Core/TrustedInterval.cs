/*
 * Per-day record of whether stored data for that day is trusted, with its hash, last point and
 * server-check flag.
 */
namespace Core {
	using System;

	public struct TrustedInterval {
		public DateTime Day;
		public bool Trusted;
		public long Hash;
		public DateTime LastIntervalPoint;
		public bool ServerChecked;

		public TrustedInterval(DateTime day)
			: this() {
			// Day is truncated to midnight so one record stands for the whole calendar day. All
			// other fields start at their defaults.
			this.Day = day.Date;
		}

		public override string ToString() {
			return string.Format("Day={0}; Trusted={1}; ServerChecked={2}", this.Day, this.Trusted, this.ServerChecked);
		}
	}
}
