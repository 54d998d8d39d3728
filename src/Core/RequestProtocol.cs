namespace Core {
	using System;
	using SELRABEX.Common.DataStructures;

	/// <summary>
	/// Class of request processing protocol
	/// </summary>
	public class RequestProtocol {
		public DateTime LastAtFirst = DateTime.MaxValue; // последняя дата за первый период, потому, что при wait замене даты исчезают
		public int TotalDays;	//все дни запроса, знаем из реального запроса на историю 
		public int RestDays;	//оставшиеся дни запроса (при realStart скорректируются)
		public int Backward;	// зеркало request.CountLeft для корректировки при неначавшихся торгах или поломках
		public int Forward;		// зеркало request.CountRight

		public int Step;			//  для 1m нужно делать запросы по 1 дню или даже реже
		public DateTime LastDate; //  последняя "полная" по Step дата, то есть все даты между ней и стартом запроса запрошены. Шаг для правого запроса - с конца, для левого - с начала
		public long? RealStart;		// реальные start и finish по серверам
		public long? RealFinish;
		public object Data;
		public int RealTimeframe;

		/// <summary>
		/// Only one direction is tracked. A nonzero backward wins and Forward becomes 0. RestDays
		/// holds the absolute size, e.g. backward -7 gives RestDays 7. The ref arguments are not
		/// changed here.
		/// </summary>
		public RequestProtocol(ref int backward, ref int forward, DateTime date, int step, DateTime lastAtFirst, object data) {
			if(backward != 0) {
				this.RestDays = Math.Abs(backward);
				this.Backward = backward;
				this.Forward = 0;
			} else {
				this.RestDays = Math.Abs(forward);
				this.Backward = 0;
				this.Forward = forward;
			}
			this.LastDate = date;
			this.Step = step;
			this.LastAtFirst = lastAtFirst;
			this.Data = data;
		}

		/// <summary>
		/// Moves the active direction by Step. For example, Forward 4 with Step 2 goes to 2, then
		/// 0, and after that stays 0. RestDays is not touched.
		/// </summary>
		public void Decrement() {
			if(this.Backward != 0) {
				this.Backward -= Math.Sign(this.Backward) * this.Step;
			}
			if(this.Forward != 0) {
				this.Forward -= this.Step;
			}
		}

		public override string ToString() {
			return string.Format("<{0}, {1}, {2}, {3}, {4}>", this.LastDate, RestDays, Step, this.RealFinish, this.LastAtFirst);
		}
	}
}
