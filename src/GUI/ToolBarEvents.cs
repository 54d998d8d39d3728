namespace GUI
{
    /// <summary>
    /// Делегат для вызова события выделения пункта в меню.
    /// </summary>
    public delegate void SelectedItemChanged(ToolBarActionAndData action, object newValue);

    /// <summary>
    /// Делегат для вызова события запроса на отображения картинки кнопки.
    /// </summary>
    public delegate System.Drawing.Image GetButtonImageDelegate(ADControl control, ToolBarActionAndData action);
}
