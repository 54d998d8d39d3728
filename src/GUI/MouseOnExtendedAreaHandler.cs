namespace GUI
{
    #region Using Directives

    using System.Drawing;
    using System.Windows.Forms;
    #endregion

    /// <summary>
    /// Set processed to true when the handler used the mouse event, so default handling can be
    /// skipped.
    /// </summary>
    public delegate void MouseOnExtendedAreaHandler(MouseEventArgs args, Rectangle bounds, out bool processed); // обработчик работы мыши в зоне отображения итогов по каждой группе очереди
}
