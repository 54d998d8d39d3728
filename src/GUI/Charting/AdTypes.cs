/*
 * Holds the chart module's shared enumerations and delegate signatures, with no state and no
 * running code. The enums name fixed choices, and the delegates fix the shape of callbacks for
 * trading actions, series changes and data requests.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using Core;
using ChartEngines;
using ChartEngines.Interfaces;
using GUI.Charting.Controls;


namespace GUI.Charting
{
	#region Enums

	public enum IndicatorClass
    {
		Standard,
        Custom
    }


    public enum IndicatorStyle
    {
        isLine,
        isPoints,
        isHistogram,
        isArea
    }


    /// <summary>
    /// Members take implicit values 0 to 8 in declaration order, as three rows of three; for
    /// example daMiddleRight is 5, which is row 5 / 3 = 1 and column 5 % 3 = 2.
    /// </summary>
    public enum DrawingAreas
    {
        daTopLeft,
        daTopMiddle,
        daTopRight,
        daMiddleLeft,
        daMiddleMiddle,
        daMiddleRight,
        daBottomLeft,
        daBottomMiddle,
        daBottomRight
    }

    public enum TradingObjectsType
    {
        totOrder,
        totPosition
    }

    public enum ChartTradingObjectDragMode
    {
        Left,
        Right,
        LeftRight
    }


    public enum CompositeMethod
    {
        [EnumDescription("Как есть", CompositeMethod.Simple)]
        Simple,
        [EnumDescription("Относительно начала", CompositeMethod.StartPoint)]
        StartPoint,
        [EnumDescription("Относительно min/max", CompositeMethod.MinMax)]
        MinMax
    }


    /// <summary>
    /// Each member is a single bit, so alignments combine with bitwise OR, e.g. Right | Top = 0x12.
    /// A new member needs an unused bit such as 0x20, and there is no zero member for an empty
    /// alignment.
    /// </summary>
    [Flags]
    public enum HVAlignment
    {
        Left = 0x01,
        Right = 0x02,
        Center = 0x04,
        Bottom = 0x08,
        Top = 0x10,
        Middle = 0x40
    }
    #endregion


    #region Delegates
	public delegate void AdItemClickEventHandler(System.Windows.Forms.Control where, DevExpress.XtraBars.ItemClickEventArgs e);
    public delegate void FactorChangedHandler(AdSeriesBase series);
    public delegate bool FillGuiObjects(ChartFormPreferences inspector, object active);

    /// <summary>
    /// These return bool and also report through an out flag, so every implementation must assign
    /// the flag on every return path.
    /// </summary>
    public delegate bool TradingClosePositionHandler(ClientTradePosition pos, int idfi, int lotSize, out bool deleted);
    public delegate bool TradingOrderMovedHandler(ChartTradingDragObject drag, int idFI, ChartTradingOrder ord,
                                                  double newPrice, out bool moved);
    public delegate bool TradingOrderDroppedHandler(OrderEntity ord, out bool deleted);
    public delegate bool TradingOrderDoChangeHandler(OrderEntity ord, out bool changed);

    /// <summary>
    /// These return void, so any result can reach the caller only through the list and dictionary
    /// passed in.
    /// </summary>
    public delegate void GetOrdersHandler(List<int> securities, Dictionary<int, List<OrderEntity>> orders);
    public delegate void GetPositionsHandler(List<int> securities, Dictionary<int, ClientSubAccPositionEntity> positions);
    public delegate void GetDealsHandler(List<int> securities, Dictionary<int, OperationEntityClient> deals);

	#endregion Delegates
}
