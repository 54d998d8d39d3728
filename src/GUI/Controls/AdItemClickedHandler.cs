using System.Windows.Forms;

namespace GUI.Controls
{
    /// <summary>
    /// Обработчик нажатия на пункт контекстного меню
    /// </summary>
    public delegate void AdItemClickedHandler(AdContextMenuStrip strip, ToolStripItem item);
}
