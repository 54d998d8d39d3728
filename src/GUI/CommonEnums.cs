using System.ComponentModel;

namespace GUI
{
    /// <summary>
    /// Режим торговых кнопок
    /// </summary>
    public enum TradeButtonsMode
    {
        /// <summary>
        /// Values are fixed explicitly, so reordering members keeps the meaning of any stored
        /// number.
        /// </summary>
        BuyBidSellAsk = 0,
        BuyAskSellBid = 1,
        BuyBidPsSellAskPs = 2
    }

    /// <summary>
    /// Операция фильтра по объему
    /// </summary>
    public enum VolumeFilterOperation
    {
        [Description("Больше")]
        Greater = 0,
        [Description("Меньше")]
        Less = 1,
        [Description("Равен")]
        Equals = 2
    }
}
