namespace GUI.MAT.ADControlsNamespace
{
    /// <summary>
    /// Part of a window that trading acts on (ADControl.TradingArea).
    /// </summary>
    public enum TradingArea
    {
        MainTable
    }
}
