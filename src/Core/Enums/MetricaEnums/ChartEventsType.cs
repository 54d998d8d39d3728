using System.ComponentModel;

namespace Core.Enums.MetricaEnums
{
    /// <summary>
    /// The Description strings are the event labels sent to usage tracking, so changing one splits
    /// the statistics.
    /// </summary>
    public enum ChartEventsType
    {
        [Description("Chart. View")]
        View,
        [Description("Chart. Add. Drawing")]
        AddDrawing,
        [Description("Chart. Add. Indicator")]
        AddIndicator,
        [Description("Chart. View. Indicator")]
        ViewIndicator,
        [Description("Chart. Modify")]
        Modify,
        // Name the chart window (GUI.Charting) uses for a drawing added (the same value may be read under either name).
        [Description("Chart. Add. Drawing")]
        Drawings = AddDrawing,
    }

    /// <summary>
    /// Sub-kinds of the Modify chart event.
    /// </summary>
    public enum ChartModifyType
    {
        Cursor,
        VolumeProfile,
        AddSymbol,
        Timeframe,
    }
}
