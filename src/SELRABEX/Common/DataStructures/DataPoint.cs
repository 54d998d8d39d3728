/*
 * Defines the abstract base for chart points plus static time helpers that convert between
 * DateTime and seconds since 1 January 1990 and snap a time to the start of its bar. Subclasses
 * override Copy, GetHash, GetIsEmpty, AsValue and the binary Serialize and Deserialize pair, while
 * the base returns neutral defaults (null, 0, false, NaN). Timeframe codes are signed: negative
 * codes are seconds (below -40000, milliseconds in the DateTime overload), 1 to 1440 are minutes,
 * and larger codes are cast to BaseFrameTypes for day, week, month or year bars. FiDataPoint is a
 * concrete point with quote fields serialized in a fixed order.
 */
using System.Collections.Generic;
using SELRABEX.Common.Helpers;
using System;

namespace SELRABEX.Common.DataStructures
{
    public abstract class DataPoint : IADSerializable
    {
        /// <summary>
        /// Время данных, начало бара итд.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Первое значение времени
        /// </summary>
        public DateTime FirstTime { get; set; }

        /// <summary>
        ///  Последнее значение времени
        /// </summary>
        public DateTime LastTime { get; set; }
        
        public long TotalSeconds
        {
            get { return SecondsFromDateTime(DateTime); }
        }

        /// <summary>
        /// Backing field for Identity; it is protected, so subclasses can also write it directly.
        /// </summary>
        protected long identity;

        public long Identity
        {
            get { return this.GetIdentity(); }
            set { this.SetIdentity(value); }
        }

        private long GetIdentity()
        {
            return identity;
        }

        /// <summary>
        /// Only the osSeries stream returns a value, AsValue times factor; every other stream gives
        /// NaN unless a subclass overrides this.
        /// </summary>
        public virtual double GetStream(OhlcStreams stream, double factor)
        {
            return stream == OhlcStreams.osSeries ? AsValue * factor : double.NaN;
        }

        private void SetIdentity(long value)
        {
            identity = value;
        }

        public long Hash
        {
            get { return GetHash(); }
        }

        protected virtual long GetHash()
        {
            return 0;
        }


        /// <summary>
        /// Добавление или обновление парамметров точки
        /// <remarks>
        /// Изменяет точки на основе загруженной новой точки
        /// </remarks>
        /// </summary>
        /// <param name="point">точка с информацией в зависимости от класса</param>
        /// <param name="where">режим обновления, вперед, назад, обновить</param>
        public virtual void AddDataPoint(DataPoint point, TimeDirection where)
        { }

        public virtual DataPoint Copy()
        {
            return null;
        }

        /// <summary>
        /// Typed wrapper over Copy; the base Copy returns null, so a type that does not override
        /// Copy yields null here.
        /// </summary>
        public static T Clone<T>(T point) where T : DataPoint
        {
            return (T)point.Copy();
        }

        /// <summary>
        /// Scales a point only when it is an OhlcvDataPointEntity and factor is not 1.0; any other
        /// point comes back as the same instance, unchanged.
        /// </summary>
        public static DataPoint operator *(DataPoint point, double factor)
        {
            if (point is OhlcvDataPointEntity && factor != 1.0) {
                return (OhlcvDataPointEntity)point * factor;
            }
            return point;
        }

        public bool IsEmpty
        {
            get { return GetIsEmpty(); }
        }

        protected virtual bool GetIsEmpty()
        {
            return false;
        }

        /// <summary>
        /// The setter discards the value, so base points always report EtUnset.
        /// </summary>
        public virtual EntityType TypeID {
            get { return EntityType.EtUnset; }
            set { }
        }

        /// <summary>
        /// Whole seconds since midnight 1 January 1990, truncated: 2 January 1990 00:00:30 gives
        /// 86430, and times before 1990 give negative values.
        /// </summary>
        public static long SecondsFromDateTime(DateTime value)
        {
            return (long)value.Subtract(Standard1990).TotalSeconds;
        }

        public static DateTime DateTimeFromSeconds(long value)
        {
            return Standard1990.AddSeconds(value);
        }

        /// <summary>
        /// Same origin, counted in truncated milliseconds.
        /// </summary>
        public static long MilliSecondsFromDateTime(DateTime value)
        {
            return (long)value.Subtract(Standard1990).TotalMilliseconds;
        }

        /// <summary>
        /// Offsets back to Monday, indexed by DayOfWeek with Sunday = 0: Sunday steps back 6 days,
        /// Monday 0, Tuesday 1 and so on, so weeks run from Monday to Sunday.
        /// </summary>
        private static readonly List<int> StartOfTheWeek = new List<int> {-6, 0, -1, -2, -3, -4, -5};

        public static DateTime GetStartOfTheWeek(DateTime date)
        {
            // Keeps the time of day, so callers pass a bare date to get Monday at midnight.
            return date.AddDays(StartOfTheWeek[(int) date.DayOfWeek]);
        }

        public static DateTime GetEndOfTheWeek(DateTime date)
        {
            // Monday plus 6 days gives the Sunday of the same week; for a Wednesday the offset is
            // -2 + 6 = +4.
            return date.AddDays(6 + StartOfTheWeek[(int) date.DayOfWeek]);
        }

        public static long GetEndOfTheWeek(long seconds)
        {
            // Going through DateTime and .Date drops the time of day, so the result is that week's
            // Sunday at midnight, in seconds since 1990.
            return SecondsFromDateTime(GetEndOfTheWeek(DateTimeFromSeconds(seconds).Date));
        }

        public static DateTime Standard1990 = new DateTime(1990, 1, 1, 0, 0, 0);

        /// <summary>
        /// Maps a timeframe to the larger unit above it: negative codes give one minute, under 60
        /// one hour, under 1440 one day, under 43200 one month, and anything else one year. For
        /// example, 15 gives pt1Hour and 60 gives pt1Day.
        /// </summary>
        public static BaseFrameTypes GetMajorTime(int timeframe)
        {
            BaseFrameTypes Result;
            if (timeframe < 0)
            {
                Result = BaseFrameTypes.pt1Minute;
            }
            else if (timeframe < 60)
            {
                Result = BaseFrameTypes.pt1Hour;
            }
            else if (timeframe < 1440)
            {
                Result = BaseFrameTypes.pt1Day;
            } else if (timeframe < 43200)
            {
                Result = BaseFrameTypes.pt1Month;
            } else {
                Result = BaseFrameTypes.pt1Year;    
            }

            return Result;
        }

        /// <summary>
        /// Snaps a seconds-since-1990 value to the start of its bar; codes at or below -10000
        /// return the time unchanged.
        /// </summary>
        public static long GetBarTime(long time, int Timeframe)
        {
            long Result = time;
            int F = Timeframe;
            if (Timeframe > -10000)
            {
                if (Timeframe < 0)
                {
                    F *= -1;
                    // Seconds bars: code -30 with time 125 gives 125 - 125 % 30 = 120.
                    Result = Result - (Result % F);
                }
                else if (Timeframe <= 1440)
                {
                    F = Timeframe * 60;
                    // Minute bars up to a day are aligned to the 1990 origin: for 5 minutes, 1000
                    // s gives 1000 - 1000 % 300 = 900.
                    Result = Result - (Result % F);
                }
                else
                {
                    // Larger codes are read as BaseFrameTypes; a code that is not the day, week or
                    // month case keeps the original time.
                    DateTime d = DateTimeFromSeconds(time).Date;
                    switch ((BaseFrameTypes) Timeframe)
                    {
                        case BaseFrameTypes.pt1Day:
                            Result = SecondsFromDateTime(d);
                            break;
                        case BaseFrameTypes.pt1Week:
                            Result = SecondsFromDateTime(GetStartOfTheWeek(d));
                            break;
                        case BaseFrameTypes.pt1Month:
                            // Steps back to the first of the month: day 17 moves back 16 days.
                            d = d.AddDays(1 - d.Day);
                            Result = SecondsFromDateTime(d);
                            break;

                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Drops sub-millisecond or sub-second ticks first, then clears the remainder inside the
        /// bar using clock fields (millisecond, second, minute, hour) rather than the 1990 origin
        /// used by the seconds overload.
        /// </summary>
        public static DateTime GetBarTime(DateTime time, int Timeframe)
        {
            DateTime Result;
            if (Timeframe < -40000)
            {//менее секунды, считаем кол-во мс
                Result = new DateTime(time.Ticks - (time.Ticks % TimeSpan.TicksPerMillisecond));
            }
            else
            {
                //секунды и все остальное, отбрасываем мс
                Result = new DateTime(time.Ticks - (time.Ticks % TimeSpan.TicksPerSecond));
            }

            if (Timeframe < -40000)
            { //менее секунды, считаем кол-во мс
                // The millisecond step is -40000 minus the code: -40250 means 250 ms, so
                // 12:00:00.730 becomes 12:00:00.500.
                var F = -40000 - Timeframe;
                Result = Result.AddMilliseconds((-1 * (time.Millisecond % F)));
            }
            else if (Timeframe <= -1)
            {//секунды, считаем число секунд
                // Seconds within the minute: code -15 at 12:00:47 gives 12:00:45; codes from
                // -40000 to -10000 also land here and clear the seconds entirely.
                var F = Timeframe / -1;
                Result = Result.Add(new TimeSpan(0, 0, -(Result.Second % F)));
            }
            else if (Timeframe > 0)
            {
                if (Timeframe < 60)
                { //внимание! 1 минута - последняя в иерархии времени меньше секунды, потому отрицательный знак
                    var F = Timeframe;
                    // Minute frames under an hour align within the hour and zero the seconds: 15
                    // at 12:47:30 gives 12:45:00.
                    Result = Result.Add(new TimeSpan(0, -(Result.Minute % F), -Result.Second));
                }
                else
                {
                    var F = Timeframe;
                   
                    #region 4.0.2042.1382 Был баг - часовой ТФ начинал считать с начала часа, теперь - без привязки к часам

                    // Whole-hour frames under a day align by hour of day: 240 at 13:20 gives H =
                    // 4, 13 % 4 = 1, so 12:00.
                    if (F < 1440 && F%60 == 0)
                    {
                        var H = F / 60;
                        Result = Result.Add(new TimeSpan(-(Result.Hour % H), -Result.Minute, -Result.Second));
                    }
                    #endregion 4.0.2042.1382
                    else
                    {
                        // Other codes of 60 and above are cast to BaseFrameTypes; a code that
                        // matches no case keeps the time with only sub-second ticks removed.
                        DateTime d = time.Date;
                        switch ((BaseFrameTypes)Timeframe)
                        {
                            case BaseFrameTypes.pt1Day:
                                Result = d;
                                break;
                            case BaseFrameTypes.pt1Week:
                                Result = GetStartOfTheWeek(d);
                                break;
                            case BaseFrameTypes.pt1Month:
                                var Temp = d.Date;
                                // First day of the month at midnight.
                                Result = Temp.AddDays(1 - d.Date.Day);
                                break;
                            case BaseFrameTypes.pt1Year:
                                Result = new DateTime(d.Year, 1, 1);
                                break;

                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Получение шага бара в секундах на основе таймфрейма
        /// </summary>
        /// <param name="timeframe">таймфрейм из запроса архива</param>
        /// <returns>кол-во секунд</returns>
        public static long GetStepInSeconds(int timeframe)
        {
            long result = 0;
            // Codes at or below -10000, 0, and codes above 1440 that are not day, week or month
            // all return 0; negative codes are seconds, and 1 to 1440 are minutes times 60.
            if (timeframe > -10000)
            {
                if (timeframe < 0)
                {
                    result = -timeframe;
                }
                else if (timeframe <= 60)
                {
                    result = timeframe * 60;
                }
                else if (timeframe <= 1440)
                {
                    result = timeframe * 60;
                }
                else
                {
                    switch ((BaseFrameTypes)timeframe)
                    {
                        //Исходя из того, что 1 день = 24 часам
                        case BaseFrameTypes.pt1Day:
                            result = 24 * 60 * 60;
                            break;
                        case BaseFrameTypes.pt1Week:
                            result = 7 * 24 * 60 * 60;
                            break;
                        case BaseFrameTypes.pt1Month:
                            // A month is counted as 31 days, 2678400 seconds.
                            result = 31 * 24 * 60 * 60;
                            break;
                    }
                }
            }

            return result;
        }



        public virtual double AsValue
        {
            get { return double.NaN; }
        }

        public virtual double this[string stream]
        {
            get { return double.NaN; }
        }

        /// <summary>
        /// Implementations must read exactly what Serialize writes, in the same order.
        /// </summary>
        public abstract void Deserialize(BinaryReaderNullable reader, EntityType typeId);

        public abstract void Serialize(BinaryWriterNullable writer, EntityType typeId);

        /// <summary>
        /// Alias for DateTime; Create sets new points through it.
        /// </summary>
        public virtual DateTime Time
        {
            get { return DateTime; }
            set { DateTime = value; }
        }

        /// <summary>
        /// Builds an empty OHLCV or MPV point at the given time with Identity set to its seconds
        /// since 1990; any other kind throws NotImplementedException.
        /// </summary>
        public static DataPoint Create(DataPointsEnum candle, DateTime time)
        {
            switch (candle)
            {
                case DataPointsEnum.DpOhlcv:
                    return new OhlcvDataPointEntity { Time = time, Identity = SecondsFromDateTime(time) };
                case DataPointsEnum.DpMpv:
                    return new MpvDataPointEntity { Time = time, Identity = SecondsFromDateTime(time) };
            }
            throw new NotImplementedException("DataPoint.Create for " + candle);
        }
    }

    /// <summary>
    /// Concrete point holding last price, rate, value, bid and ask prices, and bid and ask sums and
    /// counts at DateTime.
    /// </summary>
    public sealed class FiDataPoint : DataPoint, IADSerializable
    {
        public double Last;
        public double CurRate;
        public double ValToDay;
        public double MinCurrLast;
        public double Bid; //4.0.2196.0 был bID, переименован для ясности
        public double Ask;
        public Int64 SumBids;
        public Int64 SumAsks;
        public int NumBids;
        public int NumAsks;

        public FiDataPoint(DateTime time, double last, double rate, double val, double min, double bid, double ask, long sumbids, long sumasks, int numbids, int numasks, long id)
        {
            DateTime = time;
            Last = last;
            CurRate = rate;
            ValToDay = val;
            MinCurrLast = min;
            Bid = bid;
            Ask = ask;
            SumBids = sumbids;
            SumAsks = sumasks;
            NumBids = numbids;
            NumAsks = numasks;
            Identity = id;
        }

        /// <summary>
        /// Copy constructor used by Copy; every field is a value type, so the copy shares no state
        /// with the source.
        /// </summary>
        public FiDataPoint(FiDataPoint point):this(point.DateTime, point.Last, point.CurRate, point.ValToDay, point.MinCurrLast, point.Bid, point.Ask,point.SumBids, point.SumAsks, point.NumBids, point.NumAsks, point.Identity)
        { }

        public override DataPoint Copy()
        {
            return new FiDataPoint(this);
        }

        /// <summary>
        /// Reads DateTime and the ten numeric fields in the order Serialize writes them; Identity
        /// is not in the stream, so a deserialized point keeps whatever Identity it already had.
        /// </summary>
        public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
        {
            DateTime = reader.ReadDateTime();
            Last = reader.ReadDouble();
            CurRate = reader.ReadDouble();
            ValToDay = reader.ReadDouble();
            MinCurrLast = reader.ReadDouble();
            Bid = reader.ReadDouble();
            Ask = reader.ReadDouble();
            SumBids = reader.ReadInt64();
            SumAsks = reader.ReadInt64();
            NumBids = reader.ReadInt32();
            NumAsks = reader.ReadInt32();
        }

        /// <summary>
        /// Fixed layout: DateTime, six doubles, two Int64 sums, then two Int32 counts; typeId is
        /// ignored and Identity is not written.
        /// </summary>
        public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
        {
            writer.Write(DateTime);
            writer.Write(Last);
            writer.Write(CurRate);
            writer.Write(ValToDay);
            writer.Write(MinCurrLast);
            writer.Write(Bid);
            writer.Write(Ask);
            writer.Write(SumBids);
            writer.Write(SumAsks);
            writer.Write(NumBids);
            writer.Write(NumAsks);
        }
    }
}
