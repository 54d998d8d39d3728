/*
 * Holds a bar timeframe as one tick count and converts it to and from an int code, two enums, a
 * TimeFrame struct and TimeSpan, using private constructors behind implicit operators. Periods
 * under 30 days use plain tick arithmetic from a year-1 anchor. Periods from 30 days up count as
 * whole calendar months, and from 365 days up as whole calendar years. AddTo, AlignToBegin,
 * AlignToNext, GetIndex and GetTime all share this three-way split, so for UTC or local times an
 * index from GetIndex maps back through GetTime to the same start as AlignToBegin.
 */
using System;
using System.Linq;
using SELRABEX.Common.DataStructures;

namespace Core.Archive
{
    /// <summary>
    /// Структура, описывающая таймфрейм
    /// </summary>
    /// <remarks>Может работать с фреймом значением которого является: длительность фрейма, <see cref="AD.Common.DataStructures.BaseFrameTypes"/>, <see cref="AD.Common.DataStructures.BaseTimeFrame"/>, <see cref="AD.Common.DataStructures.TimeFrame"/>, <see cref="TimeSpan"/>
    /// Основное предназначение выравнивание времени/индекса по таймфрейму и определения индекса времени (отметки фрейма)
    /// </remarks>
    public readonly struct TradeFrame
    {
        /// <summary>
        /// Frame length in 100 ns ticks; tick, volume and price frames instead keep their raw enum
        /// code here, and an unrecognised TimeFrame code leaves zero, which AddTo, AlignToBegin and
        /// FindBase reject.
        /// </summary>
        private readonly long _period;
        private const long TimeSpanTicksPerWeek = TimeSpan.TicksPerDay*7;
        /// <summary>
        /// A month is fixed at 30 days and a year at 365 days; these act as thresholds and units,
        /// and the date methods switch to calendar months or years at them, so a 60-day frame means
        /// two calendar months.
        /// </summary>
        private const long TimeSpanTicksPerMonth = TimeSpan.TicksPerDay * 30;
        private const long TimeSpanTicksPerYear = TimeSpan.TicksPerDay * 365;

        #region Constructors
        /// <summary>
        /// Длительность секунда
        /// </summary>
        public static TradeFrame Second = new TimeSpan(TimeSpan.TicksPerSecond);
        /// <summary>
        /// Длительность минута
        /// </summary>
        public static TradeFrame Minute = new TimeSpan(TimeSpan.TicksPerMinute);
        /// <summary>
        /// Длительность час
        /// </summary>
        public static TradeFrame Hour = new TimeSpan(TimeSpan.TicksPerHour);
        /// <summary>
        /// Длительность день
        /// </summary>
        public static TradeFrame Day = new TimeSpan(TimeSpan.TicksPerDay);
        /// <summary>
        /// Длительность неделя
        /// </summary>
        public static TradeFrame Week = new TimeSpan(TimeSpanTicksPerWeek);
        /// <summary>
        /// Длительность месяц
        /// </summary>
        public static TradeFrame Month = new TimeSpan(TimeSpanTicksPerMonth);
        /// <summary>
        /// Длительность год
        /// </summary>
        public static TradeFrame Year = new TimeSpan(TimeSpanTicksPerYear);

        /// <summary>
        /// This is the anchor for bucket arithmetic on periods shorter than a month. Day 1 of year 1
        /// is a Monday (proleptic Gregorian calendar), so weekly buckets start on Mondays, as the
        /// terminal's weeks do.
        /// </summary>
        private static readonly long FirstDayTicksUTC = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
        /// <summary>
        /// The two anchors are picked by DateTimeKind in AlignToBegin, GetIndex and GetTime, each
        /// with its own rule for Unspecified.
        /// </summary>
        private static readonly long FirstDayTicks = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Local).Ticks;

        /// <summary>
        /// Named scale codes become their tick length; any other code, including tick, volume and
        /// price, is stored as its plain numeric value, which matches what the BaseTimeFrame
        /// constructor stores, so frames built from either enum compare equal.
        /// </summary>
        private TradeFrame(BaseFrameTypes frameType)
        {
            switch (frameType)
            {
                case BaseFrameTypes.ScaleFrameMsec:
                    _period = TimeSpan.TicksPerMillisecond;
                    break;
                case BaseFrameTypes.ScaleFrameSec:
                    _period = TimeSpan.TicksPerSecond;
                    break;
                case BaseFrameTypes.ScaleFrameMin1:
                    _period = TimeSpan.TicksPerMinute;
                    break;
                case BaseFrameTypes.ScaleFrameHour:
                    _period = TimeSpan.TicksPerHour;
                    break;
                case BaseFrameTypes.ScaleFrameDay:
                    _period = TimeSpan.TicksPerDay;
                    break;
                case BaseFrameTypes.ScaleFrameWeek:
                    _period = TimeSpanTicksPerWeek;
                    break;
                case BaseFrameTypes.ScaleFrameMonth:
                    _period = TimeSpanTicksPerMonth;
                    break;
                case BaseFrameTypes.ScaleFrameYear:
                    _period = TimeSpanTicksPerYear;
                    break;
                default:
                    _period = (int)frameType;
                    break;
            }
        }
        /// <summary>
        /// Time units become their tick length and the non-time kinds take the matching
        /// BaseFrameTypes code; a value with no case here throws instead of being stored.
        /// </summary>
        private TradeFrame(BaseTimeFrame timeFrame)
        {
            switch (timeFrame)
            {
                case BaseTimeFrame.Second:
                    _period = TimeSpan.TicksPerSecond;
                    break;
                case BaseTimeFrame.Minute:
                    _period = TimeSpan.TicksPerMinute;
                    break;
                case BaseTimeFrame.Hour:
                    _period = TimeSpan.TicksPerHour;
                    break;
                case BaseTimeFrame.Tick:
                    _period = (long)BaseFrameTypes.ScaleFrameTick;
                    break;
                case BaseTimeFrame.Volume:
                    _period = (long)BaseFrameTypes.ScaleFrameVolume;
                    break;
                case BaseTimeFrame.Price:
                    _period = (long)BaseFrameTypes.ScaleFramePrice;
                    break;
                case BaseTimeFrame.Day:
                    _period = TimeSpan.TicksPerDay;
                    break;
                case BaseTimeFrame.Week:
                    _period = TimeSpanTicksPerWeek;
                    break;
                case BaseTimeFrame.Month:
                    _period = TimeSpanTicksPerMonth;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("timeFrame", timeFrame, null);
            }
        }
        /// <summary>
        /// Each code is mapped only to the base unit of its group and the multiplier is not kept:
        /// 15 and 1 both give a one-minute frame, and 240 gives a one-hour frame.
        /// </summary>
        private TradeFrame(TimeFrame timeFrame)
        { 
            switch (timeFrame.Data)
            {
                // Negative codes in this group are second-based frames, matching the
                // negative-seconds form that the TimeFrame conversion writes out.
                case -1:
                case -2:
                case -3:
                case -4:
                case -5:
                case -6:
                case -10:
                case -12:
                case -15:
                case -20:
                case -30:
                    _period = TimeSpan.TicksPerSecond;
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 10:
                case 12:
                case 15:
                case 20:
                case 30:
                    _period = TimeSpan.TicksPerMinute;
                    break;
                case 60:
                case 120:
                case 180:
                case 240:
                case 360:
                case 480:
                case 720:
                    _period = TimeSpan.TicksPerHour;
                    break;
                case 1440:
                    _period = TimeSpan.TicksPerDay;
                    break;
                case 10080:
                    _period = TimeSpanTicksPerWeek;
                    break;
                case 43200:
                    _period = TimeSpanTicksPerMonth;
                    break;
                case 525600:
                    _period = TimeSpanTicksPerYear;
                    break;
                case -10000:
                    _period = (long)BaseFrameTypes.ScaleFrameVolume;
                    break;
                case -20000:
                    _period = (long)BaseFrameTypes.ScaleFrameTick;
                    break;
                case -30000:
                case -30001:
                case -30002:
                case -30003:
                case -30004:
                case -30005:
                case -30010:
                case -30015:
                    _period = (long)BaseFrameTypes.ScaleFramePrice;
                    break;
                // These codes all collapse to the millisecond scale code, not to a tick length.
                case -250:
                case -500:
                case -40000:
                case -40250:
                case -40500:
                    _period = (long)BaseFrameTypes.ScaleFrameMsec;
                    break;
                default:
                    // A zero period makes AddTo, AlignToBegin and FindBase throw
                    // InvalidOperationException later rather than failing here.
                    _period = 0;
                    break;
            }
        }
        /// <summary>
        /// Only durations the date methods can handle are accepted: at least one millisecond, whole
        /// milliseconds, and past a month whole 30-day months or past a year whole 365-day years.
        /// </summary>
        private TradeFrame(TimeSpan period)
        {
            if (period.Ticks < TimeSpan.TicksPerMillisecond)
                throw new ArgumentOutOfRangeException("period", "Must not be less than a millisecond");

            if (period.Ticks % TimeSpan.TicksPerMillisecond != 0)
                throw new ArgumentOutOfRangeException("period", "Must be multiple of milliseconds");

            var mod = period.Ticks % TimeSpanTicksPerMonth;
            // Example: 45 days is above a month and below a year, and 45 mod 30 days leaves 15
            // days, so it throws; 60 days leaves 0 and is kept as two months. Exactly 30 or 365
            // days is not above its threshold, so it passes.
            if (period.Ticks > TimeSpanTicksPerMonth && period.Ticks < TimeSpanTicksPerYear && mod != 0)
                throw new ArgumentOutOfRangeException("period", "Period greater than a month must be multiple of months");
            // Example: 730 days is two whole years and passes, while 400 days throws.
            if (period.Ticks > TimeSpanTicksPerYear && period.Ticks % TimeSpanTicksPerYear != 0)
                throw new ArgumentOutOfRangeException("period", "Period greater than a year must be multiple of years");

            _period = period.Ticks;
        }
        #endregion Constructors

        /// <summary>
        /// Добавить фрейм ко времени
        /// </summary>
        /// <param name="dateTime">Время</param>
        /// <param name="count">Количество добавляемых фреймов</param>
        /// <returns>Новое время</returns>
        public DateTime AddTo(DateTime dateTime, int count)
        {
            // Zero, unknown codes and any non-positive special frame cannot be added to a date.
            if (_period <= 0)
                throw new InvalidOperationException($"{nameof(TradeFrame)} value {_period} not supported");
            // Sub-month frames move by exact ticks, so a 7-day frame with count 2 adds 14 days.
            if (_period < TimeSpanTicksPerMonth)
                return dateTime.AddTicks(_period * count);
            // For year-range frames the count is scaled by whole years and applied with AddYears,
            // so calendar length and leap days are respected.
            if (_period >= TimeSpanTicksPerYear)
                return dateTime.AddYears((int)(_period / TimeSpanTicksPerYear) * count);
            // Example: a 60-day frame gives 2 months per frame, so count 3 calls AddMonths(6).
            return dateTime.AddMonths((int)(_period / TimeSpanTicksPerMonth) * count);
        }

        /// <summary>
        /// Выровнять указанное время относительно фрейма
        /// </summary>
        /// <param name="dateTime">Время</param>
        /// <returns>Выровненное время</returns>
        public DateTime AlignToBegin(DateTime dateTime)
        {
            // The same guard as AddTo, so alignment never divides by zero.
            if (_period <= 0)
                throw new InvalidOperationException($"{nameof(TradeFrame)} value {_period} not supported");

            if (_period < TimeSpanTicksPerMonth)
            {
                // Only UTC input takes the UTC anchor; local and unspecified times take the local
                // one, and the result keeps the input's Kind.
                var fist = dateTime.Kind == DateTimeKind.Utc ? FirstDayTicksUTC : FirstDayTicks;
                // Flooring is counted from the anchor day, so every multi-day bucket starts on the
                // same weekday as the anchor. For a 7-day period, day 10 after the anchor aligns
                // to day 7.
                return new DateTime((dateTime.Ticks - fist) / _period * _period + fist, dateTime.Kind);
            }

            // Years are floored to a multiple of the frame's year count: with a 2-year frame, 2023
            // aligns to 1 January 2022.
            if (_period >= TimeSpanTicksPerYear)
            {
                var mod = (int)(_period / TimeSpanTicksPerYear);
                return new DateTime(dateTime.Year / mod * mod, 1, 1, 0, 0, 0, dateTime.Kind);
            }
            // Months are counted from January of year 1 and floored to a multiple of the frame's
            // month count.
            var mod4 = (int)(_period / TimeSpanTicksPerMonth);
            // Example: 90-day frame (3 months), 10 May 2024 gives 2023*12+4 = 24280 months,
            // floored to 24279, which AddMonths turns into 1 April 2024; quarters start in
            // January, April, July and October.
            var index = ((dateTime.Year - 1) * 12 + dateTime.Month - 1) / mod4 * mod4;
            return new DateTime(1, 1, 1, 0, 0, 0, dateTime.Kind).AddMonths(index);
        }

        /// <summary>
        /// Выровнять указанное время относительно фрейма до следующей позиции фрейма
        /// </summary>
        /// <param name="dateTime">Время</param>
        /// <returns>Следующее выравненное время</returns>
        public DateTime AlignToNext(DateTime dateTime)
        { 
            // A time already on a boundary is returned as is; otherwise one frame is added to its
            // start, so for an hour frame 10:15 gives 11:00 and 10:00 stays 10:00. Non-positive
            // frames throw through AlignToBegin.
            var begin = AlignToBegin(dateTime);
            return begin == dateTime ? dateTime : AddTo(begin, 1);
        }

        /// <summary>
        /// Найти фрейм кратый относительно данного фрейма среди перечисленных
        /// </summary>
        /// <param name="tradeFrames">Таймфреймы</param>
        /// <returns>Возвращает фрейм кратный (базовый) с текущим, или значение неопределенное, если ничего не нашлось</returns>
        public TradeFrame? FindBase(System.Collections.Generic.IEnumerable<TradeFrame> tradeFrames)
        {
            // Candidates are judged by dividing this period, so a non-positive own period is
            // refused up front.
            if(_period <= 0)
                throw new InvalidOperationException($"Period {_period} not supported");
            
            // A lambda inside a struct cannot use instance members of this, so the period is
            // copied to a local for the query.
            var period = _period;
            // Keeps positive candidates no larger than this frame, largest first, so the first one
            // that divides evenly is the coarsest usable base.
            var res = from tf in tradeFrames
                      where tf._period > 0
                      where tf._period <= period
                      orderby tf._period descending
                      select tf;
            foreach (var tradeFrame in res)
            {
                // An equal frame is returned at once, before any divisibility check.
                if (tradeFrame._period == _period)
                    return tradeFrame;
                // A sub-month candidate must divide the period in ticks: for a 365-day year frame
                // a week is skipped since 365 is not a multiple of 7, and a day is returned.
                if (tradeFrame < Month)
                {
                    if (_period % ((TimeSpan)tradeFrame).Ticks != 0)
                        continue;
                    return tradeFrame;
                }
                // A month-range candidate must divide this frame's month count: a 6-month frame
                // accepts a 2-month candidate but not a 4-month one.
                if (tradeFrame < Year)
                {
                    var c = _period / TimeSpanTicksPerMonth;
                    var c1 = ((TimeSpan)tradeFrame).Ticks / TimeSpanTicksPerMonth;
                    if(c % c1 != 0)
                        continue;
                    return tradeFrame;
                }
                // Only year-range candidates reach this point, and they must divide this frame's
                // year count.
                var c2 = _period / TimeSpanTicksPerYear;
                var c3 = ((TimeSpan)tradeFrame).Ticks / TimeSpanTicksPerYear;
                if (c2 % c3 == 0)
                    return tradeFrame;
            }
            // No candidate, or none dividing evenly, gives null.
            return default(TradeFrame?);
        }

        /// <summary>
        /// Определить индекс времени
        /// </summary>
        /// <param name="dateTime">Время</param>
        /// <returns>Индекс времени</returns>
        public long GetIndex(DateTime dateTime)
        {
            // Index is whole periods since the anchor; only local times take the local anchor
            // here. Example: a day frame at 3 January of year 1 gives 2.
            if (_period < TimeSpanTicksPerMonth)
                return dateTime.Kind != DateTimeKind.Local ? (dateTime.Ticks - FirstDayTicksUTC) / _period : (dateTime.Ticks - FirstDayTicks) / _period;
            // Month-range frames give calendar months since January of year 1 divided by months
            // per frame, matching the flooring in AlignToBegin.
            if(_period < TimeSpanTicksPerYear)
                return ((dateTime.Year - 1) * 12 + dateTime.Month - 1) / (int)(_period / TimeSpanTicksPerMonth);
            // Year-range frames divide the calendar year itself, so GetTime multiplies back to the
            // same aligned year.
            return dateTime.Year / (_period / TimeSpanTicksPerYear);
        }

        /// <summary>
        /// Определить время по его индексу
        /// </summary>
        /// <param name="index">Индекс времени</param>
        /// <param name="timeKind">Тип времени, локальное или UTC</param>
        /// <returns></returns>
        public DateTime GetTime(long index, System.DateTimeKind timeKind = System.DateTimeKind.Local)
        {
            // Reverses GetIndex: sub-month index times period from the anchor; any kind other than
            // UTC gives a Local result.
            if (_period < TimeSpanTicksPerMonth)
                return timeKind != DateTimeKind.Utc ? new DateTime(_period * index + FirstDayTicks, DateTimeKind.Local) : new DateTime(_period * index + FirstDayTicksUTC, DateTimeKind.Utc);
            // Year-range index times years per frame gives the year, 1 January of it.
            if(_period >= TimeSpanTicksPerYear)
                return new DateTime((int)(index * (_period / TimeSpanTicksPerYear)), 1, 1, 0, 0, 0, 0, timeKind);
            // Month-range index times months per frame is added to January of year 1, the inverse
            // of the month count in GetIndex.
            return new DateTime(1, 1, 1, 0, 0, 0, 0, timeKind).AddMonths((int)(index * (_period / TimeSpanTicksPerMonth)));
        }

        /// <summary>
        /// An int is read as a TimeFrame code, so 1440 becomes a day frame and -20000 the tick
        /// scale code.
        /// </summary>
        public static implicit operator TradeFrame(int t)
        {
            return new TradeFrame((TimeFrame)t);
        }
        public static implicit operator TradeFrame(BaseFrameTypes frameType)
        {
            return new TradeFrame(frameType);
        }
        public static implicit operator TradeFrame(BaseTimeFrame timeFrame)
        {
            return new TradeFrame(timeFrame);
        }
        public static implicit operator TradeFrame(TimeFrame timeFrame)
        {
            return new TradeFrame(timeFrame);
        }
        public static implicit operator TradeFrame(TimeSpan period)
        {
            return new TradeFrame(period);
        }

        /// <summary>
        /// Named tick lengths map to their scale codes; other durations use the minute or
        /// negative-second form described below.
        /// </summary>
        public static implicit operator TimeFrame(TradeFrame tradeFrame)
        {
            switch (tradeFrame._period)
            {
                case TimeSpan.TicksPerMillisecond:
                    return (TimeFrame)BaseFrameTypes.ScaleFrameMsec;
                case TimeSpan.TicksPerSecond:
                    return (TimeFrame)BaseFrameTypes.ScaleFrameSec;
                case TimeSpan.TicksPerMinute:
                    return (TimeFrame)BaseFrameTypes.ScaleFrameMin1;
                case TimeSpan.TicksPerHour:
                    return (TimeFrame)BaseFrameTypes.ScaleFrameHour;
                case TimeSpan.TicksPerDay:
                    return (TimeFrame)BaseFrameTypes.ScaleFrameDay;
                case TimeSpanTicksPerWeek:
                    return (TimeFrame)BaseFrameTypes.ScaleFrameWeek;
                case TimeSpanTicksPerMonth:
                    return (TimeFrame)BaseFrameTypes.ScaleFrameMonth;
                case TimeSpanTicksPerYear:
                    return (TimeFrame)BaseFrameTypes.ScaleFrameYear;
                default:
                    // Durations without a named code are given as minutes, or as negative seconds.
                    // Other values are narrowed to int and values above int range do not round-trip.
                    if (tradeFrame._period > 0 && tradeFrame._period % TimeSpan.TicksPerMinute == 0)
                        return (TimeFrame)(int)(tradeFrame._period / TimeSpan.TicksPerMinute);
                    if (tradeFrame._period > 0 && tradeFrame._period % TimeSpan.TicksPerSecond == 0)
                        return (TimeFrame)(int)(-(tradeFrame._period / TimeSpan.TicksPerSecond));
                    return (TimeFrame)(int)tradeFrame._period;
            }
        }

        public static implicit operator BaseFrameTypes(TradeFrame tradeFrame)
        {
            switch (tradeFrame._period)
            {
                case TimeSpan.TicksPerMillisecond:
                    return BaseFrameTypes.ScaleFrameMsec;
                case TimeSpan.TicksPerSecond:
                    return BaseFrameTypes.ScaleFrameSec;
                case TimeSpan.TicksPerMinute:
                    return BaseFrameTypes.ScaleFrameMin1;
                case TimeSpan.TicksPerHour:
                    return BaseFrameTypes.ScaleFrameHour;
                case TimeSpan.TicksPerDay:
                    return BaseFrameTypes.ScaleFrameDay;
                case TimeSpanTicksPerWeek:
                    return BaseFrameTypes.ScaleFrameWeek;
                case TimeSpanTicksPerMonth:
                    return BaseFrameTypes.ScaleFrameMonth;
                case TimeSpanTicksPerYear:
                    return BaseFrameTypes.ScaleFrameYear;
                default:
                    // As for TimeFrame: other durations are given as minutes, or as negative seconds.
                    if (tradeFrame._period > 0 && tradeFrame._period % TimeSpan.TicksPerMinute == 0)
                        return (BaseFrameTypes)(int)(tradeFrame._period / TimeSpan.TicksPerMinute);
                    if (tradeFrame._period > 0 && tradeFrame._period % TimeSpan.TicksPerSecond == 0)
                        return (BaseFrameTypes)(int)(-(tradeFrame._period / TimeSpan.TicksPerSecond));
                    return (BaseFrameTypes)tradeFrame._period;
            }
        }

        /// <summary>
        /// Only single units and the three non-time kinds have a BaseTimeFrame value; multiples
        /// such as five minutes throw.
        /// </summary>
        public static implicit operator BaseTimeFrame(TradeFrame tradeFrame)
        {
            switch (tradeFrame._period)
            {
                case TimeSpan.TicksPerSecond:
                    return BaseTimeFrame.Second;
                case TimeSpan.TicksPerMinute:
                    return BaseTimeFrame.Minute;
                case TimeSpan.TicksPerHour:
                    return BaseTimeFrame.Hour;
                case TimeSpan.TicksPerDay:
                    return BaseTimeFrame.Day;
                case TimeSpanTicksPerWeek:
                    return BaseTimeFrame.Week;
                case TimeSpanTicksPerMonth:
                    return BaseTimeFrame.Month;
                case (long)BaseFrameTypes.ScaleFrameTick:
                    return BaseTimeFrame.Tick;
                case (long)BaseFrameTypes.ScaleFrameVolume:
                    return BaseTimeFrame.Volume;
                case (long)BaseFrameTypes.ScaleFramePrice:
                    return BaseTimeFrame.Price;
                default:
                    throw new InvalidOperationException(
                        $"{nameof(TradeFrame)} value {tradeFrame._period} not supported by {nameof(BaseTimeFrame)}");
            }
        }

        /// <summary>
        /// Periods under one millisecond, including zero and special codes below that value, cannot
        /// become a TimeSpan; FindBase relies on this cast for its candidates.
        /// </summary>
        public static implicit operator TimeSpan(TradeFrame tradeFrame)
        {
            if (tradeFrame._period < TimeSpan.TicksPerMillisecond)
                throw new ArgumentException($"{nameof(TradeFrame)} value {tradeFrame._period} cannot be converted to {nameof(TimeSpan)}", nameof(tradeFrame));
            return TimeSpan.FromTicks(tradeFrame._period);
        }

        /// <summary>
        /// Ordering compares the raw stored value, so special codes are ordered by their numeric
        /// code among the durations.
        /// </summary>
        public static bool operator >(TradeFrame t1, TradeFrame t2)
        {
            return t1._period > t2._period;
        }

        public static bool operator <(TradeFrame t1, TradeFrame t2)
        {
            return t1._period < t2._period;
        }

        public static bool operator >=(TradeFrame t1, TradeFrame t2)
        {
            return t1._period >= t2._period;
        }

        public static bool operator <=(TradeFrame t1, TradeFrame t2)
        {
            return t1._period <= t2._period;
        }

        /// <summary>
        /// Equality is on the stored value alone, so frames built from different encodings of the
        /// same length are equal; Equals and GetHashCode follow the same rule.
        /// </summary>
        public static bool operator ==(TradeFrame t1, TradeFrame t2)
        {
            return t1._period == t2._period;
        }

        public static bool operator !=(TradeFrame t1, TradeFrame t2)
        {
            return t1._period != t2._period;
        }

        public override int GetHashCode()
        {
            return _period.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is TradeFrame p)
                return _period.Equals(p._period);
            return false;
        }

        public override string ToString()
        {
            // Special codes are checked before durations, so a code is named by its kind even
            // where its number would fall in a duration range.
            switch ((BaseFrameTypes)_period)
            {
                case BaseFrameTypes.ScaleFramePrice:
                    return "Price";
                case BaseFrameTypes.ScaleFrameVolume:
                    return "Volume";
                case BaseFrameTypes.ScaleFrameTick:
                    return "Ticks";
            }

            switch (_period)
            {
                case TimeSpan.TicksPerMillisecond:
                    return "Millisecond";
                case TimeSpan.TicksPerSecond:
                    return "Second";
                case TimeSpan.TicksPerMinute:
                    return "Minute";
                case TimeSpan.TicksPerHour:
                    return "Hour";
                case TimeSpan.TicksPerDay:
                    return "Day";
                case TimeSpanTicksPerWeek:
                    return "Week";
                case TimeSpanTicksPerMonth:
                    return "Month";
                case TimeSpanTicksPerYear:
                    return "Year";
            }
            // Unnamed durations are shown in the largest unit below them with the count truncated:
            // 90 minutes gives "Hour x 1" and 10 days gives "Week x 1".
            if(_period < TimeSpan.TicksPerSecond)
                return $"Millisecond x {_period / TimeSpan.TicksPerMillisecond}";
            if(_period < TimeSpan.TicksPerMinute)
                return $"Second x {_period / TimeSpan.TicksPerSecond}";
            if(_period < TimeSpan.TicksPerHour)
                return $"Minute x {_period / TimeSpan.TicksPerMinute}";
            if(_period < TimeSpan.TicksPerDay)
                return $"Hour x {_period / TimeSpan.TicksPerHour}";
            if(_period < TimeSpanTicksPerWeek)
                return $"Day x {_period / TimeSpan.TicksPerDay}";
            if(_period < TimeSpanTicksPerMonth)
                return $"Week x {_period / TimeSpanTicksPerWeek}";
            if(_period < TimeSpanTicksPerYear)
                return $"Month x {_period / TimeSpanTicksPerMonth}";
            return $"Year x {_period / TimeSpanTicksPerYear}";
        }
    }
}
