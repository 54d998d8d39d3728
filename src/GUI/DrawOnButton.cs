/*
 * Custom paint on a caption button's canvas; the handler must set the draw flag.
 */
namespace GUI
{
    using System.Drawing;

    public delegate void DrawOnButton(ADCaptionButton button, Graphics canvas, out bool draw);
}
