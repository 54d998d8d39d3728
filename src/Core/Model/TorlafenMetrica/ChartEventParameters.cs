using System;
using SELRABEX.Common.Helpers;

namespace Core.Model.TorlafenMetrica
{
    /// <summary>
    /// Chart analytics parameters. All values are plain strings, so callers pass ticker, board and
    /// timeframe already formatted, with no type checks.
    /// </summary>
    public class ChartEventParameters
    {
        /// <summary>
        /// Тикер фининструмента
        /// </summary>
        public String Instrument { get; set; }

        /// <summary>
        /// рынок на котором был открыт финсинструмент с таймфреймом 1 день.
        /// </summary>
        public String MarketBoard { get; set; }

        /// <summary>
        /// Таймфрейм
        /// </summary>
        public String Timeframe { get; set; }

        /// <summary>
        /// Категория финдинструмента
        /// </summary>
        public String InstrumentCategory { get; set; }

        /// <summary>
        /// Подкатегория финансового иснтрумента
        /// </summary>
        public String InstrumentSubcategory { get; set; }
    }
}
