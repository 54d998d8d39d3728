namespace GUI
{
    /// <summary>
    /// Режим расположения ярлычков.
    /// </summary>
    public enum TabMode
    {
        Bottom,
        Top,
        Vertical,
        /// <summary>
        /// None hides the tab headers.
        /// </summary>
        None
    }
}
