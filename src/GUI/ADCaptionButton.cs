namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Core;
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors;

    /// <summary>
    /// A button drawn in a window caption by the form painters (ADFormPainter, AdDialogPainter).
    /// It keeps its own rectangle and mouse state; the painter lays buttons out left to right and
    /// asks each to draw itself.
    /// </summary>
    public class ADCaptionButton : Component
    {
        protected string _text;
        private bool _checked;

        public XtraForm Owner;
        public ToolBarActionAndData Action;
        public Rectangle ButtonRectangle;
        public int X;
        public int TotalHeight;
        public Size Size;
        public Font Font;
        public bool Enabled = true;
        public bool Visible = true;

        /// <summary>
        /// True while the mouse is over the button.
        /// </summary>
        public bool Focused;
        public bool Pressed;
        public bool IsCheckButton;
        public ADCaptionButtonFrame Framed = ADCaptionButtonFrame.cbfNever;
        public CaptionButtonBorderStyle BorderStyle = CaptionButtonBorderStyle.None;
        public int LeftIndent;
        public int RightIndent;
        public string ToolTipText;
        public Image Image;
        public ToolStripItemDisplayStyle DisplayStyle = ToolStripItemDisplayStyle.Image;

        public event ButtonChecked OnButtonChecked;

        protected ADCaptionButton(XtraForm owner, int x, int totalHeight, Size size)
        {
            Owner = owner;
            X = x;
            TotalHeight = totalHeight;
            Size = size;
            ButtonRectangle = new Rectangle(x, Math.Max(0, (totalHeight - size.Height) / 2), size.Width, size.Height);
        }

        public ADCaptionButton(ToolBarActionAndData action, XtraForm owner, int x, int totalHeight, string toolTip, Size size)
            : this(owner, x, totalHeight, size)
        {
            Action = action;
            ToolTipText = toolTip;
        }

        public virtual string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Setting a new state raises OnButtonChecked with the old and the new state.
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                bool from = _checked;
                _checked = value;
                if (OnButtonChecked != null)
                    OnButtonChecked(this, from, value);
            }
        }

        /// <summary>
        /// Places the button at X, centred in the caption height.
        /// </summary>
        protected void UpdateButtonRectangle(Graphics g)
        {
            ButtonRectangle = new Rectangle(X, Math.Max(0, (TotalHeight - Size.Height) / 2), Size.Width, Size.Height);
        }

        /// <summary>
        /// Returns false for a disabled or hidden button (the painter skips it). Otherwise returns
        /// true; visible tells whether it was drawn, which is false when it does not fit in bounds.
        /// </summary>
        public virtual bool DrawButtons(GraphicsCache cache, bool useClip, Color color, int totalHeight, int x, Rectangle bounds, out bool visible, Image image = null)
        {
            visible = false;
            if (!Enabled || !Visible)
                return false;
            if (totalHeight != TotalHeight || X != x || ButtonRectangle.Left != x)
            {
                X = x;
                TotalHeight = totalHeight;
            }
            UpdateButtonRectangle(cache.Graphics);
            if (ButtonRectangle.Right > bounds.Right)
                return true;

            Graphics g = cache.Graphics;
            if (IsCheckButton && Action != null && Action.ButtonIsChecked != null)
                _checked = Action.ButtonIsChecked(Action);

            bool framed = Framed.HasFlag(ADCaptionButtonFrame.cbfAlways)
                          || (Focused && Framed.HasFlag(ADCaptionButtonFrame.cbfFocused))
                          || ((Pressed || _checked) && Framed.HasFlag(ADCaptionButtonFrame.cbfPressed));
            if (Focused || Pressed || _checked)
                using (var brush = new SolidBrush(Color.FromArgb(_checked || Pressed ? 60 : 30, color)))
                    g.FillRectangle(brush, ButtonRectangle);
            if (framed || BorderStyle == CaptionButtonBorderStyle.Simple)
                using (var pen = new Pen(color))
                    g.DrawRectangle(pen, ButtonRectangle.X, ButtonRectangle.Y, ButtonRectangle.Width - 1, ButtonRectangle.Height - 1);

            Image img = image ?? GetImage();
            Rectangle textRect = ButtonRectangle;
            if (img != null && DisplayStyle != ToolStripItemDisplayStyle.Text)
            {
                int iy = ButtonRectangle.Top + (ButtonRectangle.Height - img.Height) / 2;
                int ix = DisplayStyle == ToolStripItemDisplayStyle.ImageAndText
                             ? ButtonRectangle.Left + 2
                             : ButtonRectangle.Left + (ButtonRectangle.Width - img.Width) / 2;
                g.DrawImage(img, ix, iy, img.Width, img.Height);
                textRect = Rectangle.FromLTRB(ix + img.Width + 2, ButtonRectangle.Top, ButtonRectangle.Right, ButtonRectangle.Bottom);
            }
            if (!string.IsNullOrEmpty(Text) && (img == null || DisplayStyle != ToolStripItemDisplayStyle.Image))
                TextRenderer.DrawText(g, Text, Font ?? AppConfig.Appearance.CaptionFont, textRect, color,
                                      TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            visible = true;
            return true;
        }

        /// <summary>
        /// The image for the current state; the base button has one image.
        /// </summary>
        protected virtual Image GetImage()
        {
            return Image;
        }

        /// <summary>
        /// Called by the painter after the button was released over itself.
        /// </summary>
        public virtual void ButtonPressed()
        {
        }

        /// <summary>
        /// Called when the mouse leaves the button.
        /// </summary>
        internal virtual void MouseLeaveCaption()
        {
        }

        public bool CheckMouseDown(Point p)
        {
            if (!Enabled || !Visible || !ButtonRectangle.Contains(p))
                return false;
            Pressed = true;
            return true;
        }

        /// <summary>
        /// True when the button was pressed and is released over itself (a click). Any release
        /// ends the press.
        /// </summary>
        public bool CheckMouseUp(Point p)
        {
            bool wasPressed = Pressed;
            Pressed = false;
            return wasPressed && Enabled && Visible && ButtonRectangle.Contains(p);
        }

        /// <summary>
        /// True when the mouse entered or left the button, i.e. it must be redrawn.
        /// </summary>
        public bool CheckMouseMove(Point p)
        {
            bool over = Enabled && Visible && ButtonRectangle.Contains(p);
            if (over == Focused)
                return false;
            Focused = over;
            if (!over)
                MouseLeaveCaption();
            return true;
        }

        private static IEnumerable<ADCaptionButton> GroupButtons(IADPainter painter, AdSubMenus group)
        {
            return painter.CustomButtons.Where(b => b.Visible && b.Enabled && b.Action != null && b.Action.SubMenu == group);
        }

        /// <summary>
        /// The left edge, right edge or centre of the group's buttons; -1 and exists false when
        /// the group has none.
        /// </summary>
        public static int GetGroupBound(IADPainter painter, AdSubMenus group, HorizontalAlignment bound, out bool exists)
        {
            var buttons = GroupButtons(painter, group).ToList();
            exists = buttons.Count > 0;
            if (!exists)
                return -1;
            int left = buttons.Min(b => b.ButtonRectangle.Left);
            int right = buttons.Max(b => b.ButtonRectangle.Right);
            switch (bound)
            {
                case HorizontalAlignment.Left:
                    return left;
                case HorizontalAlignment.Right:
                    return right;
                default:
                    return (left + right) / 2;
            }
        }

        /// <summary>
        /// The area a group may draw in: the right group uses the whole caption text area, the
        /// others the part left visible by it.
        /// </summary>
        public static Rectangle GetBoundsForGroup(IADPainter painter, AdSubMenus group)
        {
            return group == AdSubMenus.asmRight ? painter.GetTextBounds() : painter.visibleBounds;
        }
    }

    /// <summary>
    /// A caption button of the window itself (preferences, link group, pin, ...), drawn left of
    /// the caption text.
    /// </summary>
    public class ADCaptionButtonSystem : ADCaptionButton
    {
        public ButtonKind Kind;

        public ADCaptionButtonSystem(XtraForm owner, ButtonKind kind, int x, int totalHeight, Image image, string toolTip, Size size)
            : base(owner, x, totalHeight, size)
        {
            Kind = kind;
            Image = image;
            ToolTipText = toolTip;
            Framed = ADCaptionButtonFrame.cbfFocused;
        }

        /// <summary>
        /// The link button shows the colour of the window's link group.
        /// </summary>
        protected override Image GetImage()
        {
            var form = Owner as BaseForm;
            if (Kind == ButtonKind.Link && form != null && form.LinkImage != null)
                return form.LinkImage;
            return base.GetImage();
        }
    }

    /// <summary>
    /// A toolbar button in the caption, made from a ToolBarActionAndData: an image (normal,
    /// hovered, checked) and/or its short name.
    /// </summary>
    public class ADCaptionButtonCustom : ADCaptionButton
    {
        private readonly Image _imageOn;
        private readonly Image _imageOver;

        public ADCaptionButtonCustom(XtraForm owner, Bitmap imgOn, Bitmap imgOver, Bitmap imgOff, int x, int totalHeight,
            ToolBarActionAndData action, string text, ToolStripItemDisplayStyle displayStyle, string toolTip, Size size)
            : base(action, owner, x, totalHeight, toolTip ?? text, size)
        {
            Image = imgOff;
            _imageOn = imgOn;
            _imageOver = imgOver;
            _text = text;
            DisplayStyle = displayStyle;
        }

        protected override Image GetImage()
        {
            if (Checked && _imageOn != null)
                return _imageOn;
            if (Focused && _imageOver != null)
                return _imageOver;
            return Image ?? _imageOn;
        }
    }
}
