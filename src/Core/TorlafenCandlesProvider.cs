/*
 * Reads and writes one day of candles per file in ChartHistoryManager's ChartArchiveEntity format.
 * Reading loads the whole entity from the path and copies out the candles that are DataPoint
 * instances. The day argument serves only as the result key and, when a trusted interval is given,
 * as its fallback end point. Writing packs the points, instrument id, timeframe, hash and
 * completeness flag into an entity and saves it to the path.
 */
namespace Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;
    using System.Diagnostics;

    public class TorlafenCandlesProvider : CandlesProvider
    {
        /// <summary>
        /// Returns true whenever the file loads and sets dayInfo to null; read failures propagate
        /// as exceptions.
        /// </summary>
        public override bool TryReadOneDay<T>(string path, DateTime day, List<DataPoint> list, out DayCandleInfo dayInfo)
        {
            dayInfo = null;
            var entity = ChartHistoryManager.ReadChartArchiveEntityFromFile(path);
            list.AddRange(entity.Candles.OfType<DataPoint>());
            return true;
        }

        /// <summary>
        /// Чтение свечей. Каждый день здесь обрабатывается отдельно.
        /// </summary>
        /// <typeparam name="T">Тип свечи.</typeparam>
        /// <param name="path">Путь файла с данными.</param>
        /// <param name="result"></param>
        /// <param name="day"></param>
        /// <param name="trustedInterval">Информация о том на какую дату мы загрузили все свечи обратной величине те мы должны их брать только отсюда с истории.</param>
        public override void ReadOneDay<T>(string path, SortedList<DateTime, ICollection<DataPoint>> result, DateTime day, ref TrustedInterval trustedInterval)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var readChartArchiveEntityFromFile = ChartHistoryManager.ReadChartArchiveEntityFromFile(path); 
            var list = new List<DataPoint>();
            // The list is stored under day before it is filled, so an earlier entry for the same
            // day is replaced.
            result[day] = list;
            list.AddRange(readChartArchiveEntityFromFile.Candles.OfType<DataPoint>());
            // A given trusted interval moves to the last candle's time, or to day itself when the
            // file has no candles, and takes the file's hash.
            if (!trustedInterval.IsNull())
            {
                trustedInterval.LastIntervalPoint = readChartArchiveEntityFromFile.Candles.Count > 0 ? ((DataPoint)readChartArchiveEntityFromFile.Candles.Last()).DateTime : day;
                trustedInterval.Hash = readChartArchiveEntityFromFile.Hash;
            }
        }

        public override void WriteOneDay(
            CandleType candleType, 
            int idFi, 
            int timeFrame, 
            DateTime day, 
            bool ignoreLast, 
            long hash, 
            List<DataPoint> points, 
            string path
            ) {

            Stopwatch sw = new Stopwatch();
            sw.Start();
            
            // FullDay is the inverse of ignoreLast, so a day written with its last candle ignored
            // is marked incomplete. The timeframe is stored after ToBaseTimeFrame converts it.
            var entity = new ChartArchiveEntity {
                CandleType = candleType,
                Candles = points.Cast<IADSerializable>().ToList(),
                Hash = hash,
                IdFi = idFi,
                TimeFrame = timeFrame.ToBaseTimeFrame(),
                Date = day,
                FullDay = !ignoreLast
            };

            ChartHistoryManager.SaveChartArchiveEntityToFile(entity, path);
        }
    }
}
