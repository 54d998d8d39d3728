/*
 * Declares a hit test that tells whether a given point falls inside the clickable area.
 */
using System.Drawing;

namespace GUI.Controls
{
    public interface IClickable
    {
        bool InsideClickableArea(Point point);
    }
}
