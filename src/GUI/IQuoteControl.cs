namespace GUI
{
    #region Using Directives

    using System.Data;
    using System.Media;

    using SELRABEX.Common.Helpers;

    using DevExpress.XtraGrid;

    #endregion

    /// <summary>
    /// Интерфейс контрола, в котором может отображаться рынок.
    /// </summary>
    public interface IQuoteControl
    {
        bool VisibleEx { get; }

        bool Active { get; }

        /// <summary>
        /// Indicators keyed by integer id, in a concurrent dictionary so they can be reached from
        /// more than one thread.
        /// </summary>
        ConcurrentDictionaryEx<int, Indicator> Indicators { get; }

        /// <summary>
        /// These Name properties return column names in Table, so a renamed column must be renamed
        /// here too.
        /// </summary>
        string IdFiName { get; }

        string IdObjectCurrencyName { get; }

        string IdAllowOrderStatusName { get; }

        string AllowOrderStatusName { get; }

        string TradePeriodStatusName { get; }

        /// <summary>
        /// возвращает имя колонки со статусом для позиции (код 4-х значный с доп. инфой)
        /// </summary>
        string IdTradePeriodStatusExName { get; }

        string IdObjectTypeName { get; }

        string NameObjectTypeName { get; }

        string Currency { get; }

        string SymbolObjectName { get; }

        /// <summary>
        /// Grid, View and Table show the same data; the view binds to the table.
        /// </summary>
        ADGridControl Grid { get; }

        ADGridView View { get; }

        DataTable Table { get; }

        void UpdateQuote();

        string MarketName { get; }

        string AvailableMarketsName { get; }

        /// <summary>
        /// Puts another instrument in place of the current one for the given market board; the
        /// returned int is defined by the implementation.
        /// </summary>
        int ReplaceInstrument(int idFi, MarketBoardType marketBoard);

        /// <summary>
        /// время, за которое выделяется измененная ячейка.
        /// </summary>
        int FlashTime { get; }

        /// <summary>
        /// A second flash duration, separate from FlashTime.
        /// </summary>
        int FlashTime1 { get; }

        /// <summary>
        /// Sound played by the control; may be set at run time.
        /// </summary>
        SystemSound Sound { get; set; }
    }

    /// <summary>
    /// Интерфейс для контролов с привязанным графиком.
    /// </summary>
    internal interface IQuoteControlWithChart : IQuoteControl
    {
        /// <summary>
        /// Timeframe of the linked chart.
        /// </summary>
        int ChartTimeframe { get; }
    }
}
