/*
 * Draws extra controls through a graphics cache at x, clipped when useClip is set.
 */
namespace GUI
{
    using DevExpress.Utils.Drawing;

    public delegate void DrawExtendedControlsHandler(GraphicsCache cache, bool useClip, int x);
}
