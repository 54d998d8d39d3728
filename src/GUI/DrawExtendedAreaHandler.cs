/*
 * The handler must set the extended rectangle, whether to draw, and a left indent.
 */
namespace GUI
{
    using DevExpress.Utils.Drawing;
    using System.Drawing;

    public delegate void DrawExtendedAreaHandler(GraphicsCache cache, Rectangle bounds, out Rectangle extended, out bool draw, out int leftIndent);
}
