/*
 * Wraps a raw int code for a candle data point and converts it implicitly to and from int,
 * CandleType and DataPointsEnum. The CandleType conversion maps a few fixed codes and sends every
 * other code to Unknown, while the DataPointsEnum conversion passes the code through as is.
 */
namespace SELRABEX.Common.DataStructures
{
	public struct CandleDataPointType
	{
		public readonly int Data;
		private CandleDataPointType(int data)
		{
			this.Data = data;
		}
		/// <summary>
		/// Codes 101, 103 and 1 give Slab, AggregateSlab and Option; every other value, 0 included,
		/// gives Unknown.
		/// </summary>
		public static implicit operator CandleType(CandleDataPointType t)
		{
			int data = t.Data;
			if (data == 101)
			{
				return CandleType.Slab;
			}
			if (data == 103)
			{
				return CandleType.AggregateSlab;
			}
			if (data != 1)
			{
				return CandleType.Unknown;
			}
			return CandleType.Option;
		}
		public static implicit operator DataPointsEnum(CandleDataPointType t)
		{
			int data = t.Data;
			if (data == 0)
			{
				return DataPointsEnum.OPEN;
			}
			if (data != 2)
			{
				return (DataPointsEnum)t.Data;
			}
			return DataPointsEnum.HIGH;
		}
		public static implicit operator CandleDataPointType(int data)
		{
			return new CandleDataPointType(data);
		}
		/// <summary>
		/// Slab and AggregateSlab store the numbers of DataPointsEnum.OPEN and HIGH, Option stores
		/// 1, and any other type stores its own number.
		/// </summary>
		public static implicit operator CandleDataPointType(CandleType ct)
		{
			switch (ct)
			{
			case CandleType.Slab:
				return (CandleDataPointType)DataPointsEnum.OPEN;
			case CandleType.Option:
				return new CandleDataPointType(1);
			case CandleType.AggregateSlab:
				return (CandleDataPointType)DataPointsEnum.HIGH;
			default:
				return new CandleDataPointType((int)ct);
			}
		}
		public static implicit operator CandleDataPointType(DataPointsEnum dp)
		{
			return new CandleDataPointType((int)dp);
		}
		public static implicit operator int(CandleDataPointType c)
		{
			return c.Data;
		}
		/// <summary>
		/// Prints the DataPointsEnum member name, or the bare number when no member has that value.
		/// </summary>
		public override string ToString()
		{
			return ((DataPointsEnum)this).ToString();
		}
	}
}
