namespace GUI
{
    /// <summary>
    /// Состояние индекса для отображения.
    /// </summary>
    public enum SelectedImageEnum
    {
        /// <summary>
        /// Обычное.
        /// </summary>
        Standard,
        /// <summary>
        /// Активное.
        /// </summary>
        Focused,
        /// <summary>
        /// Нажатое.
        /// </summary>
        Pressed
    }

}
