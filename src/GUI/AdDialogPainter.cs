/*
 * Paints the caption row of a DevExpress skinned dialog and handles mouse input on it: system
 * caption buttons on the left, then the dialog caption text, then custom toolbar buttons built
 * from toolbar actions, with the right-group buttons packed against the right edge. DrawButtons
 * does the whole layout on every paint and writes the resulting x into Indent; InitCustomButtons
 * and AddCustomButton fill the custom list that it lays out. The mouse overrides hit-test the
 * system and custom lists before falling back to the base painter, and send clicks to the owning
 * GUI.Controls.AdDialog. Between a captured mouse down and the matching mouse up or capture loss,
 * the setCapture flag keeps OnMouseLeave from reaching the base painter.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.Helpers;
using GUI.Charting;
namespace GUI
{
    /// <summary>
    /// AdDialogPainter 
    /// </summary>
    public class AdDialogPainter : DevExpress.Skins.XtraForm.FormPainter, IADPainter
    {
        /// <summary>
        /// Button under the pointer after the last mouse move. OnMouseMove compares it with the
        /// previous value to raise leave and enter events, and OnMouseLeave clears it.
        /// </summary>
        ADCaptionButton ActiveButton;
        /// <summary>
        /// отступ элементов от правого или левого края в зависимости от расположения
        /// </summary>
        private int _indent;
        /// <summary>
        /// Starts at 44. InitCustomButtons raises it while adding actions, and DrawButtons
        /// overwrites it with the x where its layout ended.
        /// </summary>
        private int Indent { get { return _indent; } set { SetIndent(value); } }
        private void SetIndent(int value)
        { _indent = value; }

        /// <summary>
        /// отступ левого (двойной от сообщения) или правого (при установке CustomSpace) края при вычислении отступа (Indent)
        /// </summary>
        private int _indentFromSystem;
        /// <summary>
        /// Added to the x reached after the system buttons and caption text to get the starting x
        /// of the custom buttons (36 by default).
        /// </summary>
        private int IndentFromSystem { get { return _indentFromSystem; } set { _indentFromSystem = value; } }

        /// <summary>
        /// количество пикселей от правого края между кнопкой toolbar'а и кнопкой сообщения, пересчитывается в Indent
        /// </summary>
        private int _customSpace;
        private int CustomSpace { get { return _customSpace; } set { _customSpace = value; } }

        /// <summary>
        /// Gap in pixels before the caption text, applied only when DrawFormCaption is true.
        /// </summary>
        private const int CaptionIndent = 10;

        /// <summary>
        /// Indent между кнопками
        /// </summary>
        public int ButtonsIndent = 3;

        /// <summary>
        /// список кнопок окна сообщения
        /// </summary>
        List<ADCaptionButton> listSystemButtons = new List<ADCaptionButton>();
        /// <summary>
        /// список custom кнопок
        /// </summary>
        List<ADCaptionButton> listCustomButtons = new List<ADCaptionButton>();

        /// <summary>
        /// Each of the four caption appearance objects is created lazily. Its getter calls
        /// InitCaptionAppearance while the backing field is null, and that call builds all four
        /// together, so the first access to any one also fills the others.
        /// </summary>
        System.Drawing.Font _smallerCaptionFont = null;
        public System.Drawing.Font SmallerCaptionFont
        {
            get
            {
                return GetSmallerCaptionFont();
            }
        }
        private System.Drawing.Font GetSmallerCaptionFont()
        {
            if (_smallerCaptionFont == null)
                InitCaptionAppearance();
            return _smallerCaptionFont;
        }

        System.Drawing.Font _captionFont = null;
        public System.Drawing.Font CaptionFont
        {
            get
            {
                return GetCaptionFont();
            }
        }
        private System.Drawing.Font GetCaptionFont()
        {
            if (_captionFont == null)
                InitCaptionAppearance();
            return _captionFont;
        }
        System.Drawing.Brush _captionFontBrush = null;
        public System.Drawing.Brush CaptionFontBrush
        {
            get
            {
                return GetCaptionFontBrush();
            }
        }

        private System.Drawing.Brush GetCaptionFontBrush()
        {
            if (_captionFontBrush == null)
                InitCaptionAppearance();
            return _captionFontBrush;
        }

        System.Drawing.Pen _captionPen = null;
        public System.Drawing.Pen CaptionPen
        {
            get
            {
                return GetCaptionPen();
            }
        }

        private System.Drawing.Pen GetCaptionPen()
        {
            if (_captionPen == null)
                InitCaptionAppearance();
            return _captionPen;
        }

        /// <summary>
        /// Loaded from resources on the first InitCaptionAppearance call and recoloured to the
        /// caption fore colour on every later call.
        /// </summary>
        private System.Drawing.Image ButtonsDivider { get; set; }
        private System.Drawing.Image ButtonsDividerSubtle { get; set; }

        /// <summary>
        /// When false, DrawButtons skips the caption text and CaptionIndent, so custom buttons
        /// start right after the system buttons plus IndentFromSystem.
        /// </summary>
        public bool DrawFormCaption { get { return _drawFormCaption; } set { _drawFormCaption = value; } }
        private bool _drawFormCaption = true;

        /// <summary>
        /// Raised from OnMouseMove when the hovered button changes (leave before enter) and from
        /// OnMouseLeave.
        /// </summary>
        public event FormCaptionButtonHandler FormCaptionButtonEnter;
        public event FormCaptionButtonHandler FormCaptionButtonLeave;

        /// <summary>
        /// Passed to every CaptionComboBox built in AddCustomButton, so it has to be set before
        /// combo actions are added.
        /// </summary>
        public DevExpress.XtraBars.BarManager Manager;

        /// <summary>
        /// Sets the starting layout values; Indent is recomputed on the first DrawButtons.
        /// </summary>
        public AdDialogPainter(Control owner, DevExpress.Skins.ISkinProvider provider)
            : base(owner, provider)
        {
            Indent = 44;
            CustomSpace = 24;
            IndentFromSystem = 36;
        }

        private bool _isShowToolBar = true;

        /// <summary>
        /// When false, DrawButtons still places the right-group buttons but skips all other custom
        /// buttons.
        /// </summary>
        public bool IsShowToolBar
        {
            get { return _isShowToolBar; }
            set { _isShowToolBar = value; }
        }

        /// <summary>
        /// Rebuilds the custom button list from scratch; a null list leaves it empty. Every
        /// AddCustomButton call also triggers a redraw.
        /// </summary>
        public void InitCustomButtons(List<ToolBarActionAndData> actions)
        {
            listCustomButtons.Clear();
            if (actions != null)
            {
                var Manager = ProjectResources.ResourceManager;
                foreach (var action in actions)
                {
                    // Indent grows by 20 for every action and by 24 more for each action that was
                    // actually added. Starting from 44 with two accepted actions, Indent becomes
                    // 44 + 44 + 44 = 132.
                    int ind = Indent + 20;
                    if (AddCustomButton(action))
                    {
                        ind += 24;
                    }
                    Indent = ind;
                }
            }
        }

        /// <summary>
        /// Draws the caption text left-aligned and vertically centred inside a rectangle as tall as
        /// the caption.
        /// </summary>
        private StringFormat format = new StringFormat()
        {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Center,
        };

        /// <summary>
        /// The popup is hidden on any caption click. Clicks inside the base skin button bounds go
        /// straight to the base painter. Otherwise the first system or custom button (system
        /// buttons first, through Union) that accepts the press takes mouse capture on the painter
        /// handle, and the click is consumed by returning true.
        /// </summary>
        public override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            PopupQuotesInfo.Instance.Hide();

            if (!this.Buttons.ButtonsBounds.Contains(e.Location))
            {
                foreach (ADCaptionButton item in listSystemButtons.Union(listCustomButtons))
                {
                    if (item.CheckMouseDown(e.Location))
                    {
                        DevExpress.Utils.Drawing.Helpers.NativeMethods.SetCapture(Handle);
                        // Keeps OnMouseLeave from passing to the base painter while the pointer is
                        // dragged off the caption during the press.
                        setCapture = true;
                        return true;
                    }
                }
            }
            return base.OnMouseDown(e);
        }

        /// <summary>
        /// True from a captured mouse down until the mouse up, or until another window takes
        /// capture in DoWndProc.
        /// </summary>
        private bool setCapture;
        /// <summary>
        /// Releases the capture flag first, then hit-tests only outside the base skin buttons. The
        /// first system button that accepts the release toggles its check state if it is a check
        /// button, redraws, is passed to the AdDialog as ADCaptionButtonSystem, and ends the
        /// method, so custom buttons are not tested.
        /// </summary>
        public override bool OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            setCapture = false;
            if (!this.Buttons.ButtonsBounds.Contains(e.Location))
            {
                foreach (ADCaptionButton item in listSystemButtons)
                {
                    if (item.CheckMouseUp(e.Location))
                    {
                        if (item.IsCheckButton)
                            item.Checked = !item.Checked;

                        RedrawButtons();

                        (Owner as GUI.Controls.AdDialog).ProcessSystemCaptionButton(item as ADCaptionButtonSystem);
                        return base.OnMouseUp(e);
                    }
                }
                // Only custom buttons lying fully left of the base skin buttons can be clicked.
                // Every one that accepts the release is processed, in the order toggle, redraw,
                // dialog handling, ButtonPressed.
                foreach (ADCaptionButton item in listCustomButtons.Where(b => b.ButtonRectangle.Right <= this.Buttons.ButtonsBounds.Left))
                {
                    if (item.CheckMouseUp(e.Location))
                    {
                        if (item.IsCheckButton)
                            item.Checked = !item.Checked;

                        RedrawButtons();

                        (Owner as GUI.Controls.AdDialog).ProcessCustomCaptionButton(item);
                        item.ButtonPressed();
                    }
                }
            }
            return base.OnMouseUp(e);
        }

        /// <summary>
        /// ActiveButton is worked out again on every move. Among enabled buttons the last one
        /// containing the pointer wins, and custom buttons are tested after system ones. A custom
        /// button whose CheckMouseMove reports a change also becomes active, even when disabled.
        /// </summary>
        public override bool OnMouseMove(MouseEventArgs e)
        {
            ADCaptionButton oldButton = ActiveButton;
            ActiveButton = null;
            if (!this.Buttons.ButtonsBounds.Contains(e.Location))
            {
                foreach (ADCaptionButton item in listSystemButtons)
                {
                    if (item.CheckMouseMove(e.Location))
                        RedrawButtons();

                    if (item.Enabled)
                    {
                        if (item.ButtonRectangle.Contains(e.Location))
                            ActiveButton = item;
                    }
                }
                foreach (ADCaptionButton item in listCustomButtons)
                {
                    if (item.CheckMouseMove(e.Location))
                    {
                        ActiveButton = item; 
                        RedrawButtons();
                    }

                    if (item.Enabled)
                    {
                        if (item.ButtonRectangle.Contains(e.Location))
                            ActiveButton = item;
                    }
                }
            }
            // Events fire only on a change of hovered button, so moving within one button raises
            // nothing.
            if (oldButton != ActiveButton)
            {
                if (FormCaptionButtonLeave != null && oldButton != null)
                    FormCaptionButtonLeave(oldButton);
                if (FormCaptionButtonEnter != null && ActiveButton != null)
                    FormCaptionButtonEnter(ActiveButton);
            }
            return base.OnMouseMove(e);
        }

        /// <summary>
        /// Ends the hover state, but while a press holds capture the base leave handling is
        /// skipped, so the skin buttons keep their state.
        /// </summary>
        public override void OnMouseLeave()
        {
            if (FormCaptionButtonLeave != null && ActiveButton != null)
                FormCaptionButtonLeave(ActiveButton);
            ActiveButton = null;

            if (setCapture)
                return;

            base.OnMouseLeave();
        }

        /// <summary>
        /// Lets code in the same assembly force the caption buttons to repaint.
        /// </summary>
        internal void RedrawButtonsPublic()
        {
            RedrawButtons();
        }

        /// <summary>
        /// On WM_CAPTURECHANGED, LParam is the window gaining capture. If that window is not this
        /// painter's, every system button is sent a mouse up at Point (0,0). Any button that
        /// accepts it clears setCapture and releases capture. When non-client drawing is not
        /// allowed, the message returns false without reaching the base painter.
        /// </summary>
        public override bool DoWndProc(ref Message msg)
        {
            switch (msg.Msg)
            {
                case 0x0215: // WM_CAPTURECHANGED
                    if (!this.IsAllowNCDraw)
                        return false;
                    else
                        if (msg.LParam != this.Handle)
                        for (int i = 0; i < listSystemButtons.Count; i++)
                        {
                            ADCaptionButton button = listSystemButtons[i];
                            if (button.CheckMouseUp(new System.Drawing.Point()))
                            {
                                setCapture = false;
                                DevExpress.Utils.Drawing.Helpers.NativeMethods.ReleaseCapture();
                            }
                        }
                    break;
            }; //end of switch
            return base.DoWndProc(ref msg);
        }

        protected override void DrawCaption(DevExpress.Utils.Drawing.GraphicsCache cache, bool doubleBuffer)
        {

            base.DrawCaption(cache, doubleBuffer);
        }

        /// <summary>
        /// Обработка команд тулбара
        /// </summary>
        public bool AddCustomButton(ToolBarActionAndData action)
        {
            // Only actions whose Data is null or a ChartEngines.AcFont are looked up for a
            // ToolbarActionAttribute. Without one, nothing is added, yet the row is still redrawn
            // and false is returned.
            var added = false;
            ToolbarActionAttribute attr = null;
            if ((action.Data == null) || (action.Data is ChartEngines.AcFont))
            {
                attr = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(action.Action);
            }
            if (attr != null)
            {
                // An action already present in the list (compared with ==) is not added again.
                if (listCustomButtons.FirstOrDefault(b => b.Action == action) == null)
                {
                    Bitmap imgOn = null, imgOff = null, imgOver = null;
                    
                    ToolStripItemDisplayStyle displayStyle = ToolStripItemDisplayStyle.Image;
                    // The interval selector always shows image and text. Other actions fall back
                    // to text only when the attribute has no image name. All three image states
                    // come from the same ButtonImageName.
                    if (action.Action == ToolBarAction.ChartIntervalSelector)
                    {
                        if (attr.ImageName != "")
                        {
                            var RM = ProjectResources.ResourceManager;
                            imgOn = (Bitmap)RM.GetObject(attr.ButtonImageName);
                            imgOff = (Bitmap)RM.GetObject(attr.ButtonImageName);
                            imgOver = (Bitmap)RM.GetObject(attr.ButtonImageName);
                        }
                        displayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    }
                    else
                    {
                        if (attr.ImageName != "")
                        {
                            var RM = ProjectResources.ResourceManager;
                            imgOn = (Bitmap)RM.GetObject(attr.ButtonImageName);
                            imgOff = (Bitmap)RM.GetObject(attr.ButtonImageName);
                            imgOver = (Bitmap)RM.GetObject(attr.ButtonImageName);
                        }
                        else displayStyle = ToolStripItemDisplayStyle.Text;
                    }

                    Size size;
                    if (imgOn != null)
                    {
                        // Images wider than 16 px size the button to the image plus 4, otherwise
                        // the width is 50; MinWidth can only widen it, and the height is always
                        // 20. A 24 px image with MinWidth 0 gives 28x20, and a 16 px image gives
                        // 50x20.
                        if (imgOn.Size.Width > 16) size = new Size(Math.Max(attr.MinWidth, imgOn.Size.Width + 4), 20);
                        else size = new Size(Math.Max(attr.MinWidth, 50), 20);//стандартная ширина
                    }
                    else
                    {
                        size = new Size(Math.Max(attr.MinWidth, 50), 20);//стандартная ширина
                    }
                    ADCaptionButton _button = null;
                    // Combo actions become a CaptionComboBox of ComboBoxWidth x 22. It takes the
                    // font and colour from AcFont when Data carries one, and its selection changes
                    // are forwarded through ADFormPainter_OnSelectedChanged.
                    if (attr.ControlType == ControlType.Combo)
                    {
                        ChartEngines.AcFont AcFont = action.Data as ChartEngines.AcFont;                                                
                        if (AcFont == null)
                        {
                            
                            _button = new CaptionComboBox(action, Owner as DevExpress.XtraEditors.XtraForm, 0, GetCaptionHeight(),
                                attr.ShortName, new Size(attr.ComboBoxWidth, 22), Manager);
                        }
                        else
                        {                       
                            _button = new CaptionComboBox(action, Owner as DevExpress.XtraEditors.XtraForm, 0, GetCaptionHeight(),
                                attr.ShortName, new Size(attr.ComboBoxWidth, 22), Manager, AcFont.Font, AcFont.Color);

                        }
                        (_button as CaptionComboBox).OnSelectedChanged += new SelectedItemChanged(ADFormPainter_OnSelectedChanged); 
                    }
                    else
                    {
                        // Every other action becomes a plain button, made checkable when
                        // ControlType is Check, with its check changes forwarded through
                        // butt_OnButtonChecked. The x given here is 0; DrawButtons supplies the
                        // real x on every paint.
                        _button = new ADCaptionButtonCustom(Owner as DevExpress.XtraEditors.XtraForm,
                            imgOn, imgOver, imgOff,
                            0, GetCaptionHeight(), action, attr.ShortName, displayStyle, null, size);
                        _button.IsCheckButton = attr.ControlType == ControlType.Check;
                        _button.OnButtonChecked += new ButtonChecked(butt_OnButtonChecked);
                    }
                    _button.Framed = ADCaptionButtonFrame.cbfFocused;
                    listCustomButtons.Add(_button);
                    added = true;
                }
            }
            RedrawButtons();
            return added;
        }

        /// <summary>
        /// производит настройку таких полей как CaptionFont, CaptionFontBrush, CaptionPen, SmallerCaptionFont
        /// </summary>
        public virtual void InitCaptionAppearance()
        {
            // Starts from a copy of the default caption appearance. The old GDI objects are
            // disposed before being replaced, because DrawButtons calls this on every paint. With
            // an 8.25 pt default font, CaptionFont is bold 10.25 pt and SmallerCaptionFont is bold
            // 8.25 pt.
            DevExpress.Utils.AppearanceObject captionAppearance = new DevExpress.Utils.AppearanceObject(GetDefaultAppearance());
            if (_captionFont != null) _captionFont.Dispose();
            if (_captionFontBrush != null) _captionFontBrush.Dispose();
            if (_captionPen != null) _captionPen.Dispose();
            if (_smallerCaptionFont != null) _smallerCaptionFont.Dispose();
            _captionFont = new System.Drawing.Font(captionAppearance.Font.FontFamily, captionAppearance.Font.Size + 2, System.Drawing.FontStyle.Bold);
            _captionFontBrush = new System.Drawing.SolidBrush(captionAppearance.ForeColor);
            _captionPen = new System.Drawing.Pen(captionAppearance.ForeColor);
            _smallerCaptionFont = new System.Drawing.Font(captionAppearance.Font.FontFamily, captionAppearance.Font.Size, System.Drawing.FontStyle.Bold);
            if (ButtonsDivider == null)
                ButtonsDivider = (Bitmap)ProjectResources.ResourceManager.GetObject("FormCaptionDividerSubtle");
            // Recolours the divider bitmaps in place to match the caption fore colour.
            ADUtils.OverrideColor((Bitmap)ButtonsDivider, captionAppearance.ForeColor);

            if (ButtonsDividerSubtle == null)
                ButtonsDividerSubtle = (Bitmap)ProjectResources.ResourceManager.GetObject("FormCaptionDividerSubtle");
            ADUtils.OverrideColor((Bitmap)ButtonsDividerSubtle, captionAppearance.ForeColor);
        }
        /// <summary>
        /// Base skin button bounds cut off at the right edge of TextBounds. For example, bounds at
        /// X 500 and width 100 (right 600) with TextBounds.Right 580 become width 80.
        /// </summary>
        public Rectangle ButtonsBoundInternal
        {
            get
            {
                Rectangle res = this.Buttons.ButtonsBounds;
                if (res.Right > this.TextBounds.Right)
                    res.Width = res.Width- (res.Right - this.TextBounds.Right);
                return res;
            }
        }

        /// <summary>
        /// Границы видимой области
        /// </summary>
        public Rectangle visibleBounds { get { return _visibleBounds; } set { _visibleBounds = value; } } private Rectangle _visibleBounds;

        /// <summary>
        /// Lays out the row left to right. x starts at 4, or 12 when the form is maximized. Each
        /// system button that draws moves x past itself plus ButtonsIndent, then the caption text
        /// follows. The right group is packed from the right edge leftward and narrows
        /// visibleBounds, and the remaining custom buttons fill from Indent inside that area.
        /// Finally the base painter draws the skin buttons.
        /// </summary>
        public override void DrawButtons(DevExpress.Utils.Drawing.GraphicsCache cache, bool useClip)
        {
            InitCaptionAppearance();
            System.Drawing.Color buttonImageColor = this._captionPen.Color;
            int x = 4;
            if ((Owner as DevExpress.XtraEditors.XtraForm).WindowState == FormWindowState.Maximized)
            {
                x += 8;
            }
            for (int i = 0; i < listSystemButtons.Count; i++)
            {
                ADCaptionButton button = listSystemButtons[i];
                bool exitFromCycle;
                // Only a button that reports it was drawn moves x; exitFromCycle is not consulted
                // for system buttons.
                if (button.DrawButtons(cache, useClip, buttonImageColor, GetCaptionHeight(), x, ButtonsBoundInternal,out exitFromCycle))
                {
                    x = button.ButtonRectangle.Right + ButtonsIndent;
                }
            }
            if (DrawFormCaption)
            {
                x += CaptionIndent;
                string text = (Owner as GUI.Controls.AdDialog).Caption;
                SizeF sz = cache.Graphics.MeasureString(text, CaptionFont);
                cache.Graphics.DrawString(text, CaptionFont, CaptionFontBrush, new System.Drawing.RectangleF(x, 0, sz.Width, GetCaptionHeight()), format);
                // x moves past the measured text width, truncated, plus 1; a width of 120.4 adds
                // 121.
                x += (int)sz.Width + 1;
            }

            // With x at 90 after the caption, custom buttons start at 90 + 36 = 126.
            Indent = x + IndentFromSystem;
            x = Indent;

            if (listCustomButtons != null && listCustomButtons.Count > 0)
            {
                int buttonCount = 0;
                visibleBounds = this.TextBounds;
                var itemsRight = listCustomButtons.Where(b => b.Action.SubMenu == AdSubMenus.asmRight);
                // Right-edge cursor. It starts ButtonsIndent inside visibleBounds and moves left
                // past each right-group button that is placed.
                int BoundRight = visibleBounds.Right - ButtonsIndent;

                foreach (ADCaptionButton button in itemsRight)
                {
                    int newX = BoundRight - button.Size.Width;
                    bool exitFromCycle;
                    // Each right-group button is tried with its right edge on BoundRight. If it
                    // draws but exitFromCycle comes back false, packing stops. With visibleBounds
                    // right 800, a 50 px button sits at 747, and BoundRight becomes 744.
                    bool cond1 = button.DrawButtons(cache, useClip, buttonImageColor, GetCaptionHeight(), newX, GetBoundsForGroup(AdSubMenus.asmRight), out exitFromCycle);
                    if (cond1)
                    {
                        if (!exitFromCycle)
                            break;
                        BoundRight = newX - ButtonsIndent;
                    }
                    // Shrinks visibleBounds so that its right edge is BoundRight, keeping the
                    // left-flowing buttons clear of the right group.
                    _visibleBounds.Width = visibleBounds.Width - (visibleBounds.Right - BoundRight);
                }
                if (IsShowToolBar)
                {
                    foreach (ADCaptionButton button in listCustomButtons.Where(b => (b.Action.SubMenu != AdSubMenus.asmRight)))
                    {
                        bool exitFromCycle;

                        // LeftIndent is added before drawing even when the button is then skipped.
                        x += button.LeftIndent;
                        bool render = true;
                        // Subscribers get the button and the Graphics before it is drawn.
                        if (OnDrawOnButton != null)
                            OnDrawOnButton(button, cache.Graphics, out render);

                        if (button.DrawButtons(cache, useClip, buttonImageColor, GetCaptionHeight(), x, visibleBounds, out exitFromCycle))
                        {
                            // A button that draws but reports exitFromCycle false leaves x
                            // unchanged and is not counted.
                            if (!exitFromCycle)
                                continue;
                            x = button.ButtonRectangle.Right + ButtonsIndent + button.RightIndent;
                        }
                        buttonCount++;
                    }
                }
            }
            // Stores where the custom button layout ended.
            Indent = x;
            int y = x;
            // remove Close Buttons
            for (int i = 0; i < this.Buttons.Count; i++)
            {
                if (this.Buttons[i].Action == DevExpress.Skins.XtraForm.FormCaptionButtonAction.Close)
                    this.Buttons.RemoveAt(i);
            }

            // Draws the remaining skin buttons after the Close buttons have been removed from the
            // collection.
            base.DrawButtons(cache, useClip);
        }

        /// <summary>
        /// Raised once for every non-right custom button on each paint while the toolbar is shown.
        /// </summary>
        public event DrawOnButton OnDrawOnButton;
        public event SelectedItemChanged OnSelectedChanged;
        /// <summary>
        /// Forwards a combo selection change from any CaptionComboBox to OnSelectedChanged
        /// subscribers.
        /// </summary>
        public virtual void ADFormPainter_OnSelectedChanged(ToolBarActionAndData action, object newValue)
        {
            if (OnSelectedChanged != null)
                OnSelectedChanged(action, newValue);

        }
        public event ButtonChecked OnButtonChecked;
        /// <summary>
        /// извещение всех подписчиков о том, что у кнопки изменилось состояние
        /// </summary>
        /// <param name="button">кнопка</param>
        /// <param name="from">false/true</param>
        /// <param name="to">false/true</param>
        public virtual void butt_OnButtonChecked(ADCaptionButton button, bool from, bool to)
        {
            if (OnButtonChecked != null)
                OnButtonChecked(button, from, to);
        }

        /// <summary>
        /// Delegates to the static ADCaptionButton.GetGroupBound, passing this painter.
        /// </summary>
        public int GetGroupBound(AdSubMenus group, System.Windows.Forms.HorizontalAlignment bound, out bool exists)
        {
            return ADCaptionButton.GetGroupBound(this, group, bound, out exists);
        }
    
        /// <summary>
        /// Returns the list field itself, so changes made through it alter what DrawButtons lays
        /// out.
        /// </summary>
        public IList<ADCaptionButton> CustomButtons
        {
            get 
            {
                return listCustomButtons;
            }
        }

        public IList<ADCaptionButton> SystemButtons
        {
            get
            {
                return listSystemButtons;
            }
        }

        /// <summary>
        /// Delegates to the static ADCaptionButton.GetBoundsForGroup, passing this painter.
        /// </summary>
        public System.Drawing.Rectangle GetBoundsForGroup(AdSubMenus group)
        {
            return ADCaptionButton.GetBoundsForGroup(this, group);
        }

        public Rectangle GetTextBounds()
        {
            return this.TextBounds;
        }


        /// <summary>
        /// This painter has no ADControl to provide and returns null.
        /// </summary>
        public ADControl GetControl()
        {
            return null;
        }
    }
}
