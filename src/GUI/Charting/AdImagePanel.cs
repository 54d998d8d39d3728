using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GUI.Charting
{
    /// <summary>
    /// A picture button drawn on the chart: its toolbar action and its place in the panel.
    /// </summary>
    public class AdImageButton
    {
        public AdImageButton(Image image, ToolBarActionAndData action, Rectangle bounds)
        {
            Image = image;
            Action = action;
            Bounds = bounds;
        }

        public Image Image { get; private set; }

        public ToolBarActionAndData Action { get; private set; }

        /// <summary>
        /// Place of the button, from the panel's left edge.
        /// </summary>
        public Rectangle Bounds { get; private set; }
    }

    /// <summary>
    /// A row of picture buttons drawn over the chart (navigation, zoom), kept in a corner of
    /// the chart's area (Alignment) at a distance from its edges (Padding).
    /// </summary>
    public class AdImagePanel
    {
        private readonly Control _chart;

        public AdImagePanel(Control chart, HVAlignment alignment, List<AdImageButton> buttons, Size size, Padding padding)
        {
            _chart = chart;
            Alignment = alignment;
            Buttons = buttons;
            Size = size;
            Padding = padding;
        }

        public HVAlignment Alignment { get; private set; }

        public List<AdImageButton> Buttons { get; private set; }

        public Size Size { get; private set; }

        public Padding Padding { get; private set; }

        /// <summary>
        /// The panel's place on the chart: its buttons' width and height, put in the aligned
        /// corner less the padding.
        /// </summary>
        public Rectangle GetBounds()
        {
            int width = Buttons.Count == 0 ? 0 : Buttons.Max(b => b.Bounds.Right) - Buttons.Min(b => b.Bounds.Left);
            int height = Buttons.Count == 0 ? 0 : Buttons.Max(b => b.Bounds.Bottom);
            Rectangle area = _chart.ClientRectangle;
            int x = (Alignment & HVAlignment.Right) != 0 ? area.Right - Padding.Right - width : area.Left + Padding.Left;
            int y = (Alignment & HVAlignment.Bottom) != 0 ? area.Bottom - Padding.Bottom - height : area.Top + Padding.Top;
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// The button under a point of the chart, or null.
        /// </summary>
        public AdImageButton GetButtonAt(Point point)
        {
            Rectangle bounds = GetBounds();
            int left = Buttons.Count == 0 ? 0 : Buttons.Min(b => b.Bounds.Left);
            return Buttons.FirstOrDefault(b => new Rectangle(bounds.X + b.Bounds.X - left, bounds.Y + b.Bounds.Y, b.Bounds.Width, b.Bounds.Height).Contains(point));
        }

        /// <summary>
        /// The buttons' pictures; a button whose picture is blank (the resources hold placeholders) is
        /// framed with the first letters of its action's short name.
        /// </summary>
        public void Draw(Graphics g)
        {
            Rectangle bounds = GetBounds();
            int left = Buttons.Count == 0 ? 0 : Buttons.Min(b => b.Bounds.Left);
            foreach (var button in Buttons)
            {
                var place = new Rectangle(bounds.X + button.Bounds.X - left, bounds.Y + button.Bounds.Y, button.Bounds.Width, button.Bounds.Height);
                var bitmap = button.Image as Bitmap;
                if (bitmap != null && Enumerable.Range(0, bitmap.Width * bitmap.Height).Any(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).A != 0))
                {
                    g.DrawImage(bitmap, place);
                    continue;
                }
                var attribute = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(button.Action.Action);
                string text = attribute == null || string.IsNullOrEmpty(attribute.ShortName) ? "" : attribute.ShortName.Substring(0, Math.Min(2, attribute.ShortName.Length));
                g.DrawRectangle(Pens.Gray, place.X, place.Y, place.Width - 1, place.Height - 1);
                TextRenderer.DrawText(g, text, SystemFonts.DefaultFont, place, Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
