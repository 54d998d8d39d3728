namespace GUI
{
    #region Using Directives

    using System.Drawing;

    #endregion

    /// <summary>
    /// Интерфейс для контролов, в которым отображается динамика цены - направление изменения (стрелками), 
    /// величина изменения - с подцветкой, подсветка строки 
    /// </summary>
    internal interface IControlWithPriceChangeIndicator
    {
        /// <summary>
        /// Turns the arrow icons for the direction of price change on or off.
        /// </summary>
        bool DrawChangeIcon { get; set; }

        /// <summary>
        /// BuyColor and SellColor tint rising and falling changes when UseColorsForChangeColumns is
        /// true.
        /// </summary>
        Color BuyColor { get; set; }

        Color SellColor { get; set; }

        bool UseColorsForChangeColumns { get; set; }

        bool HighlightRow { get; set; }

        /// <summary>
        /// Blend amount for the row highlight when HighlightRow is true.
        /// </summary>
        double HighlightTransparency { get; set; }
    }
}
