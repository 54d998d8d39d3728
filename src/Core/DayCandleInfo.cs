/*
 * Describes one day candle record for an instrument and timeframe, written and read field by field
 * in a fixed binary order. ToString shows the instrument's symbol, or an empty name if the
 * instrument is unknown, followed by the date.
 */
using System;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
	[Serializable]
	public class DayCandleInfo
	{
		public CandleType Type { get; set; }

		public long Hash { get; set; }

		public int IdFi { get; set; }

		public BaseTimeFrame Timeframe { get; set; }

		public DateTime Date { get; set; }

		public bool FullDay { get; set; }

		public void Serialize(BinaryWriterNullable writer)
		{
			writer.Write((sbyte)Type);
			writer.Write(Hash);
			writer.Write(IdFi);
			writer.Write((sbyte)Timeframe);
			writer.Write(Date);
			writer.Write(FullDay);
		}

		/// <summary>
		/// Reads fields in exactly the order Serialize writes them, with Type and Timeframe as
		/// single signed bytes, so any change to one method must be mirrored in the other.
		/// </summary>
		public void Deserialize(BinaryReaderNullable reader)
		{
			Type = (CandleType)reader.ReadSByte();
			Hash = reader.ReadInt64();
			IdFi = reader.ReadInt32();
			Timeframe = (BaseTimeFrame)reader.ReadSByte();
			Date = reader.ReadDateTime();
			FullDay = reader.ReadBoolean();
		}

		public override string ToString()
		{
			var instr = DataStorageShared.GetObject(IdFi);
			var instName = instr != null ? instr.SymbolObject : "";
			return $"{instName} at {Date}";
		}
	}
}
