using System.Drawing;
using System.Windows.Forms;

namespace GUI.Charting
{
    public partial class ChartingControl
    {
        /// <summary>
        /// The area the top panels take on the chart (the engine keeps its captions out of it).
        /// </summary>
        private Rectangle GetTopPanelBounds()
        {
            Rectangle bounds = Rectangle.Empty;
            if (TopPanels != null)
                foreach (var panel in TopPanels)
                    bounds = bounds.IsEmpty ? panel.GetBounds() : Rectangle.Union(bounds, panel.GetBounds());
            return bounds;
        }

        /// <summary>
        /// The panel button under the mouse pointer, if any.
        /// </summary>
        private bool MouseOnAnyToolbar(out AdImageButton button)
        {
            button = null;
            if (TopPanels == null)
                return false;
            Point point = _chartEngine.PointToClient(Control.MousePosition);
            foreach (var panel in TopPanels)
            {
                button = panel.GetButtonAt(point);
                if (button != null)
                    return true;
            }
            return false;
        }
    }
}
