namespace GUI
{
    /// <summary>
    /// Each member carries the toolbar group it belongs to, and most use ToolBarAction.None. Values
    /// are explicit, so keep them stable wherever the numbers are stored or compared. asmLeft and
    /// asmSystem continue the sequence in hex: 0x10 is 16 and 0x11 is 17. Any new member needs the
    /// attribute as well.
    /// </summary>
    public enum AdSubMenus
    {
        [ToolBarGroupAttribute(Core.ToolBarAction.ChartMenuTimeframes)]
        asmTimeFrames = 0,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmTimeFramesMPV = 1,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmSeconds = 2,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmMinutes = 3,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmHours = 4,
        [ToolBarGroupAttribute(Core.ToolBarAction.Indicators)]
        asmIndicators = 5,
        [ToolBarGroupAttribute(Core.ToolBarAction.Drawing)]
        asmDrawing = 6,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmArrows = 7,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmDisplayAs = 8,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmAsLines = 9,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmNavigation = 10,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmDays = 11,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmPrices = 12,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmUnused = 13,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmRight = 14,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmScripts = 15,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmLeft = 0x10,
        [ToolBarGroupAttribute(Core.ToolBarAction.None)]
        asmSystem = 0x11
    }
}
