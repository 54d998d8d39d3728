/*
 * Paints a form's caption with the system buttons from the left, then the caption text, then the
 * hosted control's toolbar buttons, and packs the right-group buttons from the right edge of the
 * skin's text area. The button lists belong to the owning BaseForm. This painter fills and changes
 * them (AddSystemButton, InitCustomButtons, AddCustomButton, DelCustomButton) and redraws after
 * each change. Mouse down, move and up outside the skin's own buttons are hit-tested against these
 * lists first. A press takes mouse capture, and a release toggles check buttons and routes the
 * press to the form or the button. Check changes and combo selections are raised again as this
 * painter's events.
 */
namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using GUI.Charting;
    using SELRABEX.Common.Helpers;

    /// <summary>
    /// Caption painter of BaseForm: draws the window's system buttons (link, pin, ...), the
    /// caption text and the toolbar buttons of the hosted control in the caption, and turns mouse
    /// presses on them into the form's button events. Works like AdDialogPainter, on the button
    /// lists the form holds (BaseForm.SystemButtons / CustomButtons).
    /// </summary>
    public class ADFormPainter : DevExpress.Skins.XtraForm.FormPainter, IADPainter
    {
        /// <summary>
        /// Gap in pixels added after the system buttons, before the caption text starts.
        /// </summary>
        private const int CaptionIndent = 10;
        /// <summary>
        /// Width and height of every system button made by AddSystemButton.
        /// </summary>
        private const int SystemButtonSize = 20;

        /// <summary>
        /// Form whose button lists, caption, control and window state this painter reads and
        /// changes.
        /// </summary>
        private readonly BaseForm _form;
        /// <summary>
        /// Button the cursor was last over, set by OnMouseMove. It lets MouseLeaveCaption be sent
        /// when the cursor moves to another button or off all of them.
        /// </summary>
        private ADCaptionButton _activeButton;
        /// <summary>
        /// True from a button's mouse-down (after SetCapture) until mouse up or a capture change.
        /// While it is set, OnMouseLeave does not pass the leave to the base painter.
        /// </summary>
        private bool _setCapture;
        private bool _isShowToolBar = true;
        /// <summary>
        /// Created lazily by InitCaptionAppearance and rebuilt on every DrawButtons; the old
        /// instances are disposed first.
        /// </summary>
        private Font _captionFont, _smallerCaptionFont;
        private Brush _captionFontBrush;
        private Pen _captionPen;
        /// <summary>
        /// Part of TextBounds left for the non-right toolbar after DrawButtons has placed the right
        /// group.
        /// </summary>
        private Rectangle _visibleBounds;

        /// <summary>
        /// Keeps the caption text on one vertically centred line and cuts it with an ellipsis when
        /// it is wider than its rectangle.
        /// </summary>
        private readonly StringFormat _format = new StringFormat
        {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Center,
            FormatFlags = StringFormatFlags.NoWrap,
            Trimming = StringTrimming.EllipsisCharacter
        };

        /// <summary>
        /// Space between buttons.
        /// </summary>
        public int ButtonsIndent = 3;

        /// <summary>
        /// Space between the caption text and the first toolbar button: 0 for charts, 36 otherwise.
        /// </summary>
        public int IndentFromSystem { get; set; }

        /// <summary>
        /// Raised from butt_OnButtonChecked, which is attached to every system button and every
        /// non-combo custom button this painter creates.
        /// </summary>
        public event ButtonChecked OnButtonChecked;
        /// <summary>
        /// Raised when a combo box made by AddCustomButton reports a new selection.
        /// </summary>
        public event SelectedItemChanged OnSelectedChanged;
        /// <summary>
        /// Raised after a press on a combo box, carrying its SelectedValue at that moment.
        /// </summary>
        public event SelectedItemChanged OnDropDownSelectedChanged;
        /// <summary>
        /// Raised before each non-right toolbar button is drawn. A handler that sets render to
        /// false skips that button, and the button then takes no width.
        /// </summary>
        public event DrawOnButton OnDrawOnButton;

        public ADFormPainter(BaseForm owner, DevExpress.Skins.ISkinProvider provider, int indentFromSystem)
            : base(owner, provider)
        {
            _form = owner;
            IndentFromSystem = indentFromSystem;
        }

        private IList<ADCaptionButton> listSystemButtons { get { return _form.SystemButtons; } }
        private IList<ADCaptionButton> listCustomButtons { get { return _form.CustomButtons; } }

        public IList<ADCaptionButton> CustomButtons { get { return listCustomButtons; } }
        public IList<ADCaptionButton> SystemButtons { get { return listSystemButtons; } }

        /// <summary>
        /// DrawButtons overwrites this on each paint, so a value set from outside lasts only until
        /// the next paint.
        /// </summary>
        public Rectangle visibleBounds { get { return _visibleBounds; } set { _visibleBounds = value; } }

        /// <summary>
        /// The caption text area between the system buttons and the skin's own buttons.
        /// </summary>
        public Rectangle CaptionTextBounds { get; private set; }

        /// <summary>
        /// Every change repaints. A hidden toolbar still leaves the system buttons, the caption
        /// text and the right group (asmRight) drawn.
        /// </summary>
        public bool IsShowToolBar
        {
            get { return _isShowToolBar; }
            set
            {
                _isShowToolBar = value;
                RedrawButtons();
            }
        }

        #region Caption appearance

        /// <summary>
        /// Whichever of these four getters runs first builds all four objects at once.
        /// </summary>
        public Font SmallerCaptionFont { get { if (_smallerCaptionFont == null) InitCaptionAppearance(); return _smallerCaptionFont; } }
        public Font CaptionFont { get { if (_captionFont == null) InitCaptionAppearance(); return _captionFont; } }
        public Brush CaptionFontBrush { get { if (_captionFontBrush == null) InitCaptionAppearance(); return _captionFontBrush; } }
        public Pen CaptionPen { get { if (_captionPen == null) InitCaptionAppearance(); return _captionPen; } }

        /// <summary>
        /// Caption font and colours from the application's appearance settings.
        /// </summary>
        public virtual void InitCaptionAppearance()
        {
            // Falls back to the system caption font when no font is configured. Only the family
            // and size are taken, and the style is always bold.
            Font font = Core.AppConfig.Appearance.CaptionFont ?? SystemFonts.CaptionFont;
            Color color = Core.AppConfig.Appearance.CaptionForeColor;
            // The old objects are disposed before being replaced, because this runs on every paint
            // and would otherwise pile up GDI objects.
            if (_captionFont != null) _captionFont.Dispose();
            if (_smallerCaptionFont != null) _smallerCaptionFont.Dispose();
            if (_captionFontBrush != null) _captionFontBrush.Dispose();
            if (_captionPen != null) _captionPen.Dispose();
            _captionFont = new Font(font.FontFamily, font.Size, FontStyle.Bold);
            // One point smaller but never under 1, e.g. 9 gives 8 and 1.5 gives 1.
            _smallerCaptionFont = new Font(font.FontFamily, Math.Max(1f, font.Size - 1), FontStyle.Bold);
            _captionFontBrush = new SolidBrush(color);
            _captionPen = new Pen(color);
        }

        #endregion

        public int GetCaptionHeight4Window()
        {
            return GetCaptionHeight();
        }

        public Rectangle ButtonsBoundInternal
        {
            get
            {
                // Clips the skin's button area at the right edge of TextBounds. For example,
                // buttons spanning 300..380 with the text ending at 360 lose 20 of width.
                Rectangle res = Buttons.ButtonsBounds;
                if (res.Right > TextBounds.Right)
                    res.Width = res.Width - (res.Right - TextBounds.Right);
                return res;
            }
        }

        public int GetGroupBound(AdSubMenus group, HorizontalAlignment bound, out bool exists)
        {
            return ADCaptionButton.GetGroupBound(this, group, bound, out exists);
        }

        public Rectangle GetBoundsForGroup(AdSubMenus group)
        {
            return ADCaptionButton.GetBoundsForGroup(this, group);
        }

        public Rectangle GetTextBounds()
        {
            return TextBounds;
        }

        public ADControl GetControl()
        {
            return _form.control;
        }

        /// <summary>
        /// Gives other classes of the assembly access to the protected RedrawButtons.
        /// </summary>
        internal void RedrawButtonsPublic()
        {
            RedrawButtons();
        }

        #region Buttons

        /// <summary>
        /// The button under the point (window coordinates), or null.
        /// </summary>
        public ADCaptionButton GetCurrentButton(int x, int y)
        {
            // System buttons are searched before custom ones, so where they overlap the system
            // button is returned. Hidden and disabled buttons are never hit.
            var p = new Point(x, y);
            return listSystemButtons.Concat(listCustomButtons)
                                    .FirstOrDefault(b => b.Visible && b.Enabled && b.ButtonRectangle.Contains(p));
        }

        /// <summary>
        /// Adds a system button of the given kind once.
        /// </summary>
        public void AddSystemButton(BaseForm form, ButtonKind kind)
        {
            // Only one button per kind; a repeated call adds nothing and does not repaint.
            if (listSystemButtons.OfType<ADCaptionButtonSystem>().Any(b => b.Kind == kind))
                return;
            Image image;
            string toolTip;
            switch (kind)
            {
                case ButtonKind.Link:
                    image = ProjectResources.Chain;
                    toolTip = "Связь окон";
                    break;
                case ButtonKind.Pin:
                    image = ProjectResources.Chain;
                    toolTip = "Закрепить окно";
                    break;
                case ButtonKind.Preferences:
                    image = ProjectResources.Configuration;
                    toolTip = "Настройки";
                    break;
                // Kinds without a case get no image and use the enum name as the tool tip.
                default:
                    image = null;
                    toolTip = kind.ToString();
                    break;
            }
            // The x of 0 is only initial; DrawButtons passes the real x on every paint.
            var button = new ADCaptionButtonSystem(form, kind, 0, GetCaptionHeight(), image, toolTip, new Size(SystemButtonSize, SystemButtonSize));
            button.OnButtonChecked += butt_OnButtonChecked;
            listSystemButtons.Add(button);
            RedrawButtons();
        }

        /// <summary>
        /// Rebuilds the toolbar from the form's allowed actions: those the control keeps visible,
        /// or all of them when it keeps no choice.
        /// </summary>
        public void InitCustomButtons()
        {
            // Old buttons are disposed before the list is cleared, so a rebuild drops them
            // entirely.
            foreach (var b in listCustomButtons)
                b.Dispose();
            listCustomButtons.Clear();
            // Without a control the toolbar stays empty, and this path returns before
            // RedrawButtons.
            if (_form.control == null)
                return;
            var visible = _form.control.VisibleActions;
            foreach (var action in _form.GetAllowedActions())
            {
                // A null VisibleActions admits all allowed actions, and HideFormCaption is
                // admitted in every case. Buttons are added without redraw so the caption repaints
                // once at the end.
                if (visible == null || action.Action == ToolBarAction.HideFormCaption || visible.Contains(action))
                    AddCustomButton(action, false);
            }
            RedrawButtons();
        }

        public bool AddCustomButton(ToolBarActionAndData action)
        {
            return AddCustomButton(action, true);
        }

        private bool AddCustomButton(ToolBarActionAndData action, bool redraw)
        {
            bool added = false;
            ToolbarActionAttribute attr = null;
            // The attribute is looked up only for actions with no data or with AcFont data. Any
            // other data leaves attr null, so nothing is added.
            if (action.Data == null || action.Data is ChartEngines.AcFont)
                attr = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(action.Action);
            // An action already present (by Equals) is not added twice.
            if (attr != null && listCustomButtons.All(b => !action.Equals(b.Action)))
            {
                ADCaptionButton button;
                // A combo takes its width from the attribute and a height of 22. AcFont data also
                // passes its font and colour to the combo.
                if (attr.ControlType == ControlType.Combo)
                {
                    var font = action.Data as ChartEngines.AcFont;
                    button = font == null
                                 ? new CaptionComboBox(action, _form, 0, GetCaptionHeight(), attr.ShortName, new Size(attr.ComboBoxWidth, 22), _form.AvailableBarManager)
                                 : new CaptionComboBox(action, _form, 0, GetCaptionHeight(), attr.ShortName, new Size(attr.ComboBoxWidth, 22), _form.AvailableBarManager, font.Font, font.Color);
                    ((CaptionComboBox)button).OnSelectedChanged += ADFormPainter_OnSelectedChanged;
                }
                else
                {
                    Bitmap imgOn = null, imgOver = null, imgOff = null;
                    var displayStyle = ToolStripItemDisplayStyle.Image;
                    if (attr.ImageName != "")
                    {
                        var rm = ProjectResources.ResourceManager;
                        imgOff = (Bitmap)rm.GetObject(attr.ButtonImageName);
                        // The hover and checked images fall back to the normal image when the
                        // attribute names none.
                        imgOver = (Bitmap)rm.GetObject(attr.ImageNameOver ?? attr.ButtonImageName);
                        imgOn = (Bitmap)rm.GetObject(attr.ImageNameChecked ?? attr.ButtonImageName);
                        if (action.Action == ToolBarAction.ChartIntervalSelector)
                            displayStyle = ToolStripItemDisplayStyle.ImageAndText;
                        // A blank picture (the resources hold placeholders) shows the short name instead.
                        if (imgOff == null || Enumerable.Range(0, imgOff.Width * imgOff.Height).All(i => imgOff.GetPixel(i % imgOff.Width, i / imgOff.Width).A == 0))
                            displayStyle = ToolStripItemDisplayStyle.Text;
                    }
                    else
                        displayStyle = ToolStripItemDisplayStyle.Text;
                    // Worked example: a 24 px wide image gives max(MinWidth, 28) by 20. A text
                    // button whose name measures 30 gives 36, which is raised to 50 and capped at
                    // 80. An image-only button is 20 wide unless MinWidth is larger.
                    Size size = imgOff != null && imgOff.Width > 16
                                    ? new Size(Math.Max(attr.MinWidth, imgOff.Width + 4), 20)
                                    : new Size(Math.Max(attr.MinWidth, displayStyle == ToolStripItemDisplayStyle.Image ? 20
                                        : Math.Min(80, Math.Max(50, TextRenderer.MeasureText(attr.ShortName ?? "", Core.AppConfig.Appearance.CaptionFont ?? SystemFonts.CaptionFont).Width + 6))), 20);
                    button = new ADCaptionButtonCustom(_form, imgOn, imgOver, imgOff, 0, GetCaptionHeight(), action,
                                                       attr.ShortName, displayStyle, attr.ToolTip ?? attr.FullName, size);
                    // Only Check-type buttons flip their Checked state on release in OnMouseUp.
                    button.IsCheckButton = attr.ControlType == ControlType.Check;
                    button.OnButtonChecked += butt_OnButtonChecked;
                }
                button.Framed = ADCaptionButtonFrame.cbfFocused;
                // int.MinValue on the action means no indent is given, so the button keeps its own
                // LeftIndent.
                if (action.LeftIndent > int.MinValue)
                    button.LeftIndent = action.LeftIndent;
                listCustomButtons.Add(button);
                added = true;
            }
            // Repaints when asked to, even if nothing was added; the return value tells whether a
            // button was added.
            if (redraw)
                RedrawButtons();
            return added;
        }

        public bool DelCustomButton(ToolBarActionAndData action)
        {
            // Only the first matching button is removed and disposed; false is returned when none
            // matches.
            var button = listCustomButtons.FirstOrDefault(b => action.Equals(b.Action));
            if (button == null)
                return false;
            listCustomButtons.Remove(button);
            button.Dispose();
            RedrawButtons();
            return true;
        }

        public void SetButtonVisible(AdSubMenus group, bool visible)
        {
            // Matches by sub-menu group. Buttons without an action are left as they are.
            foreach (var b in listCustomButtons.Where(b => b.Action != null && b.Action.SubMenu == group))
                b.Visible = visible;
            RedrawButtons();
        }

        public void SetButtonVisible(ToolBarActionAndData action, bool visible)
        {
            foreach (var b in listCustomButtons.Where(b => action.Equals(b.Action)))
                b.Visible = visible;
            RedrawButtons();
        }

        public void SetButtonChecked(ToolBarAction action, bool isChecked)
        {
            // Matches on ToolBarAction alone, ignoring the action's data, so every button for that
            // action gets the same state.
            foreach (var b in listCustomButtons.Where(b => b.Action != null && b.Action.Action == action))
                b.Checked = isChecked;
            RedrawButtons();
        }

        public void HideAllPopups()
        {
            foreach (var combo in listCustomButtons.OfType<CaptionComboBox>())
                combo.HidePopup();
        }

        public void ShowToolbar()
        {
            IsShowToolBar = true;
        }

        public void HideToolbar()
        {
            IsShowToolBar = false;
        }

        public virtual void ADFormPainter_OnSelectedChanged(ToolBarActionAndData action, object newValue)
        {
            if (OnSelectedChanged != null)
                OnSelectedChanged(action, newValue);
        }

        public virtual void butt_OnButtonChecked(ADCaptionButton button, bool from, bool to)
        {
            if (OnButtonChecked != null)
                OnButtonChecked(button, from, to);
        }

        /// <summary>
        /// A press on a custom button: the caption-hiding action is done here, the others go to
        /// the form (FormCaptionButtonPressed) and to the button itself.
        /// </summary>
        private void CustomButtonPressed(ADCaptionButton item)
        {
            // HideFormCaption is handled only by the form's DoHideFormCaption. It skips
            // ProcessCustomCaptionButton, ButtonPressed and OnDropDownSelectedChanged.
            if (item.Action != null && item.Action.Action == ToolBarAction.HideFormCaption)
            {
                _form.DoHideFormCaption();
                return;
            }
            _form.ProcessCustomCaptionButton(item);
            item.ButtonPressed();
            if (item is CaptionComboBox && OnDropDownSelectedChanged != null)
                OnDropDownSelectedChanged(item.Action, ((CaptionComboBox)item).SelectedValue);
        }

        #endregion

        #region Mouse

        public override bool OnMouseDown(MouseEventArgs e)
        {
            PopupQuotesInfo.Instance.Hide();
            // Presses inside the skin's own buttons go straight to the base painter.
            if (!Buttons.ButtonsBounds.Contains(e.Location))
            {
                // Iterates over a copied list; the first button that takes the press wins.
                foreach (ADCaptionButton item in listSystemButtons.Concat(listCustomButtons).ToList())
                {
                    if (item.CheckMouseDown(e.Location))
                    {
                        // Capturing the mouse lets the release reach this painter even when it
                        // happens outside the caption.
                        DevExpress.Utils.Drawing.Helpers.NativeMethods.SetCapture(Handle);
                        _setCapture = true;
                        return true;
                    }
                }
                // A press on the caption text is offered to the form, and the base painter does
                // not see it if the form handles it.
                if (CaptionTextBounds.Contains(e.Location) && _form.CaptionPressed(e))
                    return true;
            }
            return base.OnMouseDown(e);
        }

        public override bool OnMouseUp(MouseEventArgs e)
        {
            _setCapture = false;
            if (!Buttons.ButtonsBounds.Contains(e.Location))
            {
                // For system buttons only the first hit is handled: it is toggled if it is a check
                // button, repainted, and passed to the form.
                foreach (ADCaptionButton item in listSystemButtons.ToList())
                {
                    if (item.CheckMouseUp(e.Location))
                    {
                        if (item.IsCheckButton)
                            item.Checked = !item.Checked;
                        RedrawButtons();
                        _form.ProcessSystemCaptionButton(item as ADCaptionButtonSystem);
                        return base.OnMouseUp(e);
                    }
                }
                // For custom buttons the loop does not stop at a hit, so each button that reports
                // a mouse-up gets toggled and pressed.
                foreach (ADCaptionButton item in listCustomButtons.ToList())
                {
                    if (item.CheckMouseUp(e.Location))
                    {
                        if (item.IsCheckButton)
                            item.Checked = !item.Checked;
                        RedrawButtons();
                        CustomButtonPressed(item);
                    }
                }
            }
            return base.OnMouseUp(e);
        }

        public override bool OnMouseMove(MouseEventArgs e)
        {
            // The active button is recomputed on each move. The last hit in system-then-custom
            // order wins.
            ADCaptionButton oldButton = _activeButton;
            _activeButton = null;
            if (!Buttons.ButtonsBounds.Contains(e.Location))
            {
                foreach (ADCaptionButton item in listSystemButtons.Concat(listCustomButtons).ToList())
                {
                    // A true result means the button's hover state changed, so the caption is
                    // repainted.
                    if (item.CheckMouseMove(e.Location))
                        RedrawButtons();
                    if (item.Enabled && item.ButtonRectangle.Contains(e.Location))
                        _activeButton = item;
                }
            }
            if (oldButton != null && oldButton != _activeButton)
                oldButton.MouseLeaveCaption();
            return base.OnMouseMove(e);
        }

        public override void OnMouseLeave()
        {
            if (_activeButton != null)
            {
                // (-1, -1) lies outside every button, which clears the hover state.
                _activeButton.CheckMouseMove(new Point(-1, -1));
                _activeButton = null;
                RedrawButtons();
            }
            // While a press holds the capture, the leave is not passed on to the base painter.
            if (_setCapture)
                return;
            base.OnMouseLeave();
        }

        public override bool DoWndProc(ref Message msg)
        {
            // lParam is the window gaining capture. When it is not this window, every button's
            // pressed state is cleared and this painter's capture is released.
            if (msg.Msg == 0x0215 && IsAllowNCDraw && msg.LParam != Handle) // WM_CAPTURECHANGED
            {
                foreach (var button in listSystemButtons.Concat(listCustomButtons).ToList())
                    button.Pressed = false;
                if (_setCapture)
                {
                    _setCapture = false;
                    DevExpress.Utils.Drawing.Helpers.NativeMethods.ReleaseCapture();
                }
            }
            return base.DoWndProc(ref msg);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// System buttons from the left, then the caption text, then the toolbar: the right group
        /// (asmRight) from the right edge of the text area leftwards, the others after the text.
        /// A button that does not fit is not drawn.
        /// </summary>
        public override void DrawButtons(DevExpress.Utils.Drawing.GraphicsCache cache, bool useClip)
        {
            // Appearance is rebuilt on each paint, so changed settings show on the next redraw.
            InitCaptionAppearance();
            Color color = _captionPen.Color;
            int height = GetCaptionHeight();
            // Drawing starts at x 4, or at 12 when the form is maximized.
            int x = 4;
            if (_form.WindowState == FormWindowState.Maximized)
                x += 8;
            bool exitFromCycle;
            // A system button moves x past itself only when it reports both drawn and
            // exitFromCycle; otherwise the next one starts at the same x.
            foreach (var button in listSystemButtons.ToList())
            {
                if (button.DrawButtons(cache, useClip, color, height, x, TextBounds, out exitFromCycle) && exitFromCycle)
                    x = button.ButtonRectangle.Right + ButtonsIndent;
            }

            x += CaptionIndent;
            string text = _form.Caption ?? "";
            SizeF size = cache.Graphics.MeasureString(text, CaptionFont);
            // Worked example: a measured width of 120.3 gives 122, but with only 100 px left
            // before TextBounds.Right the text gets 100. The width never drops below 0.
            int textWidth = Math.Min((int)Math.Ceiling(size.Width) + 1, Math.Max(0, TextBounds.Right - x));
            CaptionTextBounds = new Rectangle(x, 0, textWidth, height);
            cache.Graphics.DrawString(text, CaptionFont, CaptionFontBrush, new RectangleF(x, 0, textWidth, height), _format);
            // The toolbar starts IndentFromSystem pixels after the text.
            x += textWidth + IndentFromSystem;

            _visibleBounds = TextBounds;
            // Right group from the right edge leftwards. With Right = 500, boundRight is 497, a 20
            // px button lands at 477, and the next boundRight is 474.
            int boundRight = _visibleBounds.Right - ButtonsIndent;
            foreach (var button in listCustomButtons.Where(b => b.Action != null && b.Action.SubMenu == AdSubMenus.asmRight).ToList())
            {
                int newX = boundRight - button.Size.Width;
                if (button.DrawButtons(cache, useClip, color, height, newX, GetBoundsForGroup(AdSubMenus.asmRight), out exitFromCycle))
                {
                    // A drawn button reporting exitFromCycle false ends the right group; the rest
                    // are not placed.
                    if (!exitFromCycle)
                        break;
                    boundRight = newX - ButtonsIndent;
                }
            }
            // The remaining toolbar area ends at the left of the last placed right button, clamped
            // at 0.
            _visibleBounds.Width = Math.Max(0, boundRight - _visibleBounds.Left);

            if (IsShowToolBar)
            {
                foreach (var button in listCustomButtons.Where(b => b.Action == null || b.Action.SubMenu != AdSubMenus.asmRight).ToList())
                {
                    // LeftIndent is added before the render check, so a skipped button still
                    // shifts the next ones.
                    x += button.LeftIndent;
                    bool render = true;
                    if (OnDrawOnButton != null)
                        OnDrawOnButton(button, cache.Graphics, out render);
                    if (!render)
                        continue;
                    if (button.DrawButtons(cache, useClip, color, height, x, _visibleBounds, out exitFromCycle) && exitFromCycle)
                        x = button.ButtonRectangle.Right + ButtonsIndent + button.RightIndent;
                }
            }
            // The base painter draws the skin's own caption buttons after all of the above.
            base.DrawButtons(cache, useClip);
        }

        #endregion
    }
}
