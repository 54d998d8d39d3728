/*
 * Two enums of order-ticket analytics labels: OrderSendFrom says where an order was started, and
 * OrderOptionEvent says which ticket option the user picked. Each Description holds a
 * dot-separated label. Several members are aliases given an earlier member's value, so they share
 * its number and label and cannot be told apart once held as a value. Some labels keep a trailing
 * space ("Order. Create. Robot ", "Market. Change "), so exact string comparisons must include
 * that space.
 */
using System.ComponentModel;

namespace Core.Enums.MetricaEnums
{
    /// <summary>
    /// Members without an explicit value are numbered from 0 in declaration order: Unknown is 0,
    /// OrderControl 1, and so on up to InvestIdea 22 and Auto 23. The aliases TradingSignal,
    /// ContextMenu and Chart reuse the codes 17, 2 and 4.
    /// </summary>
    public enum OrderSendFrom
    {
        /// <summary>
        /// Unknown is 0, so a default-initialised OrderSendFrom equals Unknown.
        /// </summary>
        [Description("Unknown")]
        Unknown,
        [Description("Order. Create. TradeOrder. TradeWindow")]
        OrderControl,
        /// <summary>
        /// Code 2; the ContextMenu alias has the same value.
        /// </summary>
        [Description("Order. Create. List. Context")]
        QuotesControl,
        [Description("Order. Create. Graph. Click")]
        OrderControlCalledFromChartByClick,
        /// <summary>
        /// Code 4; the Chart alias has the same value.
        /// </summary>
        [Description("Order. Create. Graph. Positions. Close")]
        OrderCreateGraphPositionsClose,
        [Description("Order. Create. Graph. Context")]
        OrderControlCalledFromChartByMenu,
        [Description("Order. Create. Graph. Window")]
        ChartControlSubOrder,
        [Description("Order. Create. Book. Click")]
        QueueControlClick,
        [Description("Order. Create. Book. Window")]
        QueueControlSubOrder,
        [Description("Order. Create. Book. DragDrop")]
        QueueControlDragAndDrop,
        [Description("Order. Create. Book. Context")]
        OrderControlCalledFromQueueByMenu,
        [Description("Order. Create. Orders. ChangePrice")]
        OrdersControlChangePrice,
        [Description("Order. Create. Orders. Context")]
        OrderControlCalledFromOrders,
        [Description("Order. Create. Positions. Close")]
        PositionsControlByClose,
        [Description("Order. Create. Positions. Context")]
        OrderControlCalledFromPositions,
        [Description("Order. Create. Positions. Revert")]
        PositionsControlByRevert,
        [Description("Order. Create. Positions. Double")]
        PositionsControlByDouble,
        /// <summary>
        /// Code 17, which TradingSignal shares; the label ends with a space.
        /// </summary>
        [Description("Order. Create. Robot ")]
        Robot,
        [Description("Order. Create. Scalp. Click")]
        QueueScalpControlClick,
        [Description("Order. Create. Scalp. Window")]
        QueueScalpControlSubOrder,
        [Description("Order. Create. Scalp. DragDrop")]
        QueueScalpControlDragAndDrop,
        [Description("Order. Create. Scalp. Context")]
        OrderControlCalledFromQueueScalpByMenu,
        /// <summary>
        /// InvestIdea is code 22. Inserting a member above it renumbers it and every later member
        /// without an explicit value, Auto included, and shifts the values the aliases point to.
        /// </summary>
        [Description("Order. Create. Idea")]
        InvestIdea,
        /// <summary>
        /// Orders the chart moves after its own confirmation popup (GUI.OrderMoveConfirm); before
        /// the aliases, so its code is a new one.
        /// </summary>
        [Description("Order. Edit. Graph. Move")]
        Auto,
        /// <summary>
        /// Orders a robot's signal sends (MTS).
        /// </summary>
        [Description("Order. Create. Robot ")]
        TradingSignal = Robot,
        /// <summary>
        /// QuotesControl's context action (the label QuotesControl reports under).
        /// </summary>
        [Description("Order. Create. List. Context")]
        ContextMenu = QuotesControl,
        /// <summary>
        /// A position closed from the chart (BaseForm).
        /// </summary>
        [Description("Order. Create. Graph. Positions. Close")]
        Chart = OrderCreateGraphPositionsClose
    }

    /// <summary>
    /// Standart is 0, and the base members run to QuantityCash at 18. Every member from
    /// GotValueLast on is an alias of one of them, so it carries the same number and label.
    /// </summary>
    public enum OrderOptionEvent
    {
        [Description("Standart")]
        Standart,
        [Description("Plus")]
        Plus,
        [Description("Text")]
        Text,
        [Description("Account. Change")]
        AccountChange,
        [Description("Symbol. Change")]
        SymbolChange,
        /// <summary>
        /// The label ends with a trailing space.
        /// </summary>
        [Description("Market. Change ")]
        MarketChange,
        [Description("Price. Input")]
        PriceInput,
        [Description("Price. Last")]
        PriceLast,
        [Description("Price. Mid")]
        PriceMid,
        [Description("Price. Ask. Actual")]
        PriceAskActual,
        [Description("Price. Ask. Pips")]
        PriceAskPips,
        [Description("Price. Ask. Percentage")]
        PriceAskPercentage,
        [Description("Price. Bid. Actual")]
        PriceBidActual,
        [Description("Price. Bid. Pips")]
        PriceBidPips,
        [Description("Price. Bid. Percentage")]
        PriceBidPercentage,
        [Description("Quantity. Input")]
        QuantityInput,
        [Description("Quantity. Lim")]
        QuantityLim,
        [Description("Quantity. Pos")]
        QuantityPos,
        [Description("Quantity. Cash")]
        QuantityCash,
        // Names the order ticket's price and quantity menus use for the same events.
        [Description("Price. Last")]
        GotValueLast = PriceLast,
        /// <summary>
        /// GotValueMidOfMarket is PriceMid, value 8, and has the label "Price. Mid".
        /// </summary>
        [Description("Price. Mid")]
        GotValueMidOfMarket = PriceMid,
        [Description("Price. Ask. Actual")]
        GotValueOfferBySteps = PriceAskActual,
        [Description("Price. Bid. Actual")]
        GotValueOwnBid = PriceBidActual,
        [Description("Price. Ask. Pips")]
        GotValueOwnOfferBySteps = PriceAskPips,
        [Description("Price. Bid. Pips")]
        GotValueOwnBidBySteps = PriceBidPips,
        [Description("Price. Ask. Percentage")]
        GotValueOwnAskForPercents = PriceAskPercentage,
        [Description("Price. Bid. Percentage")]
        GotValueOwnBidForPercents = PriceBidPercentage,
        /// <summary>
        /// OrderHundredPercent takes QuantityLim's value, 16, and its label.
        /// </summary>
        [Description("Quantity. Lim")]
        OrderHundredPercent = QuantityLim,
        [Description("Quantity. Pos")]
        OrderQuantityByPosition = QuantityPos,
        /// <summary>
        /// OrderQuantityByCash is QuantityCash, value 18, the highest number in this enum.
        /// </summary>
        [Description("Quantity. Cash")]
        OrderQuantityByCash = QuantityCash,
    }
}
