/*
 * Packs an instrument id, a data-point or candle type and a base time frame into one 64-bit value
 * that serves as a dictionary key and also yields a display string and a file name. The low 32
 * bits hold the id, bits 48 to 55 the type and bits 56 to 63 the time frame, while bits 32 to 47
 * stay zero. Equality and hashing compare only this packed value.
 */
using System;
using System.Collections.Generic;

namespace Core
{
  using SELRABEX.Common.DataStructures;
  using Core.DataAggregation;

  public struct AggregatorKey : IEquatable<AggregatorKey>
  {
    private static readonly Dictionary<int, string> candleNames = new Dictionary<int, string>() { { 0, "_OHLCV" }, { 2, "_MPV" }, { 1, "_VBA" } };
    private static readonly Dictionary<int, string> timeLetters = new Dictionary<int, string>() { { 1, "M" }, { 2, "H" }, { 0, "S" }, { 3, "V" }, { 4, "T" }, { 5, "P" } };
    private ulong m_value;

    public AggregatorKey(CandleType candleType, BaseTimeFrame timeFrame, int idFI)
    {
      // All three constructors use the same layout, so a CandleType and a DataPointsEnum with the
      // same numeric value produce equal keys.
      m_value = (ulong)candleType << 48 | (ulong)timeFrame << 56 | (uint)idFI;
    }

    public AggregatorKey(DataPointsEnum dataPoint, BaseTimeFrame timeFrame, int idFI)
    {
      m_value = (ulong)dataPoint << 48 | (ulong)timeFrame << 56 | (uint)idFI;
    }

    public AggregatorKey(DataPointsEnum dataPoint, BaseFrameTypes timeFrame, int idFI)
    {
      m_value = (ulong)dataPoint << 48 | (ulong)timeFrame.ToBaseTimeFrame() << 56 | (uint)idFI;
    }

    public override bool Equals(object obj)
    {
      return Equals((AggregatorKey)obj);
    }

    public override int GetHashCode()
    {
      // XORs the high half onto the low half, so the id ends up XORed with the type shifted to bit
      // 16 and the time frame shifted to bit 24.
      return (int)(m_value ^ (m_value >> 32));
    }

    public CandleType CandleType
    {
      get
      {
        // The type byte is read as a DataPointsEnum and mapped, and any value without a case gives
        // Unknown.
        switch ((DataPointsEnum)(sbyte)(m_value >> 48))
        {
          case DataPointsEnum.OHLCV: return CandleType.OHLCV;
          case DataPointsEnum.VBA: return CandleType.VBA;
          case DataPointsEnum.MPV: return CandleType.MPV;
          case DataPointsEnum.TICK: return CandleType.TICK;
          case DataPointsEnum.QUOTE: return CandleType.MQUOTE;
        }
        return CandleType.Unknown;
      }
    }

    public int IdFI { get { return (int)(m_value & 0x7FFFFFFF); } }

    public DataPointsEnum DataPointEnum { get { return (DataPointsEnum)(sbyte)(m_value >> 48); } }

    public BaseTimeFrame TimeFrame { get { return (BaseTimeFrame)(sbyte)(m_value >> 56); } }

    public static implicit operator ulong(AggregatorKey key) { return key.m_value; }

    public bool Equals(AggregatorKey other)
    {
      return m_value == other.m_value;
    }

    public override string ToString()
    {
      return "|" + IdFI + "|" + DataPointEnum + "|" + TimeFrame.ToBaseFrameTypes() + "|";
    }

    public string FileName
    {
      // Both parts are looked up by their numeric value, so a candle type or time frame missing
      // from the tables throws KeyNotFoundException; candle type 0, id 42 and time frame 1 give
      // "_OHLCV.42.M.db".
      get { return candleNames[(int)CandleType] + "." + IdFI + "." + timeLetters[(int)TimeFrame] + ".db"; }
    }
  }
}
