namespace GUI
{
    public enum LongShortFilterType
    {
        /// <summary>
        /// None means no long or short filter.
        /// </summary>
        None = 0,
        All = None,
        Long = 1,
        Short = 2
    }
}
