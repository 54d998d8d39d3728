namespace GUI
{
    /// <summary>
    /// Уровень опасности позиции неттинговая.
    /// </summary>
    public enum PositionsDangerLevel
    {
        None,

        /// <summary>
        /// Kinds of short position, by day, that raise a warning.
        /// </summary>
        TomorrowShort,

        PlanShort,

        TodayShort,
    }
}
