/*
 * Wraps another IDataGetter and withholds bar lists that look incomplete. For each instrument,
 * timeframe and data type it remembers every bar time seen so far and the number of missing bars
 * found in the last answer. When a new answer holds all remembered dates from its first point on
 * and its missing-bar count has grown, a Ban is started and empty lists are returned until the ban
 * lifts. The asynchronous request passes straight through.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MTS.WorkerHelper.UpdateDataGetters
{
    [Obsolete("Не использовать, так как время начала торгов будет изменяться")]
    public class CheckConsistencyDataGetterDecorator : IDataGetter
    {
        /// <summary>
        /// Requests for this many days or fewer are returned without any check.
        /// </summary>
        private const int MinPointsForCheckConsistency = 3;
        /// <summary>
        /// Ban length used for a key's first checked load, in place of the constructor's
        /// banTimeInSeconds.
        /// </summary>
        private const int ReasonableBanTimeSec = 3;

        private IDataGetter dataGetter;
        private Dictionary<long, SortedSet<DateTime>> allSeenDates = new Dictionary<long, SortedSet<DateTime>>();
        private Dictionary<long, int> missWidths = new Dictionary<long, int>();
        private Dictionary<long, Ban> bans = new Dictionary<long, Ban>();
        /// <summary>
        /// Grows to days plus 500 when a request needs more, and never shrinks; a request for 2400
        /// days raises it to 2900.
        /// </summary>
        private int MaxAllSeenLength = 2500;
        private int banTimeInSeconds;

        public CheckConsistencyDataGetterDecorator(IDataGetter dataGetter, int banTimeInSeconds = 10)
        {
            this.dataGetter = dataGetter;
            this.banTimeInSeconds = banTimeInSeconds;
        }

        public LinkedList<DataPoint> GetNLastPoints(int idfi, int timeFrame, DataPointsEnum type, int days)
        {
            var points = dataGetter.GetNLastPoints(idfi, timeFrame, type, days);
            if (days <= MinPointsForCheckConsistency)
                return points;

            if (points == null || points.Count == 0)
                return points;

            if (days + 500 > MaxAllSeenLength)
            {
                MaxAllSeenLength = days + 500;
            }

            // Dates are taken in list order, and each adjacent pair adds to missWidth.
            var dates = points.Select(p => p.DateTime).ToList();
            var key = BuildKey(idfi, timeFrame, type);
            UpdateAllSeenData(dates, key, timeFrame, out int missWidth);

            TruncAllPoints(key);

            bool banned = CheckNotAll(dates, key, missWidth);
            if (banned)
                return new LinkedList<DataPoint>(); //пустой

            return points;
        }

        /// <summary>
        /// Строит составной ключ из idfi, timeFrame и типа данных
        /// </summary>
        /// <param name="idFI">Idfi</param>
        /// <param name="timeFrame">Временной интервал</param>
        /// <param name="dataPointsEnum">тип запрашиваемых данных</param>
        /// <returns>составной ключ</returns>
        /// <remarks>
        /// младшие 32 - idfi;
        /// старшие 32: младшие 8 бит из них - тип данных, остальные 24 - таймфрейм
        /// </remarks>
        public static long BuildKey(int idFI, int timeFrame, DataPointsEnum dataPointsEnum)
        {
            // Example: idFI 5, timeFrame 60 and a type of value 2 give right = 60 << 8 | 2 = 15362
            // and a key of 15362 << 32 | 5.
            int right = timeFrame << 8 | (int)dataPointsEnum;
            long result = idFI;

            result |= (long)right << 32;

            return result;
        }

        private void TruncAllPoints(long key)
        {
            if (allSeenDates[key].Count > MaxAllSeenLength)
            {
                // The set is sorted ascending, so skipping its head keeps the newest
                // MaxAllSeenLength dates.
                allSeenDates[key] = new SortedSet<DateTime>(allSeenDates[key].Skip(allSeenDates[key].Count - MaxAllSeenLength).Take(MaxAllSeenLength));
            }
        }

        private int GetTimeFrameInSeconds(int timeFrame)
        {
            // Negative timeframes count seconds and positive ones minutes: -30 gives 30 and 5
            // gives 300.
            if (timeFrame < 0)
                return Math.Abs(timeFrame);

            return timeFrame * 60;
        }

        private void UpdateAllSeenData(List<DateTime> allPointDates, long key, int timeFrame, out int missWidth)
        {
            // The first date only serves as the starting previous date and is not added to the
            // seen set.
            DateTime prevDate = allPointDates[0];
            missWidth = 0;
            if (!allSeenDates.ContainsKey(key))
            {
                allSeenDates.Add(key, new SortedSet<DateTime>());
            }

            for (int i = 1; i < allPointDates.Count; i++)
            {
                missWidth += GetDiff(allPointDates[i], prevDate, timeFrame);
                allSeenDates[key].Add(allPointDates[i]);
                prevDate = allPointDates[i];
            }
        }

        /// <summary>
        /// GetDiff treats a bar at this time of day as having no gap before it.
        /// </summary>
        private TimeSpan GetFirstBarDateTime(int timeFrame)
        {
            if (timeFrame <= 120)
                return new TimeSpan(10, 0, 0);

            if (timeFrame >= 720)
                return new TimeSpan(0, 0, 0);

            switch (timeFrame)
            {
                case 180: return new TimeSpan(9, 0, 0);
                case 240:
                case 480: return new TimeSpan(8, 0, 0);
                case 360: return new TimeSpan(6, 0, 0);
                default: return new TimeSpan(10, 0, 0);
            }
        }

        public int GetDiff(DateTime barDate, DateTime barDatePrev, int timeFrame)
        {
            double diff = (barDate - barDatePrev).TotalSeconds;
            var secondsInTimeFrame = GetTimeFrameInSeconds(timeFrame);
            if (diff == secondsInTimeFrame)
                return 0;

            if (barDate.TimeOfDay == GetFirstBarDateTime(timeFrame))
                return 0;

            // Same-day gaps count whole missing bars: with a 5-minute timeframe a 1200-second step
            // gives (1200 - 300) / 300 = 3; any other cross-day step counts as 1.
            if (barDate.Day == barDatePrev.Day)
                return (int)(diff - secondsInTimeFrame) / secondsInTimeFrame;

            return 1;
        }

        /// <summary>
        /// Проверяет были ли уже в прошлом запросы содержавшейся даты на этом интервале времени?
        /// </summary>
        /// <param name="allPointDates">Список дат этого запроса</param>
        /// <param name="key">id.di.type</param>
        /// <param name="missWidth">ширина пропуска баров в этом запросе</param>
        /// <returns>true - если бары отсутствуют</returns>
        private bool CheckNotAll(List<DateTime> allPointDates, long key, int missWidth)
        {
            DateTime firstPoint = allPointDates.First();
            // If the history holds a date at or after this answer's first point that the answer
            // lacks, the answer is passed through without a ban.
            if (allSeenDates[key].Where(d => d >= firstPoint).Except(allPointDates).Any())
                return false;

            bool firstLoadIn = false;
            if (!missWidths.ContainsKey(key))
            {
                missWidths.Add(key, 0);
                firstLoadIn = true;
            }

            if (!bans.ContainsKey(key))
            {
                bans.Add(key, Ban.Empty);
            }

            // Only a growing count starts a new ban; the stored count is updated either way, and
            // because it starts at 0, any gap on a key's first load bans for ReasonableBanTimeSec
            // seconds.
            if (missWidth > missWidths[key])
            {
                bans[key] = new Ban(missWidth, firstLoadIn ? ReasonableBanTimeSec : banTimeInSeconds);
            }

            missWidths[key] = missWidth;

            return bans[key].IsBanValid(missWidth);
        }

        public bool GetNLastPointsAsync(int idfi, int timeFrame, DataPointsEnum type, int days)
        {
            return dataGetter.GetNLastPointsAsync(idfi, timeFrame, type, days);
        }
    }
}
