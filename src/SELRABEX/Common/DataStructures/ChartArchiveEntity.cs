/*
 * Holds one instrument's candle archive for a timeframe and date, with the last counted trade
 * number, trade count and trade hash. Candles is the list that the date fallback, logging,
 * ToString, the size estimate and Clone all read. CandlesOhlcv and CandlesMpv are separate
 * per-type slots, and the private SetCandles and GetCandles choose between them by CandleType. The
 * constructor starts Candles as a List, which AppendCandles needs when it casts to List to add a
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ChartArchiveEntity : EntityBase
    {
        /// <summary>
        /// Explicit date; while it stays at DateTime.MinValue, the Date getter derives the date
        /// from the first candle instead.
        /// </summary>
        private DateTime _date;

        public override EntityType TypeID
        {
            get { return EntityType.EtChartArchive; }
        }

        #region Свойства в соответствии с JSON

        /// <summary>
        /// Ид. запроса архива
        /// </summary>
        public int IdRequest { get; set; }

        /// <summary>
        /// Тип свечи
        /// <remarks>
        /// 0 - Стандартная,
        /// 1 - Рыночный профиль 
        /// </remarks>
        /// </summary>
        public CandleType CandleType { get; set; }

        public int IdFi { get; set; }
        public BaseTimeFrame TimeFrame { get; set; }

        public DateTime Date
        {
            get { return GetDate(); }
            set { _date = value; }
        }

        private DateTime GetDate()
        {
            //Если указана дата , то возвращаем её
            if (_date > DateTime.MinValue)
            {
                return _date;
            }

            if (Candles != null && Candles.Count > 0)
            {
                // Takes the first candle's date with the time stripped, so a first candle at 10:30
                // yields midnight of that day; the cast requires the candle to be a DataPoint.
                return ((DataPoint)Candles.First()).DateTime.Date;
            }

            // No explicit date and no candles, so this returns DateTime.MinValue.
            return _date;
        }

        public bool FullDay { get; set; }

        /// <summary>
        /// Массив свеч типа
        /// <remarks>
        /// { "dt":"daily",“ e":"time","o":"open","h":"high","l":"low","c":"close","v":"volume"}.
        /// </remarks>
        /// (массив свеч формируется в соответствии с заявленным протоколом передачи запроса). 
        /// </summary>
        /// <version>
        /// 4.0.2043.0
        /// <remarks>Теперь свечи хранятся отдельно в зависимоти от типа CandleType (рфилось ради XML)</remarks>
        /// </version>
        public IList<IADSerializable> CandlesOhlcv { get; set; }

        public IList<IADSerializable> CandlesMpv { get; set; }

        /// <summary>
        /// Массив свеч в виде списка сущностей
        /// </summary>
        /// <version>4.0.2043.0</version>
        public IList<IADSerializable> Candles { get; set; }



        /// <summary>
        /// Добавляет свечи в архив
        /// </summary>
        /// <param name="candlesToAdd">добавляемые свечи</param>
        /// <version>4.0.2054.7</version>
        public void AppendCandles(IList<IADSerializable> candlesToAdd)
        {
            (Candles as List<IADSerializable>).AddRange(candlesToAdd);
        }

        /// <summary>
        /// Stores the list in the slot that matches CandleType; a type other than Standard or MPV
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private void SetCandles(IList<IADSerializable> value)
        {
            if (CandleType == CandleType.Standard)
            {
                if (value == null)
                {
                    CandlesOhlcv = null;
                }
                else
                {
                    CandlesOhlcv = value;
                }
            }
            else if (CandleType == CandleType.MPV)
            {
                if (value == null)
                {
                    CandlesMpv = null;
                }
                else
                {
                    CandlesMpv = value;
                }

            }
            else
            {
                throw new ArgumentOutOfRangeException("Wrong type of the candles!");
            }
        }

        /// <summary>
        /// Returns the slot for CandleType and creates an empty list on first access, so Standard
        /// and MPV callers never receive null.
        /// </summary>
        private IList<IADSerializable> GetCandles()
        {
            if (CandleType == CandleType.Standard)
            {
                if (CandlesOhlcv == null)
                {
                    CandlesOhlcv = new List<IADSerializable>();
                }

                return CandlesOhlcv;
            }
            else if (CandleType == CandleType.MPV)
            {
                if (CandlesMpv == null)
                {
                    CandlesMpv = new List<IADSerializable>();
                }

                return CandlesMpv;
            }
            else
            {
                throw new ArgumentOutOfRangeException("Wrong type of the candles!");
            }
        }

        /// <summary>
        /// Номер последней в расчёте сделки
        /// </summary>
        public long LastTradeNo { get; set; }

        public int LastTradesCount { get; set; }

        /// <summary>
        /// Хэш-код сделок
        /// </summary>
        public long Hash { get; set; }
        #endregion Свойства в соответствии с JSON

        /// <summary>
        /// Candles must start as a List for the cast in AppendCandles to succeed; FullDay defaults
        /// to true.
        /// </summary>
        public ChartArchiveEntity()
        {
            Candles = new List<IADSerializable>();
            FullDay = true;
        }

        /// <summary>
        /// Builds the entity summary followed by one line per candle and passes it to
        /// LogFileManager.AddError with the given file name.
        /// </summary>
        public void LogAllCandles(string fileName)
        {
            var sb = new StringBuilder();

            sb.AppendLine(string.Format("Entity: {0}", this));
            for (int i = 0; i < Candles.Count; i++)
            {
                sb.AppendLine(Candles[i].ToString());
            }

            LogFileManager.AddError(sb.ToString(), null, fileName);
        }

        public override string ToString()
        {
            var firstCandle = Candles.FirstOrDefault();
            var lastCandle = Candles.LastOrDefault();

            var firstStr = firstCandle != null ? string.Format("{0}", firstCandle) : "";
            var lastStr = lastCandle != null ? string.Format("{0}", lastCandle) : "";
            // Date here may be the first candle's day; the first and last candles are shown in
            // brackets and are empty strings when there are none.
            return string.Format("{0} {1} {2} {3:dd.MM.yyyy} FullDay = {4} Count = {5} {6}, RequestID = {7}, Operation = {8}; [{9} - {10}]", IdFi, CandleType, TimeFrame, Date, FullDay, Candles == null ? "NULL" : Candles.Count.ToString(), LastTradeNo, IdRequest, Operation, firstStr, lastStr);
        }

        /// <summary>
        /// Получение занимаемого объёма памяти
        /// </summary>
        /// <returns>размер сущности</returns>
        /// <version>0.0.7</version>
        public int GetMemorySize()
        {
            // Estimated size in bytes: IdRequest 4, CandleType 1, IdFi 4, TimeFrame 1, Date 8,
            // FullDay 4 (Marshal.SizeOf reports a bool as 4), LastTradeNo 8, LastTradesCount 4 and
            // Hash 8, which is 42, plus the candles. With an empty Standard list that is 42 + 3 =
            // 45.
            return
                    Marshal.SizeOf(IdRequest) + // int
                    1 + // CandleType: byte

                    Marshal.SizeOf(IdFi) + // int
                    1 + // TimeFrame: byte

                    8 + // Date

                    Marshal.SizeOf(FullDay) + //bool
                    Marshal.SizeOf(LastTradeNo) + // long
                    Marshal.SizeOf(LastTradesCount) + // int
                    Marshal.SizeOf(Hash) + // long

                    GetMemorySizeOfCandle();
        }

        private int GetMemorySizeOfCandle()
        {
            if (CandleType == CandleType.Standard)
            {
                // A 3-byte header plus, for each candle, its own GetMemorySize and 4 more; two
                // candles of 20 bytes give 3 + 24 + 24 = 51. Every candle must implement
                // ICandlePoint or the cast throws.
                return 3 + Candles.Cast<ICandlePoint>().Sum(candle => candle.GetMemorySize() + 4); //CandleType = 1, Count = 2, candle = 4 byte;
            }
            else if (CandleType == CandleType.MPV)
            {
                return 3 + Candles.Cast<ICandlePoint>().Sum(candle => candle.GetMemorySize() + 4); //CandleType = 1, Count = 2, candle = 4 кол-во сделок
            }

            // For a candle type other than Standard or MPV, the candles add nothing to the
            // estimate.
            return 0;
        }

        /// <summary>
        /// Candles becomes a new list holding the same candle objects; Date is copied through its
        /// getter, so a date derived from the first candle becomes an explicit date in the copy,
        /// and CandlesOhlcv and CandlesMpv stay null.
        /// </summary>
        public ChartArchiveEntity Clone()
        {
            return new ChartArchiveEntity()
            {
                IdRequest = this.IdRequest,
                CandleType = CandleType,
                IdFi = this.IdFi,
                TimeFrame = this.TimeFrame,
                Date = this.Date,
                FullDay = this.FullDay,
                Candles = Candles.ToList(),
                LastTradeNo = this.LastTradeNo,
                LastTradesCount = this.LastTradesCount,
                Hash = this.Hash,
            };
        }
    }
}
