namespace GUI.MAT.ADControlsNamespace
{
    /// <summary>
    /// Where a window's trading area sits; the robot windows keep theirs in the main table
    /// (ADControl.TradingArea, set by MTSReport's and StrategyProperties' designers).
    /// </summary>
    public enum TradingArea
    {
        MainTable = 0
    }
}
