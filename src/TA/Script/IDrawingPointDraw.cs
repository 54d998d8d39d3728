/*
 * Contract for drawing one series value on a chart canvas at x. The pen and brush are passed by
 * ref, so an implementation can replace them.
 */
using ChartEngines.Interfaces;
using Microsoft.JScript;
using System.Drawing;

namespace TA.Script
{
    public interface IDrawingPointDraw
    {
        void Draw(IGraphics canvas, IAcSeries series, int x, IAcValue value, bool first, bool selected, bool visible, int index, int imin, int imax, ref Pen pen, ref Brush brush, IAcSeries linked);
    }
}
