/*
 * Numbers the chart's submenus, and each member carries a ToolBarGroupAttribute that ties it to a
 * toolbar action.
 */
namespace GUI
{
    public enum AdSubMenus
    {
        /// <summary>
        /// Only time frames, indicators and drawing map to a real toolbar action; every other
        /// member uses None.
        /// </summary>
        [ToolBarGroupAttribute(ToolBarAction.ChartMenuTimeframes)]
        asmTimeFrames = 0,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmTimeFramesMPV = 1,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmSeconds = 2,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmMinutes = 3,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmHours = 4,
        [ToolBarGroupAttribute(ToolBarAction.Indicators)]
        asmIndicators = 5,
        [ToolBarGroupAttribute(ToolBarAction.Drawing)]
        asmDrawing = 6,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmArrows = 7,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmDisplayAs = 8,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmAsLines = 9,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmNavigation = 10,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmDays = 11,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmPrices = 12,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmUnused = 13,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmRight = 14,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmScripts = 15,
        /// <summary>
        /// Hex 0x10 and 0x11 are 16 and 17, continuing straight on from 15; explicit values keep
        /// each number fixed if members are reordered.
        /// </summary>
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmLeft = 0x10,
        [ToolBarGroupAttribute(ToolBarAction.None)]
        asmSystem = 0x11
    }
}
