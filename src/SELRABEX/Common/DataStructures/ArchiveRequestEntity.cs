/*
 * Carries the parameters of a candle archive request: request id, instrument, timeframe, interval
 * list, latest date, day count and candle type, under the EtArchiveRequest entity type. The
 * constructor presets standard candles, an empty interval list and the creation time, so a fresh
 * request never holds a null IntervalInfo.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class ArchiveRequestEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtArchiveRequest; }
        }
        #region Добавляемые поля

        /// <summary>
        /// Тип свечи: стандартная (OHLCV) или MPV
        /// </summary>
        public CandleType CandleType { get; set; }

        #region 4.0.2055

        public int IdRequest { get; set; }
        public int IdFi { get; set; }
        public BaseTimeFrame TimeFrame { get; set; }
        public List<IntervalInfoEntity> IntervalInfo { get; set; }
        public DateTime MaximumDate { get; set; }
        public int DaysCount { get; set; }

        /// <summary>
        /// Время создания запроса архива
        /// </summary>
        public DateTime Created { get; set; }
        #endregion 4.0.2055

        #endregion

        public ArchiveRequestEntity()
        {
            CandleType = CandleType.Standard;
            IntervalInfo = new List<IntervalInfoEntity>();
            // DateTime.Now is local time, not UTC.
            Created = DateTime.Now;
        }
    }
}
