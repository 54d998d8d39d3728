// Stand-in for DevExpress (namespace DevExpress.XtraEditors: forms, containers and editors).
// Written from the project's callers in GUI and DormeVio, not from the maker's code or documentation: only the
// types and members the project uses. Each control derives from the WinForms control that does the same job.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }
    public enum DropDownArrowStyle { Default, Hide, Show, SplitButton }
    public enum SplitFixedPanel { None, Panel1, Panel2 }
    public enum NavigatorButtonsTextLocation { None, Center, End, Begin }

    /// <summary>What every editor has: its settings, its value and the value events.</summary>
    public interface BaseEdit
    {
        object EditValue { get; set; }
        event EventHandler EditValueChanged;
        event ChangingEventHandler EditValueChanging;
    }

    internal static class Look
    {
        /// <summary>The text of HTML-drawn markup (&lt;color=...&gt;, &lt;b&gt;) without its tags.</summary>
        public static string PlainText(string markup)
        {
            return markup == null ? null : System.Text.RegularExpressions.Regex.Replace(markup, "<[^>]*>", "");
        }

        /// <summary>Copies what an AppearanceObject sets onto a WinForms control.</summary>
        public static void Apply(Control c, AppearanceObject a)
        {
            if (a.Options.UseFont) c.Font = a.Font;
            if (a.Options.UseForeColor && !a.ForeColor.IsEmpty) c.ForeColor = a.ForeColor;
            if (a.Options.UseBackColor && !a.BackColor.IsEmpty) c.BackColor = a.BackColor;
        }

        public static ContentAlignment Align(TextOptions t)
        {
            int h = t.HAlignment == HorzAlignment.Center ? 1 : t.HAlignment == HorzAlignment.Far ? 2 : 0;
            int v = t.VAlignment == VertAlignment.Center || t.VAlignment == VertAlignment.Default ? 1 : t.VAlignment == VertAlignment.Bottom ? 2 : 0;
            return (ContentAlignment)(1 << (v * 4 + h));
        }

        public static ContentAlignment Align(ImageLocation l)
        {
            switch (l)
            {
                case ImageLocation.TopCenter: return ContentAlignment.TopCenter;
                case ImageLocation.TopLeft: return ContentAlignment.TopLeft;
                case ImageLocation.TopRight: return ContentAlignment.TopRight;
                case ImageLocation.MiddleLeft: return ContentAlignment.MiddleLeft;
                case ImageLocation.MiddleRight: return ContentAlignment.MiddleRight;
                case ImageLocation.BottomCenter: return ContentAlignment.BottomCenter;
                case ImageLocation.BottomLeft: return ContentAlignment.BottomLeft;
                case ImageLocation.BottomRight: return ContentAlignment.BottomRight;
                default: return ContentAlignment.MiddleCenter;
            }
        }
    }

    public class XtraForm : Form
    {
        public XtraForm() { SetStyle(ControlStyles.ResizeRedraw, true); }
        /// <summary>
        /// LookAndFeel and Appearance are never read by this form, so neither a skin nor appearance
        /// colours and font change how it looks, unlike DevExpress XtraForm, which paints the
        /// window with them.
        /// </summary>
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>The painter of the caption area (FormPainter subclasses set by the project).</summary>
        Skins.XtraForm.FormPainter formPainter;
        /// <summary>The painter of the caption area: what CreateFormBorderPainter gives (subclasses return their own).</summary>
        public virtual Skins.XtraForm.FormPainter FormPainter { get { return formPainter ?? (formPainter = CreateFormBorderPainter()); } protected set { formPainter = value; } }
        protected virtual bool SupportAdvancedTitlePainting { get { return true; } }
        protected virtual Skins.XtraForm.FormPainter CreateFormBorderPainter() { return null; }

        /// <summary>The stand-in has no skinned frame: the painter's caption is a strip at the top of the window (none without painter or border).</summary>
        int CaptionStripHeight { get { return FormBorderStyle == FormBorderStyle.None || FormPainter == null ? 0 : FormPainter.GetCaptionHeight(); } }
        /// <summary>Docked controls lie below the caption strip and above a 4-pixel bottom border that sizes the window.</summary>
        public override Rectangle DisplayRectangle
        {
            get { var r = base.DisplayRectangle; int h = CaptionStripHeight; int b = h > 0 ? 4 : 0; return new Rectangle(r.X, r.Y + h, r.Width, Math.Max(0, r.Height - h - b)); }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (CaptionStripHeight > 0) using (var cache = new Utils.Drawing.GraphicsCache(e.Graphics)) FormPainter.Paint(cache);
        }
        /// <summary>A new border style shows or hides the caption strip: the docked controls are laid out again and the strip drawn.</summary>
        protected override void OnStyleChanged(EventArgs e)
        {
            base.OnStyleChanged(e);
            PerformLayout();
            Invalidate();
        }
        /// <summary>
        /// Mouse on the caption strip goes to the painter; a press it leaves moves the window, as a caption does, and a
        /// press on the bottom border sizes it, as a frame does.
        /// </summary>
        Point dragFrom = Point.Empty;
        bool sizing;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            sizing = CaptionStripHeight > 0 && e.Y >= ClientSize.Height - 4;
            if (CaptionStripHeight > 0 && (sizing || e.Y < CaptionStripHeight && !FormPainter.OnMouseDown(e)) && e.Button == MouseButtons.Left) dragFrom = e.Location;
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragFrom = Point.Empty;
            if (CaptionStripHeight > 0) FormPainter.OnMouseUp(e);
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragFrom != Point.Empty && sizing) { Size = new Size(Width + e.X - dragFrom.X, Height + e.Y - dragFrom.Y); dragFrom = e.Location; }
            else if (dragFrom != Point.Empty) Location = new Point(Left + e.X - dragFrom.X, Top + e.Y - dragFrom.Y);
            else if (CaptionStripHeight > 0) FormPainter.OnMouseMove(e);
            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            if (CaptionStripHeight > 0) FormPainter.OnMouseLeave();
            base.OnMouseLeave(e);
        }
        /// <summary>A window centred on a smaller owner stays on the screen, as Windows keeps it (Mono centres it past the screen's edge).</summary>
        protected override void OnShown(EventArgs e)
        {
            var area = Screen.FromControl(this).WorkingArea;
            if (StartPosition == FormStartPosition.CenterParent)
                Location = new Point(Math.Max(area.X, Math.Min(Left, area.Right - Width)), Math.Max(area.Y, Math.Min(Top, area.Bottom - Height)));
            base.OnShown(e);
        }
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl() { }
        protected virtual AppearanceDefault DefaultAppearance { get { return new AppearanceDefault(ForeColor, BackColor); } }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        /// <summary>
        /// Appearance is never applied here, so its colours and font leave the control as WinForms
        /// shows it, unlike DevExpress XtraUserControl, which takes them on.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>
    /// Every overload hands its arguments to the system MessageBox, so the box is neither skinned
    /// nor styled by any LookAndFeel, unlike DevExpress, which shows its own skinned message form.
    /// </summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) { return MessageBox.Show(text); }
        public static DialogResult Show(string text, string caption) { return MessageBox.Show(text, caption); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) { return MessageBox.Show(text, caption, buttons); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(text, caption, buttons, icon); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) { return MessageBox.Show(text, caption, buttons, icon, defaultButton); }
        public static DialogResult Show(IWin32Window owner, string text) { return MessageBox.Show(owner, text); }
        public static DialogResult Show(IWin32Window owner, string text, string caption) { return MessageBox.Show(owner, text, caption); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) { return MessageBox.Show(owner, text, caption, buttons); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(owner, text, caption, buttons, icon); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) { return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton); }
    }

    public class LabelControl : Label
    {
        LabelAutoSizeMode autoSizeMode;
        public LabelControl()
        {
            AutoSize = true;
            Appearance.Changed += (s, e) => ApplyAppearance();
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public bool AllowHtmlString { get; set; }
        /// <summary>
        /// With AllowHtmlString set, the tags are dropped, so bold and colour markup show as plain
        /// text and Text reads back without them, unlike DevExpress, which draws the formatting and
        /// keeps the markup in Text. Text set before AllowHtmlString is turned on keeps its tags.
        /// </summary>
        public override string Text { get { return base.Text; } set { base.Text = AllowHtmlString ? Look.PlainText(value) : value; } }
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Horizontal || value == LabelAutoSizeMode.Default; FitHeight(); }
        }
        // Vertical: the width stays, the height follows the text (wrapped at the width) and the font.
        void FitHeight()
        {
            if (autoSizeMode == LabelAutoSizeMode.Vertical)
                Height = GetPreferredSize(new Size(Width, 0)).Height;
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnResize(EventArgs e) { base.OnResize(e); FitHeight(); }
        void ApplyAppearance()
        {
            Look.Apply(this, Appearance);
            if (Appearance.Options.UseTextOptions) TextAlign = Look.Align(Appearance.TextOptions);
            if (Appearance.TextOptions.Trimming == Trimming.EllipsisCharacter || Appearance.TextOptions.Trimming == Trimming.EllipsisWord) AutoEllipsis = true;
        }
    }

    public class SimpleButton : Button
    {
        ImageLocation imageLocation;
        public SimpleButton()
        {
            Appearance.Changed += (s, e) => { Look.Apply(this, Appearance); if (Appearance.Options.UseTextOptions) TextAlign = Look.Align(Appearance.TextOptions); };
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public BorderStyles ButtonStyle { get; set; }
        public bool AllowFocus { get { return GetStyle(ControlStyles.Selectable); } set { SetStyle(ControlStyles.Selectable, value); } }
        /// <summary>
        /// AllowHtmlDraw and ButtonStyle are stored and never read, so markup in Text shows with
        /// its tags and the border stays a WinForms one, unlike DevExpress, which draws the markup
        /// formatted.
        /// </summary>
        public bool AllowHtmlDraw { get; set; }
        public ImageLocation ImageLocation
        {
            get { return imageLocation; }
            set
            {
                imageLocation = value;
                ImageAlign = Look.Align(value);
                TextImageRelation = value == ImageLocation.MiddleLeft ? TextImageRelation.ImageBeforeText : value == ImageLocation.MiddleRight ? TextImageRelation.TextBeforeImage : TextImageRelation.Overlay;
            }
        }
    }

    /// <summary>A button that stays pressed: a CheckBox shown as a button; buttons of one GroupIndex in one parent act as radio buttons.</summary>
    public class CheckButton : CheckBox
    {
        int groupIndex = -1;
        public CheckButton()
        {
            base.Appearance = System.Windows.Forms.Appearance.Button;
            TextAlign = ContentAlignment.MiddleCenter;
            Appearance.Changed += (s, e) => Look.Apply(this, Appearance);
        }
        public CheckButton(bool check) : this() { Checked = check; }
        public new AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public BorderStyles ButtonStyle { get; set; }
        public bool AllowFocus { get { return GetStyle(ControlStyles.Selectable); } set { SetStyle(ControlStyles.Selectable, value); } }
        /// <summary>
        /// ImageLocation is only stored here and moves neither image nor text, unlike
        /// SimpleButton's above and unlike DevExpress.
        /// </summary>
        public ImageLocation ImageLocation { get; set; }
        public int GroupIndex { get { return groupIndex; } set { groupIndex = value; AutoCheck = true; } }
        ToolTip tip; string toolTip; bool showToolTips;
        public string ToolTip { get { return toolTip; } set { toolTip = value; UpdateTip(); } }
        public bool ShowToolTips { get { return showToolTips; } set { showToolTips = value; UpdateTip(); } }
        void UpdateTip()
        {
            if (tip == null) tip = new ToolTip();
            tip.SetToolTip(this, showToolTips ? toolTip : null);
        }
        protected override void Dispose(bool disposing) { if (disposing) tip?.Dispose(); base.Dispose(disposing); }
        public void Toggle() { Checked = !Checked; }

        protected override void OnClick(EventArgs e)
        {
            if (groupIndex >= 0 && Checked) { base.OnClick(e); return; }
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && groupIndex >= 0 && Parent != null)
                foreach (Control c in Parent.Controls)
                    if (c != this && c is CheckButton b && b.GroupIndex == groupIndex && b.Checked) b.Checked = false;
            base.OnCheckedChanged(e);
        }
    }

    public class ShowDropDownControlEventArgs : EventArgs
    {
        public ShowDropDownControlEventArgs(IDXDropDownControl control) { DropDownControl = control; }
        public IDXDropDownControl DropDownControl { get; set; }
    }
    public delegate void ShowDropDownControlEventHandler(object sender, ShowDropDownControlEventArgs e);

    /// <summary>A button that opens its DropDownControl (a popup menu) under itself.</summary>
    public class DropDownButton : SimpleButton
    {
        public IDXDropDownControl DropDownControl { get; set; }
        public DropDownArrowStyle DropDownArrowStyle { get; set; }
        public IDXMenuManager MenuManager { get; set; }
        public bool ActAsDropDown { get; set; }
        public event ShowDropDownControlEventHandler ShowDropDownControl;

        /// <summary>
        /// Every click opens the menu unless the arrow is hidden and there is neither ActAsDropDown
        /// nor a DropDownControl, and no arrow is drawn for any DropDownArrowStyle. In DevExpress,
        /// without ActAsDropDown a click on the body raises Click alone, and only the arrow part
        /// opens the drop-down.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (DropDownArrowStyle == DropDownArrowStyle.Hide && !ActAsDropDown && DropDownControl == null) return;
            var args = new ShowDropDownControlEventArgs(DropDownControl);
            ShowDropDownControl?.Invoke(this, args);
            args.DropDownControl?.Show(MenuManager, this, new Point(0, Height));
        }
    }

    /// <summary>A plain panel (BaseDialogForm's button strip).</summary>
    public class XtraPanel : Panel { }

    public class PanelControl : Panel, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        BorderStyles borderStyle;
        public PanelControl()
        {
            Appearance.Changed += (s, e) => Look.Apply(this, Appearance);
            asked = Size;
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public ContentAlignment ContentImageAlignment { get; set; }
        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        // Mono's window can't be less than 1 px and later reports its old size back: a panel set to no width or height
        // keeps it (its window's own reports are let go), and takes its place among its siblings again once it has a size.
        Size asked; bool setting;
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            bool none = asked.Width == 0 || asked.Height == 0;
            asked = new Size(width, height); setting = true;
            try { base.SetBoundsCore(x, y, width, height, specified); } finally { setting = false; }
            if (none && width > 0 && height > 0 && IsHandleCreated) UpdateZOrder();
        }
        protected override void CreateHandle()
        {
            base.CreateHandle();
            if (asked.Width == 0 || asked.Height == 0) Size = asked;
        }
        protected override void WndProc(ref Message m)
        {
            if (m.Msg != 0x47 || setting || (asked.Width > 0 && asked.Height > 0)) base.WndProc(ref m); // WM_WINDOWPOSCHANGED
        }
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        bool showCaption = true; string text = "";
        public GroupControl() { AppearanceCaption.Changed += (s, e) => Look.Apply(this, AppearanceCaption); }
        /// <summary>
        /// Appearance, BorderStyle, CaptionImage and CaptionImagePadding are stored and never read,
        /// so the frame stays GroupBox's and no caption image is drawn, unlike DevExpress
        /// GroupControl. Only AppearanceCaption reaches the control.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public BorderStyles BorderStyle { get; set; }
        public Image CaptionImage { get; set; }
        public Padding CaptionImagePadding { get; set; }
        public bool ShowCaption { get { return showCaption; } set { showCaption = value; base.Text = value ? text : ""; PerformLayout(); } }
        public override string Text { get { return text; } set { text = value ?? ""; base.Text = showCaption ? text : ""; } }
        // With no caption the group paints neither caption nor frame, and its children take its whole client area.
        public override Rectangle DisplayRectangle { get { return showCaption ? base.DisplayRectangle : ClientRectangle; } }
        protected override void OnPaint(PaintEventArgs e) { if (showCaption) base.OnPaint(e); }
    }

    public class SplitContainerControl : SplitContainer
    {
        SplitFixedPanel fixedPanel;
        public bool Horizontal { get { return Orientation == Orientation.Vertical; } set { Orientation = value ? Orientation.Vertical : Orientation.Horizontal; } }
        public new SplitFixedPanel FixedPanel
        {
            get { return fixedPanel; }
            set { fixedPanel = value; base.FixedPanel = value == SplitFixedPanel.Panel1 ? System.Windows.Forms.FixedPanel.Panel1 : value == SplitFixedPanel.Panel2 ? System.Windows.Forms.FixedPanel.Panel2 : System.Windows.Forms.FixedPanel.None; }
        }
        // The position is the fixed panel's size: with Panel2 fixed (the strategy editor's message list under its source) it is Panel2's.
        int Span { get { return Horizontal ? Width : Height; } }
        public int SplitterPosition { get { return fixedPanel == SplitFixedPanel.Panel2 ? Span - SplitterDistance - SplitterWidth : SplitterDistance; } set { if (value > 0) try { SplitterDistance = fixedPanel == SplitFixedPanel.Panel2 ? Span - value - SplitterWidth : value; } catch (InvalidOperationException) { } catch (ArgumentException) { } } }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
    }

    public class SplitterControl : Splitter
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
    }

    public class PopupContainerControl : Panel, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public PopupContainerControl() { Visible = false; }
        public PopupContainerEdit OwnerEdit { get; internal set; }
    }

    public class ProgressBarControl : ProgressBar, BaseEdit
    {
        public ProgressBarControl()
        {
            Properties.PropertiesChanged += (s, e) => { Maximum = Properties.Maximum; Minimum = Properties.Minimum; Step = Properties.Step; };
        }
        public RepositoryItemProgressBar Properties { get; } = new RepositoryItemProgressBar();
        public int Position { get { return Value; } set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); } }
        /// <summary>
        /// EditValueChanged is raised only by the EditValue setter; setting Position or Value
        /// raises nothing, unlike DevExpress, where Position is the edit value and its change is
        /// reported.
        /// </summary>
        public object EditValue { get { return Value; } set { Position = Convert.ToInt32(value); EditValueChanged?.Invoke(this, EventArgs.Empty); } }
        public event EventHandler EditValueChanged;
        /// <summary>
        /// Handlers added to EditValueChanging are dropped, so this event never fires here, unlike
        /// DevExpress, which raises it before the edit value changes.
        /// </summary>
        public event ChangingEventHandler EditValueChanging { add { } remove { } }
        /// <summary>Raised for the title shown over the bar (Properties.ShowTitle): the position, or its percent (PercentView).</summary>
        public event Controls.CustomDisplayTextEventHandler CustomDisplayText;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != 0x000F || !Properties.ShowTitle) return;
            int range = Maximum - Minimum;
            string text = Properties.PercentView ? (range > 0 ? (Value - Minimum) * 100 / range : 0) + "%" : Value.ToString();
            var e = new Controls.CustomDisplayTextEventArgs(Value, text);
            CustomDisplayText?.Invoke(this, e);
            using (var g = CreateGraphics()) TextRenderer.DrawText(g, e.DisplayText, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    public class TextEdit : TextBox, BaseEdit
    {
        object oldValue; bool reverting;
        public TextEdit()
        {
            Properties.PropertiesChanged += (s, e) => ApplyProperties();
            oldValue = Text;
        }
        public virtual RepositoryItemTextEdit Properties { get { return props ?? (props = CreateProperties()); } }
        RepositoryItemTextEdit props;
        protected virtual RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTextEdit(); }
        public IDXMenuManager MenuManager { get; set; }
        /// <summary>
        /// ToolTip is stored and never shown, unlike DevExpress editors and unlike ComboBoxEdit
        /// here, which shows its own.
        /// </summary>
        public string ToolTip { get; set; }
        /// <summary>
        /// Here the getter gives the text, a string. A value set is stored only as
        /// Properties.GetDisplayText of it, so setting the number 5 reads back as the text shown.
        /// DevExpress keeps the object that was set until the user edits it.
        /// </summary>
        public virtual object EditValue { get { return Text; } set { Text = value == null || value is DBNull ? "" : Properties.GetDisplayText(value); } }
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public bool IsEditorActive { get { return Focused; } }
        public bool DoValidate() { var e = new CancelEventArgs(); OnValidating(e); if (!e.Cancel) OnValidated(EventArgs.Empty); return !e.Cancel; }

        protected virtual void ApplyProperties()
        {
            var p = Properties;
            ReadOnly = p.ReadOnly;
            MaxLength = p.MaxLength > 0 ? p.MaxLength : 32767;
            PasswordChar = p.PasswordChar;
            Look.Apply(this, p.Appearance);
            if (p.Appearance.Options.UseTextOptions)
                TextAlign = p.Appearance.TextOptions.HAlignment == HorzAlignment.Center ? HorizontalAlignment.Center : p.Appearance.TextOptions.HAlignment == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (reverting) return;
            var args = new ChangingEventArgs(oldValue, Text);
            EditValueChanging?.Invoke(this, args);
            Properties.RaiseEditValueChanging(this, args);
            if (args.Cancel)
            {
                reverting = true;
                try { Text = Convert.ToString(oldValue); } finally { reverting = false; }
                return;
            }
            oldValue = Text;
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }

        protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); Properties.RaiseKeyDown(this, e); }
        protected override void OnKeyPress(KeyPressEventArgs e) { base.OnKeyPress(e); Properties.RaiseKeyPress(this, e); }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() { Multiline = true; ScrollBars = ScrollBars.Vertical; AcceptsReturn = true; }
        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemMemoEdit(); }
    }

    /// <summary>A text box with buttons beside it; a click on a button raises ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
        public ButtonEdit()
        {
            Controls.Add(buttonPanel);
            BuildButtons();
        }
        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemButtonEdit(); }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            if (Properties.TextEditStyle != TextEditStyles.Standard) ReadOnly = true;
            BuildButtons();
        }

        void BuildButtons()
        {
            if (buttonPanel == null) return;
            buttonPanel.Controls.Clear();
            foreach (EditorButton b in Properties.Buttons)
            {
                if (!b.Visible) continue;
                var btn = new Button { Text = string.IsNullOrEmpty(b.Caption) ? ButtonText(b.Kind) : b.Caption, Image = b.Image, Enabled = b.Enabled, Width = b.Width > 0 ? b.Width : 18, Height = Math.Max(ClientSize.Height, 16), Margin = Padding.Empty, FlatStyle = FlatStyle.Flat, TabStop = false };
                btn.Click += (s, e) => PerformClick(b);
                buttonPanel.Controls.Add(btn);
            }
        }

        static string ButtonText(ButtonPredefines kind)
        {
            switch (kind)
            {
                case ButtonPredefines.Combo: case ButtonPredefines.DropDown: case ButtonPredefines.Down: return "\u25BE";
                case ButtonPredefines.Close: case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "\u00D7";
                case ButtonPredefines.Left: return "\u25C2";
                case ButtonPredefines.Right: return "\u25B8";
                case ButtonPredefines.Up: case ButtonPredefines.SpinUp: return "\u25B4";
                case ButtonPredefines.Plus: return "+";
                case ButtonPredefines.Minus: return "-";
                case ButtonPredefines.Glyph: return "";
                default: return "\u2026";
            }
        }

        public void PerformClick(EditorButton button)
        {
            var e = new ButtonPressedEventArgs(button);
            ButtonPressed?.Invoke(this, e);
            ButtonClick?.Invoke(this, e);
            Properties.RaiseButtonClick(this, button);
            OnButtonClick(button);
        }

        protected virtual void OnButtonClick(EditorButton button) { }
    }

    /// <summary>A button editor with a drop-down part: ShowPopup/ClosePopup raise the popup events.</summary>
    public class PopupBaseEdit : ButtonEdit
    {
        public new RepositoryItemPopupBase Properties { get { return (RepositoryItemPopupBase)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemPopupBase(); }
        public bool IsPopupOpen { get; protected set; }
        public event EventHandler Popup;
        public event CancelEventHandler QueryPopUp;
        public event CancelEventHandler QueryCloseUp;
        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;

        protected override void OnButtonClick(EditorButton button)
        {
            if (button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown) ShowPopup();
        }

        public virtual void ShowPopup()
        {
            var q = new CancelEventArgs();
            QueryPopUp?.Invoke(this, q);
            if (q.Cancel || !Properties.RaiseQueryPopUp(this)) return;
            IsPopupOpen = true;
            Popup?.Invoke(this, EventArgs.Empty);
            Properties.RaisePopup(this);
            ShowPopupCore();
        }

        protected virtual void ShowPopupCore() { }

        public virtual void ClosePopup() { ClosePopup(PopupCloseMode.Normal); }

        protected void ClosePopup(PopupCloseMode mode)
        {
            if (!IsPopupOpen) return;
            var q = new CancelEventArgs();
            QueryCloseUp?.Invoke(this, q);
            if (q.Cancel) return;
            IsPopupOpen = false;
            var e = new CloseUpEventArgs(EditValue, mode != PopupCloseMode.Cancel, mode);
            CloseUp?.Invoke(this, e);
            Properties.RaiseCloseUp(this, e);
            if (e.AcceptValue && !Equals(e.Value, EditValue)) EditValue = e.Value;
            OnPopupClosed(mode);
            var c = new ClosedEventArgs(mode);
            Closed?.Invoke(this, c);
            Properties.RaiseClosed(this, c);
        }

        protected virtual void OnPopupClosed(PopupCloseMode closeMode) { }
    }

    /// <summary>Editor whose popup shows a PopupContainerControl under it.</summary>
    public class PopupContainerEdit : PopupBaseEdit
    {
        ToolStripDropDown dropDown;
        public new RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemPopupContainerEdit(); }

        protected override void ShowPopupCore()
        {
            var pc = Properties.PopupControl;
            if (pc == null) return;
            pc.OwnerEdit = this;
            pc.Visible = true;
            var host = new ToolStripControlHost(pc) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = pc.Size };
            dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(host);
            dropDown.Closed += (s, e) => ClosePopup(e.CloseReason == ToolStripDropDownCloseReason.Keyboard ? PopupCloseMode.Cancel : PopupCloseMode.Normal);
            dropDown.Show(this, new Point(0, Height));
        }

        public override void ClosePopup()
        {
            var d = dropDown; dropDown = null;
            d?.Close();
            base.ClosePopup();
        }
    }

    public class DateEdit : PopupBaseEdit
    {
        DateTime? value;
        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemDateEdit(); }
        public DateTime DateTime { get { return (DateTime?)EditValue ?? DateTime.MinValue; } set { EditValue = value; } }
        public event EventHandler DateTimeChanged;
        /// <summary>A date typed over the shown one counts; text that is no date leaves the last good date.</summary>
        public override object EditValue
        {
            get { return Text == Shown || !DateTime.TryParse(Text, out var p) ? (object)value : p; }
            set
            {
                if (value == null || value is DBNull) this.value = null;
                else if (value is DateTime d) this.value = d;
                else if (DateTime.TryParse(Convert.ToString(value), out var p)) this.value = p;
                Text = Shown;
                DateTimeChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        string Shown { get { return value.HasValue ? Properties.GetDisplayText(value.Value) : ""; } }

        /// <summary>Leaving the box takes the typed date, or shows the last good one again.</summary>
        protected override void OnValidated(EventArgs e) { if (Text != Shown) EditValue = EditValue; base.OnValidated(e); }

        protected override void ShowPopupCore()
        {
            var cal = new MonthCalendar { MaxSelectionCount = 1 };
            if (value.HasValue) cal.SetDate(value.Value);
            var dd = new ToolStripDropDown { Padding = Padding.Empty };
            dd.Items.Add(new ToolStripControlHost(cal) { Margin = Padding.Empty });
            cal.DateSelected += (s, e) => { EditValue = e.Start.Date + (value ?? DateTime.Today).TimeOfDay; dd.Close(); };
            dd.Closed += (s, e) => ClosePopup(PopupCloseMode.Normal);
            dd.Show(this, new Point(0, Height));
        }
    }

    public class TimeEdit : ButtonEdit
    {
        DateTime time = DateTime.Today;
        public new RepositoryItemTimeEdit Properties { get { return (RepositoryItemTimeEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTimeEdit(); }
        /// <summary>A time typed over the shown one counts; text that is no time leaves the last good time.</summary>
        public DateTime Time { get { return Text == Shown || !DateTime.TryParse(Text, out var p) ? time : p; } set { EditValue = value; } }
        public override object EditValue
        {
            get { return Time; }
            set
            {
                if (value is DateTime d) time = d;
                else if (value is TimeSpan t) time = DateTime.Today + t;
                else if (DateTime.TryParse(Convert.ToString(value), out var p)) time = p;
                Text = Shown;
            }
        }
        string Shown { get { return string.IsNullOrEmpty(Properties.DisplayFormat.FormatString) ? time.ToString("HH:mm:ss") : Properties.GetDisplayText(time); } }

        /// <summary>Leaving the box takes the typed value, or shows the last good one again.</summary>
        protected override void OnValidated(EventArgs e) { EditValue = EditValue; base.OnValidated(e); }
    }

    public class TimeSpanEdit : TimeEdit
    {
        TimeSpan span;
        public new RepositoryItemTimeSpanEdit Properties { get { return (RepositoryItemTimeSpanEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTimeSpanEdit(); }
        public TimeSpan TimeSpan { get { return Text == span.ToString() || !TimeSpan.TryParse(Text, out var p) ? span : p; } set { EditValue = value; } }
        public override object EditValue
        {
            get { return TimeSpan; }
            set
            {
                if (value is TimeSpan t) span = t;
                else if (value is DateTime d) span = d.TimeOfDay;
                else if (TimeSpan.TryParse(Convert.ToString(value), out var p)) span = p;
                Text = span.ToString();
            }
        }
    }

    public class ComboBoxEdit : ComboBox, BaseEdit
    {
        bool syncing;
        public ComboBoxEdit()
        {
            Properties.PropertiesChanged += (s, e) => ApplyProperties();
            ApplyProperties();
        }
        public virtual RepositoryItemComboBox Properties { get { return props ?? (props = CreateProperties()); } }
        RepositoryItemComboBox props;
        protected virtual RepositoryItemComboBox CreateProperties() { return new RepositoryItemComboBox(); }
        public IDXMenuManager MenuManager { get; set; }
        ToolTip tip; string toolTip, toolTipTitle;
        /// <summary>Hint shown over the editor, under ToolTipTitle.</summary>
        public string ToolTip { get { return toolTip; } set { toolTip = value; UpdateTip(); } }
        public string ToolTipTitle { get { return toolTipTitle; } set { toolTipTitle = value; UpdateTip(); } }
        void UpdateTip()
        {
            if (tip == null) tip = new ToolTip();
            tip.ToolTipTitle = toolTipTitle ?? "";
            tip.SetToolTip(this, toolTip);
        }
        public bool IsPopupOpen { get { return DroppedDown; } }
        public new virtual object SelectedItem { get { return base.SelectedItem; } set { base.SelectedItem = value; } }
        /// <summary>The drop-down window (the WinForms combo box has none of its own: null).</summary>
        protected Control PopupForm { get { return null; } }
        public virtual object EditValue
        {
            get { return SelectedItem ?? Text; }
            set
            {
                int i = value == null ? -1 : Items.IndexOf(value);
                if (i >= 0) SelectedIndex = i;
                else { SelectedIndex = -1; Text = value == null || value is DBNull ? "" : Convert.ToString(value); }
            }
        }
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event EventHandler Popup;
        public event EventHandler BeforePopup;
        public event CancelEventHandler QueryPopUp;
        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;
        public event ButtonPressedEventHandler ButtonClick;

        protected virtual void ApplyProperties()
        {
            if (syncing) return;
            syncing = true;
            try
            {
                var p = Properties;
                var sel = SelectedItem;
                BeginUpdate();
                Items.Clear();
                foreach (var o in p.Items) if (o != null) Items.Add(o);
                EndUpdate();
                if (sel != null && Items.Contains(sel)) SelectedItem = sel;
                DropDownStyle = p.TextEditStyle == TextEditStyles.Standard && !p.ReadOnly ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                MaxDropDownItems = Math.Max(1, p.DropDownRows);
                DrawMode = p.HasMeasureItem ? DrawMode.OwnerDrawVariable : DrawMode.Normal;
                Look.Apply(this, p.Appearance);
            }
            finally { syncing = false; }
        }

        protected override void OnDropDown(EventArgs e)
        {
            var q = new CancelEventArgs();
            QueryPopUp?.Invoke(this, q);
            if (q.Cancel || !Properties.RaiseQueryPopUp(this)) { BeginInvoke((Action)(() => DroppedDown = false)); return; }
            BeforePopup?.Invoke(this, EventArgs.Empty);
            base.OnDropDown(e);
            Popup?.Invoke(this, EventArgs.Empty);
            Properties.RaisePopup(this);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            var args = new CloseUpEventArgs(EditValue, true);
            OnPopupClosing(args);
            CloseUp?.Invoke(this, args);
            Properties.RaiseCloseUp(this, args);
            var c = new ClosedEventArgs(PopupCloseMode.Normal);
            Closed?.Invoke(this, c);
            Properties.RaiseClosed(this, c);
        }

        protected virtual void OnPopupClosing(CloseUpEventArgs e) { }

        protected override void OnMeasureItem(MeasureItemEventArgs e) { base.OnMeasureItem(e); Properties.RaiseMeasureItem(this, e); }

        // Owner-drawn (variable height) when MeasureItem is handled: the item text on the standard background.
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0) TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            e.DrawFocusRectangle();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            Properties.RaiseSelectedIndexChanged(this);
            RaiseValueChanged();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (SelectedIndex < 0) RaiseValueChanged();
        }

        void RaiseValueChanged()
        {
            if (syncing) return;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }

        public void ShowPopup() { DroppedDown = true; }
        public void ClosePopup() { DroppedDown = false; }
        public void PerformClick(EditorButton button) { ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button)); Properties.RaiseButtonClick(this, button); }
        public void RaiseEditValueChanging(ChangingEventArgs e) { EditValueChanging?.Invoke(this, e); }
    }

    public class MRUEdit : ComboBoxEdit
    {
        public new RepositoryItemMRUEdit Properties { get { return (RepositoryItemMRUEdit)base.Properties; } }
        protected override RepositoryItemComboBox CreateProperties() { return new RepositoryItemMRUEdit(); }
        protected virtual void OnPopupClosed(PopupCloseMode closeMode) { }
        protected virtual void OnEditorKeyDown(KeyEventArgs e) { }
        protected override void OnKeyDown(KeyEventArgs e) { OnEditorKeyDown(e); if (!e.Handled) base.OnKeyDown(e); }
        protected override void OnDropDownClosed(EventArgs e) { base.OnDropDownClosed(e); OnPopupClosed(PopupCloseMode.Normal); }
    }

    public class FontEdit : ComboBoxEdit
    {
        public new RepositoryItemFontEdit Properties { get { return (RepositoryItemFontEdit)base.Properties; } }
        protected override RepositoryItemComboBox CreateProperties() { return new RepositoryItemFontEdit(); }
    }

    /// <summary>A colour picker: a button editor whose popup is the system colour dialog.</summary>
    public class ColorEdit : PopupBaseEdit
    {
        Color color = Color.Black;
        public new RepositoryItemColorEdit Properties { get { return (RepositoryItemColorEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemColorEdit(); }
        public Color Color { get { return color; } set { EditValue = value; } }
        public override object EditValue
        {
            get { return color; }
            set
            {
                color = value is Color c ? c : value is int i ? Color.FromArgb(i) : Color.Empty;
                BackColor = color.IsEmpty ? SystemColors.Window : Color.FromArgb(255, color);
                Text = color.IsNamedColor ? color.Name : color.IsEmpty ? "" : $"{color.R}, {color.G}, {color.B}";
            }
        }
        protected override void ShowPopupCore()
        {
            using (var d = new ColorDialog { Color = color, FullOpen = true })
            {
                var ok = d.ShowDialog(FindForm()) == DialogResult.OK;
                if (ok) EditValue = d.Color;
                ClosePopup(ok ? PopupCloseMode.Normal : PopupCloseMode.Cancel);
            }
        }
    }

    public class LookUpEditBase : PopupBaseEdit
    {
        object value;
        public new RepositoryItemLookUpEditBase Properties { get { return (RepositoryItemLookUpEditBase)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemLookUpEditBase(); }
        public override object EditValue
        {
            get { return value; }
            set { this.value = value; Text = Properties.GetDisplayText(value); }
        }

        /// <summary>A drop-down of the rows of DataSource (DisplayMember); picking one sets EditValue to its ValueMember.</summary>
        protected override void ShowPopupCore()
        {
            var list = RepositoryItemLookUpEditBase.ListFromSource(Properties.DataSource);
            if (list == null) return;
            var props = ListBindingHelper.GetListItemProperties(list);
            var vp = string.IsNullOrEmpty(Properties.ValueField) ? null : props.Find(Properties.ValueField, true);
            var dp = string.IsNullOrEmpty(Properties.DisplayField) ? null : props.Find(Properties.DisplayField, true);
            var menu = new ContextMenuStrip();
            foreach (var row in list)
            {
                var r = row;
                var item = new ToolStripMenuItem(dp == null ? Convert.ToString(r) : Convert.ToString(dp.GetValue(r)));
                item.Click += (s, e) => EditValue = vp == null ? r : vp.GetValue(r);
                menu.Items.Add(item);
            }
            menu.Closed += (s, e) => ClosePopup(PopupCloseMode.Normal);
            menu.Show(this, new Point(0, Height));
        }
    }

    public class LookUpEdit : LookUpEditBase
    {
        public new RepositoryItemLookUpEdit Properties { get { return (RepositoryItemLookUpEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemLookUpEdit(); }
    }

    public class GridLookUpEdit : LookUpEditBase
    {
        public new RepositoryItemGridLookUpEdit Properties { get { return (RepositoryItemGridLookUpEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemGridLookUpEdit(); }
    }

    /// <summary>An editor whose popup shows Properties.TreeList in a popup form (PopupWindow, made when first asked for).</summary>
    public class TreeListLookUpEdit : LookUpEditBase, IPopupControl
    {
        TreeListLookUpEditPopupForm popupForm;
        public new RepositoryItemTreeListLookUpEdit Properties { get { return (RepositoryItemTreeListLookUpEdit)base.Properties; } }
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTreeListLookUpEdit(); }
        public Form PopupWindow { get { return popupForm ?? (popupForm = new TreeListLookUpEditPopupForm(this)); } }

        protected override void ShowPopupCore()
        {
            var f = PopupWindow;
            f.Location = PointToScreen(new Point(0, Height));
            f.Show(FindForm());
        }

        protected override void OnPopupClosed(PopupCloseMode closeMode) { popupForm?.Hide(); }
    }

    /// <summary>The popup form of a TreeListLookUpEdit: the tree over a strip with a close button and an OK button.</summary>
    public class TreeListLookUpEditPopupForm : Form
    {
        internal TreeListLookUpEditPopupForm(TreeListLookUpEdit owner)
        {
            FormBorderStyle = FormBorderStyle.None; ShowInTaskbar = false; StartPosition = FormStartPosition.Manual;
            Size = new Size(Math.Max(owner.Width, 250), 250);
            var tree = owner.Properties.TreeList;
            if (tree != null)
            {
                tree.Parent?.Controls.Remove(tree);
                tree.Bounds = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height - 30);
                tree.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
                tree.Visible = true;
                Controls.Add(tree);
            }
            var close = new CloseButton { Text = "X", Size = new Size(24, 24), Location = new Point(3, ClientSize.Height - 27), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            close.Click += (s, e) => owner.ClosePopup();
            var ok = new SimpleButton { Text = "OK", Size = new Size(75, 24), Location = new Point(ClientSize.Width - 78, ClientSize.Height - 27), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            ok.Click += (s, e) => owner.ClosePopup();
            Controls.Add(close); Controls.Add(ok);
            Deactivate += (s, e) => owner.ClosePopup();
        }
    }

    /// <summary>The close button of a popup form.</summary>
    public class CloseButton : SimpleButton { }

    public class SpinEdit : NumericUpDown, BaseEdit
    {
        decimal oldValue;
        public SpinEdit()
        {
            Properties.PropertiesChanged += (s, e) => ApplyProperties();
            ApplyProperties();
        }
        public RepositoryItemSpinEdit Properties { get; } = new RepositoryItemSpinEdit();
        public IDXMenuManager MenuManager { get; set; }
        public string ToolTip { get; set; }
        /// <summary>
        /// DoValidate here only takes in the typed text and returns true whatever happens, without
        /// raising Validating or Validated. In DevExpress it runs validation and returns false when
        /// a handler cancels it.
        /// </summary>
        public bool DoValidate() { ValidateEditText(); return true; }
        public object EditValue
        {
            get { return Value; }
            set
            {
                decimal d = 0;
                if (value != null && !(value is DBNull)) try { d = Convert.ToDecimal(value); } catch (Exception) { }
                Value = Math.Max(Minimum, Math.Min(Maximum, d));
            }
        }
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        void ApplyProperties()
        {
            var p = Properties;
            // Equal MinValue and MaxValue (0, 0) mean "no limits".
            if (p.MaxValue == p.MinValue) { Minimum = decimal.MinValue; Maximum = decimal.MaxValue; }
            else { Minimum = p.MinValue; Maximum = p.MaxValue; }
            Increment = p.Increment;
            DecimalPlaces = p.IsFloatValue ? DecimalsOf(p) : 0;
            ReadOnly = p.ReadOnly;
            Look.Apply(this, p.Appearance);
        }

        static int DecimalsOf(RepositoryItemSpinEdit p)
        {
            var mask = p.Mask.EditMask ?? "";
            int dot = mask.IndexOf('.');
            if (dot >= 0) return Math.Min(10, mask.Length - dot - 1);
            if (mask.Length > 1 && (mask[0] == 'n' || mask[0] == 'N' || mask[0] == 'f' || mask[0] == 'F') && int.TryParse(mask.Substring(1), out var n)) return Math.Min(10, n);
            int inc = 0; var s = p.Increment.ToString(System.Globalization.CultureInfo.InvariantCulture);
            int d2 = s.IndexOf('.');
            if (d2 >= 0) inc = s.TrimEnd('0').Length - d2 - 1;
            return Math.Max(2, inc);
        }

        protected override void UpdateEditText()
        {
            base.UpdateEditText();
            // a text set equal to the shown one raises no TextChanged, which would clear the flag: left set,
            // the next typed text was taken for this one's and never became the value
            ChangingText = false;
        }

        protected override void OnValueChanged(EventArgs e)
        {
            var args = new ChangingEventArgs(oldValue, Value);
            EditValueChanging?.Invoke(this, args);
            Properties.RaiseEditValueChanging(this, args);
            if (args.Cancel) { Value = oldValue; return; }
            oldValue = Value;
            // the text shows the new value before the change is told (NumericUpDown writes it after)
            if (!UserEdit) UpdateEditText();
            base.OnValueChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }
    }

    public class CheckEdit : CheckBox, BaseEdit
    {
        public CheckEdit()
        {
            Properties.PropertiesChanged += (s, e) => ApplyProperties();
        }
        public virtual RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
        public IDXMenuManager MenuManager { get; set; }
        public bool AutoSizeInLayoutControl { get; set; }
        public string ToolTip { get; set; }
        /// <summary>
        /// Any true bool checks the box even when ValueChecked is not a bool. An indeterminate box
        /// reads back as ValueChecked, since CheckBox.Checked is true then, and never as a grayed
        /// value. DevExpress matches the value against ValueChecked, ValueUnchecked and
        /// ValueGrayed, and gives ValueGrayed for the third state.
        /// </summary>
        public object EditValue
        {
            get { return Checked ? Properties.ValueChecked : Properties.ValueUnchecked; }
            set { Checked = Equals(value, Properties.ValueChecked) || (value is bool b && b); }
        }
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        void ApplyProperties()
        {
            var p = Properties;
            // With AllowHtmlDraw set, the caption's tags are dropped and the text is shown plain,
            // unlike DevExpress, which draws the markup formatted.
            if (!string.IsNullOrEmpty(p.Caption)) Text = p.AllowHtmlDraw == DefaultBoolean.True ? Look.PlainText(p.Caption) : p.Caption;
            AutoCheck = !p.ReadOnly;
            Look.Apply(this, p.Appearance);
        }

        protected override void OnClick(EventArgs e)
        {
            // Radio-style check edits of one group: a click on a checked one keeps it checked.
            if (Properties.CheckStyle == CheckStyles.Radio && Checked && Properties.RadioGroupIndex >= 0) return;
            var args = new ChangingEventArgs(Checked, !Checked);
            EditValueChanging?.Invoke(this, args);
            Properties.RaiseEditValueChanging(this, args);
            if (args.Cancel) return;
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && Properties.RadioGroupIndex >= 0 && Parent != null)
                foreach (Control c in Parent.Controls)
                    if (c != this && c is CheckEdit ce && ce.Properties.RadioGroupIndex == Properties.RadioGroupIndex && ce.Checked) ce.Checked = false;
            base.OnCheckedChanged(e);
            Properties.RaiseCheckedChanged(this);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }

        protected override void OnCheckStateChanged(EventArgs e) { base.OnCheckStateChanged(e); Properties.RaiseCheckStateChanged(this); }
    }

    /// <summary>Radio buttons for Properties.Items, laid out in a row or a column.</summary>
    public class RadioGroup : FlowLayoutPanel, BaseEdit
    {
        int selectedIndex = -1; bool building;
        public RadioGroup()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            Properties.PropertiesChanged += (s, e) => Build();
        }
        public RepositoryItemRadioGroup Properties { get; } = new RepositoryItemRadioGroup();
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                building = true;
                for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == value;
                building = false;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                Properties.RaiseSelectedIndexChanged(this);
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public object EditValue
        {
            get { return selectedIndex >= 0 && selectedIndex < Properties.Items.Count ? Properties.Items[selectedIndex].Value : null; }
            set
            {
                for (int i = 0; i < Properties.Items.Count; i++) if (Equals(Properties.Items[i].Value, value)) { SelectedIndex = i; return; }
                SelectedIndex = -1;
            }
        }
        public event EventHandler SelectedIndexChanged;
        public event EventHandler EditValueChanged;
        /// <summary>
        /// EditValueChanging handlers are dropped, so the event never fires and a selection can't
        /// be cancelled, unlike DevExpress RadioGroup, which raises it before the selection
        /// changes.
        /// </summary>
        public event ChangingEventHandler EditValueChanging { add { } remove { } }

        void Build()
        {
            building = true;
            Controls.Clear();
            FlowDirection = Properties.Columns > 1 || Properties.Columns == 0 && Width > Height * 2 ? FlowDirection.LeftToRight : FlowDirection.TopDown;
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                var rb = new RadioButton { Text = Properties.Items[i].Description, AutoSize = true, Enabled = Properties.Items[i].Enabled, Checked = i == selectedIndex };
                rb.CheckedChanged += (s, e) => { if (!building && rb.Checked) SelectedIndex = index; };
                Controls.Add(rb);
            }
            building = false;
        }
    }

    public class PictureEdit : PictureBox, BaseEdit
    {
        public PictureEdit() { SizeMode = PictureBoxSizeMode.Zoom; }
        public RepositoryItemPictureEdit Properties { get; } = new RepositoryItemPictureEdit();
        public ScrollBarStub HScrollBar { get; } = new ScrollBarStub();
        public float HorizontalScrollPosition { get; set; }
        public float VerticalScrollPosition { get; set; }

        /// <summary>The image point under a point of the control (zoomed picture, centred).</summary>
        public Point ViewportToImage(Point p)
        {
            if (Image == null || Width == 0 || Height == 0) return p;
            float scale = Math.Min((float)ClientSize.Width / Image.Width, (float)ClientSize.Height / Image.Height);
            if (scale <= 0) return p;
            float ox = (ClientSize.Width - Image.Width * scale) / 2, oy = (ClientSize.Height - Image.Height * scale) / 2;
            return new Point((int)((p.X - ox) / scale), (int)((p.Y - oy) / scale));
        }
        public ScrollBarStub VScrollBar { get; } = new ScrollBarStub();
        public object EditValue
        {
            get { return Image; }
            set { Image = value as Image ?? (value is byte[] b ? Image.FromStream(new System.IO.MemoryStream(b)) : null); EditValueChanged?.Invoke(this, EventArgs.Empty); }
        }
        public event EventHandler EditValueChanged;
        /// <summary>
        /// EditValueChanging never fires here, because its handlers are dropped. DevExpress editors
        /// raise it before a new value is taken.
        /// </summary>
        public event ChangingEventHandler EditValueChanging { add { } remove { } }
    }

    /// <summary>Scroll bar of a picture editor (the picture box has none; update brackets do nothing).</summary>
    public class ScrollBarStub
    {
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public int Value { get; set; }
    }

    public class TrackBarControl : TrackBar, BaseEdit
    {
        public TrackBarControl()
        {
            Properties.PropertiesChanged += (s, e) => { Maximum = Properties.Maximum; Minimum = Properties.Minimum; TickFrequency = Properties.TickFrequency; };
        }
        public RepositoryItemTrackBar Properties { get; } = new RepositoryItemTrackBar();
        public object EditValue { get { return Value; } set { Value = Math.Max(Minimum, Math.Min(Maximum, Convert.ToInt32(value))); } }
        public event EventHandler EditValueChanged;
        /// <summary>
        /// EditValueChanging handlers are dropped, so moving the thumb can't be cancelled, unlike
        /// DevExpress TrackBarControl, which raises that event before the value changes.
        /// </summary>
        public event ChangingEventHandler EditValueChanging { add { } remove { } }
        protected override void OnValueChanged(EventArgs e) { base.OnValueChanged(e); EditValueChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        /// <summary>
        /// Appearance and LookAndFeel are never applied to the list, so it keeps the look WinForms
        /// gives it, unlike DevExpress ListBoxControl.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
    }

    public class CheckedListBoxItemCollection : System.Collections.ObjectModel.Collection<CheckedListBoxItem>
    {
        internal event EventHandler Changed;
        int updates;
        public void BeginUpdate() { updates++; }
        public void EndUpdate() { if (--updates <= 0) { updates = 0; Changed?.Invoke(this, EventArgs.Empty); } }
        public void AddRange(CheckedListBoxItem[] items) { foreach (var i in items) Add(i); }
        public int Add(object value) { Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value)); return Count - 1; }
        void Fire() { if (updates == 0) Changed?.Invoke(this, EventArgs.Empty); }
        protected override void InsertItem(int index, CheckedListBoxItem item) { base.InsertItem(index, item); Fire(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Fire(); }
        protected override void ClearItems() { base.ClearItems(); Fire(); }
    }

    public class CheckedListBoxControl : CheckedListBox
    {
        bool building;
        public CheckedListBoxControl()
        {
            CheckOnClick = true;
            Items.Changed += (s, e) => Build();
        }
        public new CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        void Build()
        {
            building = true;
            base.Items.Clear();
            foreach (var i in Items) base.Items.Add(i, i.CheckState);
            building = false;
        }
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            if (!building && ice.Index >= 0 && ice.Index < Items.Count) Items[ice.Index].CheckState = ice.NewValue;
        }
    }

    public class NavigatorCustomButton
    {
        public NavigatorCustomButton() { }
        public NavigatorCustomButton(int buttonIndex, int imageIndex, bool enabled, bool visible, string hint, object tag)
        { ButtonIndex = buttonIndex; ImageIndex = imageIndex; Enabled = enabled; Visible = visible; Hint = hint; Tag = tag; }
        public int ButtonIndex { get; set; }
        public int ImageIndex { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public string Hint { get; set; }
        public object Tag { get; set; }
    }
}
