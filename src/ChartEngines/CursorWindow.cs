/*
 * A class whose Draw receives a GDI+ canvas and a target rectangle.
 */
using System.Drawing;

using ChartEngines.Interfaces;

using SELRABEX.Common;
using SELRABEX.Common.DataStructures;

namespace ChartEngines
{
    public class CursorWindow
    {
        public void Draw(Graphics canvas, Rectangle area)
        {
        }
    }
}
