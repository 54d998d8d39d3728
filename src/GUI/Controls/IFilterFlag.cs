namespace GUI.Controls
{
    /// <summary>
    /// Интерфейс для фильтров
    /// </summary>
    public interface IFilterFlag
    {
        /// <summary>
        /// html selects whether the caption is returned with HTML markup or as plain text.
        /// </summary>
        string GetCaption( bool html );
        void SetChecked( bool check );
        bool GetChecked();
    }
}
