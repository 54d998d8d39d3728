/*
 * Identifies a series by candle data point type, time frame and an integer id, compares field by
 * field, and converts implicitly to and from an int through one static interning table shared by
 * all keys.
 */
using System;
using Core;

namespace SELRABEX.Common.DataStructures
{
	public struct HistoricalKey : IEquatable<HistoricalKey>
	{
		private static Internalizer<HistoricalKey> _intern = new Internalizer<HistoricalKey>();

		public readonly CandleDataPointType Type;
		public readonly TimeFrame Frame;
		public readonly int IdFi;

		public HistoricalKey(CandleDataPointType type, TimeFrame frame, int id)
		{
			Type = type;
			Frame = frame;
			IdFi = id;
		}
		public override bool Equals(object obj) { return base.Equals((HistoricalKey) obj); }
		/// <summary>
		/// XOR of the three ints, so different keys can share a hash: Type.Data 0, Frame.Data 60
		/// and IdFi 60 hash to 0, and Equals then tells them apart.
		/// </summary>
		public override int GetHashCode() { unchecked { return Type.Data ^ Frame.Data ^ IdFi; } }
		public override string ToString() { return "{\tType: " + Type.ToString() + "\tFrame: " + Frame.ToString() + "\tIdFi: " + IdFi.ToString() + "\t}"; }
		public bool Equals(HistoricalKey other) { unchecked { return IdFi == other.IdFi && Type.Data == other.Type.Data && Frame.Data == other.Frame.Data; } }
		public static implicit operator Int32(HistoricalKey k) { return _intern[k]; }
		public static implicit operator HistoricalKey(Int32 k) { return _intern[k]; }
	}
}
