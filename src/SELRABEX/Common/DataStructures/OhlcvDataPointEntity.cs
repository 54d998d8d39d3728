/*
 * Models one OHLCV candle, built either from single trades (Init, then Add per price) or by
 * merging other candles (AddDataPoint). Values are read through GetStream by enum with a price
 * factor, by case-insensitive name, or through the ICandlePoint getters. Serialize and Deserialize
 * move a fixed eight-field binary layout. Instances can also be obtained through New and passed to
 * the shared static CacheManager by Free and the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using SELRABEX.Common.Helpers;
using NetProtocol.Managers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Сущность точки OHLCV
    /// </summary>
    public sealed class OhlcvDataPointEntity : DataPoint, ICandlePoint
    {
        /// <summary>
        /// Цена открытия
        /// </summary>
        public double Open { get; set; }

        /// <summary>
        /// Максимальная цена
        /// </summary>
        public double High { get; set; }

        /// <summary>
        /// Минимальная цена
        /// </summary>
        public double Low { get; set; }

        /// <summary>
        /// Цена закрытия
        /// </summary>
        public double Close { get; set; }

        /// <summary>
        /// Объем
        /// </summary>
        public long Volume { get; set; }

        /// <summary>
        /// Открытый интерес
        /// </summary>
        public long OpenInt { get; set; }
        
        /// <summary>
        /// Объем со стороны продавца/покупателя
        /// </summary>
        public long VolumeAsk { get; set; }
        
        /// <summary>
        /// Колчество трейдов
        /// </summary>
        public int TradesCount { get; set; }
        
        /// <summary>
        /// One pool shared by all instances: New draws from it, while Free and the finalizer pass
        /// instances to it.
        /// </summary>
        private static readonly CacheManager<OhlcvDataPointEntity> CacheManager =
            new CacheManager<OhlcvDataPointEntity>(1000);

        /// <summary>
        /// Open, High, Low, Close and Typical are multiplied by factor, while Volume and
        /// OpenInterest are returned unscaled; any other stream falls through to the base class.
        /// </summary>
        public override double GetStream(OhlcStreams stream, double factor)
        {
            switch (stream)
            {
                case OhlcStreams.osOpen:
                    return Open * factor;
                case OhlcStreams.osHigh:
                    return High * factor;
                case OhlcStreams.osLow:
                    return Low * factor;
                case OhlcStreams.osClose:
                    return Close * factor;
                case OhlcStreams.osVolume:
                    return Volume;
                case OhlcStreams.osOpenInterest:
                    return OpenInt;
                // Mean of High, Low and Close, then scaled: High 12, Low 9, Close 12 with factor 2
                // gives 33 / 3 * 2 = 22.
                case OhlcStreams.Typical:
                    return (High + Low + Close) / 3 * factor;
                default:
                    return base.GetStream(stream, factor);
            }
        }

        /// <summary>
        /// High starts at double.MinValue and Low at double.MaxValue, so the first Max/Min in
        /// AddDataPoint or Add takes the incoming value.
        /// </summary>
        public OhlcvDataPointEntity()
        {
            Open = 0;
            High = double.MinValue;
            Low = double.MaxValue;
            Close = 0;
            Volume = 0;
            OpenInt = 0;
            VolumeAsk = 0;
            identity = 0;
            TradesCount = 0;
        }

        /// <summary>
        /// Argument order differs from Init, which takes id second; each value is forwarded to its
        /// matching Init parameter.
        /// </summary>
        public OhlcvDataPointEntity(DateTime time, double price, long vol,
            long oi, long vol_ask, long id)
        {
            // Делаем инициализацию
            Init(time, id, price, vol, oi, vol_ask);
        }

        /// <summary>
        /// Copies time, prices, volumes, identity and the FirstTime..LastTime span; TradesCount and
        /// LastUpdate stay at their defaults.
        /// </summary>
        public OhlcvDataPointEntity(OhlcvDataPointEntity point)
        {
            DateTime = point.DateTime;
            Open = point.Open;
            High = point.High;
            Low = point.Low;
            Close = point.Close;
            OpenInt = point.OpenInt;
            Volume = point.Volume;
            VolumeAsk = point.VolumeAsk;
            identity = point.Identity;
            FirstTime = point.FirstTime;
            LastTime = point.LastTime;
        }

        public override DataPoint Copy()
        {
            return new OhlcvDataPointEntity(this);
        }

        /// <summary>
        /// A factor of exactly 1 returns the same instance; any other factor works on the result of
        /// Clone and scales the four prices only, not volumes or open interest.
        /// </summary>
        public static OhlcvDataPointEntity operator *(OhlcvDataPointEntity point, double factor)
        {
            OhlcvDataPointEntity result = point;
            if (factor != 1f)
            {
                result = Clone(point);
                result.Open *= factor;
                result.High *= factor;
                result.Low *= factor;
                result.Close *= factor;
            }
            return result;
        }

        /// <summary>
        /// Low and High widen, Volume and VolumeAsk add up, and the time span grows to cover both;
        /// a point that is not an OhlcvDataPointEntity is ignored, and an Open of 0 is treated as
        /// unset.
        /// </summary>
        public override void AddDataPoint(DataPoint point, TimeDirection where)
        {
            OhlcvDataPointEntity newOhlcv = point as OhlcvDataPointEntity;
            if ((object)newOhlcv == null) return;
            if (Open == 0) Open = newOhlcv.Open;
            Low = Math.Min(newOhlcv.Low, Low);
            High = Math.Max(newOhlcv.High, High);
            Volume += newOhlcv.Volume;
            // Forward takes the incoming Close and OpenInt as the latest values; any other
            // direction takes the incoming Open instead and keeps Close.
            if(where==TimeDirection.Forward)
            {
                OpenInt = newOhlcv.OpenInt;
                Close = newOhlcv.Close;
            }
            else
            {
                Open = newOhlcv.Open;
            }
            VolumeAsk += newOhlcv.VolumeAsk;
            FirstTime = FirstTime > point.FirstTime ? point.FirstTime : FirstTime;
            LastTime = LastTime < point.LastTime ? point.LastTime : LastTime;
        }

        /// <summary>
        /// Resets the candle to a single trade: all four prices equal price, and FirstTime and
        /// LastTime both equal time; oi and volAsk default to 0.
        /// </summary>
        public void Init(DateTime time, long id, double price, long vol, long oi = 0, long volAsk = 0)
        {
            // Делаем инициализацию
            DateTime = time;
            Open = price;
            High = price;
            Low = price;
            Close = price;
            Volume = vol;
            OpenInt = oi;
            VolumeAsk = volAsk;
            identity = id;
            FirstTime = time;
            LastTime = time;
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them: time, Open, High, Low, Close,
        /// then Volume, OpenInt and VolumeAsk; identity, TradesCount and the time span are not on
        /// the wire.
        /// </summary>
        public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
        {
            DateTime = reader.ReadDateTime();
            Open = reader.ReadDouble();
            High = reader.ReadDouble();
            Low = reader.ReadDouble();
            Close = reader.ReadDouble();

            Volume = reader.ReadInt64();
            OpenInt =  reader.ReadInt64();
            VolumeAsk = reader.ReadInt64();
        }

        public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
        {
            writer.Write(DateTime);
            writer.Write(Open);
            writer.Write(High);
            writer.Write(Low);
            writer.Write(Close);
            writer.Write(Volume);
            writer.Write(OpenInt);
            writer.Write(VolumeAsk);
        }

        /// <summary>
        /// Uses Volume alone as the hash value, so candles with equal volume share a hash.
        /// </summary>
        protected override long GetHash()
        {
            return Volume;
        }

        /// <summary>
        /// Empty only while every price is still at its initial value: Open and Close at or below
        /// 0, High at double.MinValue and Low at double.MaxValue.
        /// </summary>
        protected override bool GetIsEmpty()
        {
            return !(Open > 0 || High > double.MinValue || Close > 0 || Low < double.MaxValue);
        }

        /// <summary>
        /// Pipe-joined time, Open, High, Low, Close and Volume in current-culture format, e.g.
        /// ending "|10|12|9|11|500".
        /// </summary>
        public override string ToString()
        {
            string[] buffer =
            {
                DateTime.ToString(), 
                Open.ToString(), High.ToString(), Low.ToString(), Close.ToString(), 
                Volume.ToString()
            };
            return string.Join("|", buffer);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares time, the four prices, Volume and OpenInt; VolumeAsk, TradesCount and the time
        /// span are not compared.
        /// </summary>
        public static bool operator ==(OhlcvDataPointEntity value1, OhlcvDataPointEntity value2)
        {
            // Two nulls are equal and one null is unequal; the casts to object keep this check
            // from calling the operator itself.
            if((object)value1 == null || (object)value2 == null) return (object)value1 == null && (object)value2 == null;
            return value1.DateTime == value2.DateTime && value1.Open == value2.Open
                   && value1.High == value2.High && value1.Low == value2.Low && value1.Close == value2.Close 
                   && value1.Volume == value2.Volume && value1.OpenInt == value2.OpenInt;
        }

        public static bool operator !=(OhlcvDataPointEntity value1, OhlcvDataPointEntity value2)
        {
            if ((object)value1 == null || (object)value2 == null) return (object)value1 != null || (object)value2 != null;
            return value1.DateTime != value2.DateTime || value1.Open != value2.Open
                   || value1.High != value2.High || value1.Low != value2.Low
                || value1.Close != value2.Close || value1.Volume != value2.Volume || value1.OpenInt != value2.OpenInt;
        }

        /// <summary>
        /// Индексатор для получения параметров ОХЛСВ
        /// </summary>
        /// <param name="index">Параметр</param>
        /// <returns>Информация по параметру</returns>
        public override double this[string index]
        {
            get { return GetStream(index); }
        }

        private double GetStream(string index)
        {
            // Matching ignores case and applies no factor; an unknown name throws
            // NotImplementedException.
            switch (index.ToLower())
            {
                case "open":
                    return Open;
                case "high":
                    return High;
                case "low":
                    return Low;
                case "close":
                    return Close;
                case "volume":
                    return Volume;
                case "openinterest":
                    return OpenInt;
                case "volumeask":
                    return VolumeAsk;
                // The part of Volume not on the ask side: Volume 100 with VolumeAsk 30 gives 70.
                case "volumebid":
                    return (Volume- VolumeAsk);
                default:
                    throw new NotImplementedException(string.Format("There is no such ({0}) stream in the OHLCV point", index));
            }
        }

        /// <summary>
        /// Получить Open
        /// </summary>
        /// <returns>Open</returns>
        public double GetOpen()
        {
            return Open;
        }

        /// <summary>
        /// Получить High
        /// </summary>
        /// <returns>High</returns>
        public double GetHigh()
        {
            return High;
        }

        /// <summary>
        /// Получить Low
        /// </summary>
        /// <returns>Low</returns>
       public double GetLow()
       {
           return Low;
       }

        /// <summary>
        /// Получить Close
        /// </summary>
        /// <returns>Close</returns>
        public double GetClose()
        {
            return Close;
        }

        /// <summary>
        /// Получить Volume
        /// </summary>
        /// <returns>Volume</returns>
        public long GetVolume()
        {
            return Volume;
        }

        /// <summary>
        /// Дельта = Vol - VolAsk - VolAsk
        /// </summary>
        /// <returns>Дельта</returns>
        public double GetBidAskVolume()
        {
           // Bid volume minus ask volume, written as Volume - 2 * VolumeAsk: Volume 100, VolumeAsk
           // 30 gives 70 - 30 = 40.
           return Volume - VolumeAsk - VolumeAsk;
        }

        /// <summary>
        /// Получить OpenInterest
        /// </summary>
        /// <returns>OpenInterest</returns>
        public double GetOpenInterest()
        {
            return OpenInt;
        }

        /// <summary>
        /// Folds in one trade: after Init at price 10 with vol 5, Add(12, 3, ...) gives Open 10,
        /// High 12, Low 10, Close 12, Volume 8.
        /// </summary>
        public void Add(double price, long vol, long oi, long vol_ask)
        {
            if (Open == 0) Open = price;
            High = Math.Max(price, High);
            Low = Math.Min(price, Low);
            Close = price;
            Volume += vol;
            OpenInt = oi;
            VolumeAsk += vol_ask;
        }

        /// <summary>
        /// Always merges forward; a point that is not an OhlcvDataPointEntity becomes null in the
        /// cast and is skipped by AddDataPoint.
        /// </summary>
        public void Add(ICandlePoint point)
        {
            AddDataPoint(point as DataPoint, TimeDirection.Forward);
        }

        public ITickUpdate LastUpdate { get; set; }

        /// <summary>
        /// Sums eight 8-byte sizes, sizeof(Int64) plus the four doubles and three longs, giving 64.
        /// </summary>
        public int GetMemorySize()
        {
            return sizeof(Int64) + Marshal.SizeOf(Open) + Marshal.SizeOf(High) + Marshal.SizeOf(Low)
                   + Marshal.SizeOf(Close) + Marshal.SizeOf(Volume) + Marshal.SizeOf(OpenInt)
                   + Marshal.SizeOf(VolumeAsk);
        }

        /// <summary>
        /// Gets an instance through the shared CacheManager; Free passes it back with the flag
        /// false, the finalizer with true.
        /// </summary>
        public static OhlcvDataPointEntity New()
        {
            return CacheManager.New();
        }

        ~OhlcvDataPointEntity()
        {
            CacheManager.Free(this, true);
        }

        public void Free()
        {
            CacheManager.Free(this, false);
        }
    }
}
