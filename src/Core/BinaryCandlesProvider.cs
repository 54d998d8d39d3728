/*
 * Loads and saves one day of candles per file in a binary format, filling in the read and write
 * steps of CandlesProvider. Reads and writes take a lock object keyed by day alone, so a day's
 * file is not read while it is being rewritten. Files of other instruments or timeframes on the
 * same day share that lock too. A read loads the whole file, deserializes it into a
 * OneDayOfCandles, and appends its points to the caller's list.
 */
using System.Collections.Concurrent;
using System;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

namespace Core
{
    public class BinaryCandlesProvider : CandlesProvider
    {
        /// <summary>
        /// Entries are never removed, so the dictionary holds one lock object for each distinct day
        /// used.
        /// </summary>
        private readonly ConcurrentDictionary<DateTime, object> Lockers = new ConcurrentDictionary<DateTime, object>();

        private object GetLocker(DateTime day)
        {
            // GetOrAdd returns the stored object for a day even when threads race, so all callers
            // for a day lock on the same instance.
            return Lockers.GetOrAdd(day, d => new object());
        }

        public BinaryCandlesProvider(string path) : base(path)
        {
        }

        protected override bool TryReadOneDay(CandleType candleType, BaseTimeFrame timeFrame, int idFI, DateTime day, string path, List<DataPoint> list, out DayCandleInfo dayInfo)
        {
            dayInfo = null;
            if (!File.Exists(path))
                return false;
            try
            {
                var sw = new Stopwatch();
                sw.Start();

                byte[] content;
                // Only the disk read is locked; parsing works on the in-memory copy outside the
                // lock.
                lock (GetLocker(day))
                    content = File.ReadAllBytes(path);

                sw.Stop();

                var valid = false;
                using (var ms = new MemoryStream(content))
                {
                    using (var reader = new BinaryReaderNullable(ms))
                    {
                        var body = new OneDayOfCandles();
                        valid = body.TryDeserialize(reader);
                        if (valid)
                        {
                            list.AddRange(body.Points);
                            dayInfo = body.Info;
                        }
                        reader.Close();
                    }

                    ms.Close();
                }


                // A file that fails to deserialize is deleted, yet the method still returns true
                // with dayInfo null and the list unchanged.
                if (!valid)
                    File.Delete(path);
            }
            catch (Exception exc)
            {
                LogFileManager.AddError("TryReadOneDay", exc, "error");
                return false;
            }
            return true;
        }

        protected override void WriteOneDay(CandleType candleType, BaseTimeFrame timeFrame, int idFI, DateTime day, bool ignoreLast, long hash, List<DataPoint> points, string path)
        {
            var oneDay = new OneDayOfCandles
            {
                Info = new DayCandleInfo() {
                    Type = candleType,
                    Date = day,
                    IdFi = idFI,
                    FullDay = !ignoreLast,
                    Hash = hash, 
                    Timeframe = timeFrame }, 
                Points = points
            };

            // FileMode.Create truncates any existing file, and the day lock keeps readers from
            // seeing it half written.
            lock (GetLocker(day))
                using (var file = File.Open(path, FileMode.Create))
                {
                    using (var writer = new BinaryWriterNullable(file))
                    {
                        oneDay.Serialize(writer);
                        writer.Close();
                    }

                    file.Close();
                }
        }

    }
}
