// Stand-in for DevExpress (namespaces DevExpress.XtraTab*, DevExpress.XtraWizard).
// Written from the project's callers in GUI and DormeVio, not from the maker's code or documentation: only the
// types and members the project uses. Tab controls derive from the WinForms TabControl/TabPage; the wizard is a panel
// that shows one page at a time with Back/Next/Finish/Cancel buttons, the page's title (and description) in a band
// above it; a welcome or completion page draws its introduction or finish text at its top and its proceed text at its foot.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraTab
{
    /// <summary>
    /// Tab pages are kept in the control's own ordered list, and only those with PageVisible true
    /// are mirrored into the WinForms TabPages. Each shown page is inserted at the position that
    /// matches its place in that full list. Selection is reported through the WinForms Selecting
    /// and SelectedIndexChanged overrides, and the image list is rebuilt from the shown pages each
    /// time. The wizard holds a selected index. Go raises SelectedPageChanging, which may cancel
    /// the move or redirect it to another page, and ShowSelected then makes only that page visible
    /// and UpdateButtons sets each button's state and the Next or Finish caption.
    /// </summary>
    public enum TabOrientation { Default, Horizontal, Vertical }
    public enum TabHeaderLocation { Top, Bottom, Left, Right }
    public enum TabButtonShowMode { Default, Always, WhenNeeded, Never }
    public enum TabPageImagePosition { Default, Near, Far, Center }
    public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InAllTabPageHeaders, InActiveTabPageAndTabControlHeader, InAllTabPagesAndTabControlHeader, InTabControlHeader, InActiveTabPageHeaderAndOnMouseHover }

    public interface IXtraTabPage
    {
        string Text { get; }
        Image Image { get; }
        bool PageVisible { get; }
    }

    public class PageAppearance
    {
        public AppearanceObject Header { get; } = new AppearanceObject();
        public AppearanceObject PageClient { get; } = new AppearanceObject();
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class TabPageChangingEventArgs : TabPageChangedEventArgs
    {
        public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page) { }
        public bool Cancel { get; set; }
    }
    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);

    /// <summary>A page; PageVisible false takes it out of the tab strip and back in at its place.</summary>
    public class XtraTabPage : TabPage, IXtraTabPage
    {
        bool pageVisible = true; Image image;
        public XtraTabPage() { Appearance.PageClient.Changed += (s, e) => { if (!Appearance.PageClient.BackColor.IsEmpty) BackColor = Appearance.PageClient.BackColor; }; }
        public PageAppearance Appearance { get; } = new PageAppearance();
        public Image Image { get { return image; } set { image = value; (Parent as XtraTabControl)?.UpdateImages(); } }
        /// <summary>
        /// ShowCloseButton and ImagePadding are only stored here and change nothing on screen,
        /// whereas DevExpress uses them for a page header's close button and the spacing around its
        /// image.
        /// </summary>
        public DefaultBoolean ShowCloseButton { get; set; }
        public Padding ImagePadding { get; set; }
        internal XtraTabControl OwnerControl { get; set; }
        public XtraTabControl TabControl { get { return OwnerControl ?? Parent as XtraTabControl; } }
        public bool PageVisible
        {
            get { return pageVisible; }
            set
            {
                if (pageVisible == value) return;
                pageVisible = value;
                OwnerControl?.UpdateVisibility(this);
            }
        }
    }

    public class XtraTabPageCollection : IEnumerable<XtraTabPage>, IEnumerable
    {
        readonly XtraTabControl owner;
        internal readonly List<XtraTabPage> all = new List<XtraTabPage>();
        internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
        public int Count { get { return all.Count; } }
        public XtraTabPage this[int index] { get { return all[index]; } }
        public XtraTabPage Add() { var p = new XtraTabPage(); Add(p); return p; }
        public XtraTabPage Add(string text) { var p = new XtraTabPage { Text = text }; Add(p); return p; }
        public void Add(XtraTabPage page) { Insert(all.Count, page); }
        public void AddRange(XtraTabPage[] pages) { foreach (var p in pages) Add(p); }
        public void Insert(int index, XtraTabPage page)
        {
            if (all.Contains(page)) return;
            all.Insert(Math.Max(0, Math.Min(index, all.Count)), page);
            page.OwnerControl = owner;
            owner.UpdateVisibility(page);
        }
        public void Remove(XtraTabPage page)
        {
            if (!all.Remove(page)) return;
            owner.RemoveShown(page);
            page.OwnerControl = null;
        }
        public void RemoveAt(int index) { Remove(all[index]); }
        public void Clear() { foreach (var p in all.ToArray()) Remove(p); }
        public bool Contains(XtraTabPage page) { return all.Contains(page); }
        public int IndexOf(XtraTabPage page) { return all.IndexOf(page); }
        public IEnumerator<XtraTabPage> GetEnumerator() { return all.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return all.GetEnumerator(); }
    }

    /// <summary>Tab control; SelectedPageChanging may cancel a switch.</summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        XtraTabPage lastSelected; bool showTabHeader = true;
        readonly ImageList images = new ImageList();
        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
            ImageList = images;
            // Only the header font is taken from AppearancePage.Header, and it is set as the whole
            // control's Font, so WinForms passes it on to pages without a font of their own. Other
            // header settings, such as colors, have no effect here, unlike DevExpress, which draws
            // the headers with them.
            AppearancePage.Header.Changed += (s, e) => { if (AppearancePage.Header.Options.UseFont) Font = AppearancePage.Header.Font; };
        }
        public new XtraTabPageCollection TabPages { get; }
        public PageAppearance AppearancePage { get; } = new PageAppearance();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        /// <summary>
        /// This property and the four after it are only stored, and the stub draws nothing from
        /// them, whereas DevExpress uses them for the border, the header fill, the orientation, the
        /// header buttons and the image position.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
        public DefaultBoolean HeaderAutoFill { get; set; }
        public TabOrientation HeaderOrientation { get; set; }
        public TabButtonShowMode HeaderButtonsShowMode { get; set; }
        public TabPageImagePosition PageImagePosition { get; set; }
        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
        public DefaultBoolean MultiLine { get { return Multiline ? DefaultBoolean.True : DefaultBoolean.False; } set { Multiline = value == DefaultBoolean.True; } }
        public Buttons.CustomHeaderButtonCollection CustomHeaderButtons { get; } = new Buttons.CustomHeaderButtonCollection();
        public TabHeaderLocation HeaderLocation
        {
            get { return Alignment == TabAlignment.Bottom ? TabHeaderLocation.Bottom : Alignment == TabAlignment.Left ? TabHeaderLocation.Left : Alignment == TabAlignment.Right ? TabHeaderLocation.Right : TabHeaderLocation.Top; }
            set { Alignment = value == TabHeaderLocation.Bottom ? TabAlignment.Bottom : value == TabHeaderLocation.Left ? TabAlignment.Left : value == TabHeaderLocation.Right ? TabAlignment.Right : TabAlignment.Top; }
        }
        public DefaultBoolean ShowTabHeader
        {
            get { return showTabHeader ? DefaultBoolean.True : DefaultBoolean.False; }
            set
            {
                bool show = value != DefaultBoolean.False;
                if (show == showTabHeader) return;
                showTabHeader = show;
                // Mono draws an ItemSize once set as it is (an empty one gives headers of no height): shown again, they take the font's.
                if (showTabHeader) { Appearance2 = TabAppearance.Normal; SizeMode = TabSizeMode.Normal; ItemSize = new Size(0, FontHeight + 7); }
                else { SizeMode = TabSizeMode.Fixed; ItemSize = new Size(0, 1); }
            }
        }
        TabAppearance Appearance2 { set { base.Appearance = value; } }

        XtraTabPage pendingSelected;
        /// <summary>The selected page; a page set before it is added is selected when it comes in.</summary>
        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set
            {
                pendingSelected = null;
                if (value == null) return;
                if (base.TabPages.Contains(value)) SelectedTab = value; else pendingSelected = value;
            }
        }

        /// <summary>Index of the selected page among all pages (shown or not); -1 when none is.</summary>
        public int SelectedTabPageIndex
        {
            get { var p = SelectedTabPage; return p == null ? -1 : TabPages.all.IndexOf(p); }
            set { SelectedTabPage = value >= 0 && value < TabPages.Count ? TabPages[value] : null; }
        }

        public event TabPageChangedEventHandler SelectedPageChanged;
        public event TabPageChangingEventHandler SelectedPageChanging;
        public event EventHandler CloseButtonClick;
        public event ViewInfo.CustomHeaderButtonEventHandler CustomHeaderButtonClick;

        internal void UpdateVisibility(XtraTabPage page)
        {
            if (page.PageVisible)
            {
                if (base.TabPages.Contains(page)) return;
                int pos = 0;
                foreach (var p in TabPages.all) { if (p == page) break; if (base.TabPages.Contains(p)) pos++; }
                base.TabPages.Insert(pos, page);
                if (page == pendingSelected) { pendingSelected = null; SelectedTab = page; }
            }
            else RemoveShown(page);
            UpdateImages();
        }

        internal void RemoveShown(XtraTabPage page) { if (base.TabPages.Contains(page)) base.TabPages.Remove(page); }

        internal void UpdateImages()
        {
            images.Images.Clear();
            foreach (TabPage p in base.TabPages)
            {
                var img = (p as XtraTabPage)?.Image;
                if (img != null) { images.Images.Add(img); p.ImageIndex = images.Images.Count - 1; }
                else p.ImageIndex = -1;
            }
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            if (e.Cancel) return;
            var args = new TabPageChangingEventArgs(lastSelected, e.TabPage as XtraTabPage);
            SelectedPageChanging?.Invoke(this, args);
            e.Cancel = args.Cancel;
            // Mono puts its old index back after a cancel: a page the handler selected is selected again once this is done.
            var chosen = SelectedTabPage;
            if (e.Cancel && chosen != null && chosen != e.TabPage) BeginInvoke((Action)(() => SelectedTab = chosen));
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var prev = lastSelected;
            lastSelected = SelectedTabPage;
            if (prev != lastSelected) SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, lastSelected));
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is XtraTabPage p && !TabPages.Contains(p)) { TabPages.all.Add(p); p.OwnerControl = this; }
            if (lastSelected == null) lastSelected = SelectedTabPage;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // No close button is drawn in any header. Here a middle-click anywhere on the control
            // raises CloseButtonClick for the selected page whenever the mode is not Default,
            // whereas DevExpress shows close buttons in the headers and raises the event when one
            // is clicked.
            if (e.Button == MouseButtons.Middle && ClosePageButtonShowMode != ClosePageButtonShowMode.Default) CloseButtonClick?.Invoke(this, new ViewInfo.ClosePageButtonEventArgs(SelectedTabPage));
        }

        // Custom header buttons: small buttons over the right end of the tab strip (children of the control's parent,
        // since a TabControl holds only pages); a click raises CustomHeaderButtonClick.
        readonly List<Button> headerButtons = new List<Button>();
        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); PlaceHeaderButtons(); }
        protected override void OnLayout(LayoutEventArgs levent) { base.OnLayout(levent); PlaceHeaderButtons(); }

        void PlaceHeaderButtons()
        {
            if (Parent == null || CustomHeaderButtons.Count == 0) return;
            if (headerButtons.Count == 0)
                foreach (var hb in CustomHeaderButtons)
                {
                    var b = new Button { Image = hb.Image, Text = hb.Image == null ? (string.IsNullOrEmpty(hb.Caption) ? "+" : hb.Caption) : "", FlatStyle = FlatStyle.Flat, TabStop = false, Size = new Size(20, 18), Visible = hb.Visible, Enabled = hb.Enabled };
                    var button = hb;
                    b.Click += (s, e) => CustomHeaderButtonClick?.Invoke(this, new ViewInfo.CustomHeaderButtonEventArgs(button, SelectedTabPage));
                    headerButtons.Add(b);
                }
            int x = Right - 2;
            foreach (var b in headerButtons)
            {
                if (b.Parent != Parent) { b.Parent?.Controls.Remove(b); Parent.Controls.Add(b); }
                x -= b.Width + 2;
                b.Location = new Point(x, Top + 1);
                b.BringToFront();
            }
        }
    }
}

namespace DevExpress.XtraTab.Buttons
{
    public class CustomHeaderButton : EditorButton
    {
        public CustomHeaderButton() { }
        public CustomHeaderButton(ButtonPredefines kind) : base(kind) { }
        public CustomHeaderButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, ImageLocation imageLocation, Image image,
            AppearanceObject appearance, string toolTip, object tag, object superTip, bool enableImageTransparency)
            : base(kind, caption, width, enabled, visible, false, imageLocation, image, null, appearance, toolTip, tag, superTip, enableImageTransparency) { }
    }

    public class CustomHeaderButtonCollection : System.Collections.ObjectModel.Collection<CustomHeaderButton>
    {
        public void AddRange(CustomHeaderButton[] buttons) { foreach (var b in buttons) Add(b); }
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    public class CustomHeaderButtonEventArgs : EventArgs
    {
        public CustomHeaderButtonEventArgs(Buttons.CustomHeaderButton button, IXtraTabPage activePage) { Button = button; ActivePage = activePage; }
        public Buttons.CustomHeaderButton Button { get; }
        public IXtraTabPage ActivePage { get; }
    }
    public delegate void CustomHeaderButtonEventHandler(object sender, CustomHeaderButtonEventArgs e);

    public class ClosePageButtonEventArgs : EventArgs
    {
        public ClosePageButtonEventArgs(IXtraTabPage page) { Page = page; PrevPage = page; }
        public IXtraTabPage Page { get; }
        public IXtraTabPage PrevPage { get; }
    }
}

namespace DevExpress.XtraWizard
{
    public enum Direction { Forward, Backward }

    public class BaseWizardPage : Panel
    {
        bool allowNext = true, allowBack = true, allowFinish, allowCancel = true;
        public BaseWizardPage() { Dock = DockStyle.Fill; Visible = false; ResizeRedraw = true; }
        // The program's controls on a welcome page start below its introduction (Новая стратегия's check box at y 94).
        internal void DrawTexts(PaintEventArgs e, string top, string foot)
        {
            TextRenderer.DrawText(e.Graphics, top, Font, new Rectangle(16, 8, ClientSize.Width - 32, 80), ForeColor, TextFormatFlags.WordBreak);
            TextRenderer.DrawText(e.Graphics, foot, Font, new Rectangle(16, ClientSize.Height - 28, ClientSize.Width - 32, 24), ForeColor, TextFormatFlags.WordBreak);
        }
        public bool AllowNext { get { return allowNext; } set { allowNext = value; Wizard?.UpdateButtons(); } }
        public bool AllowBack { get { return allowBack; } set { allowBack = value; Wizard?.UpdateButtons(); } }
        public bool AllowFinish { get { return allowFinish; } set { allowFinish = value; Wizard?.UpdateButtons(); } }
        public bool AllowCancel { get { return allowCancel; } set { allowCancel = value; Wizard?.UpdateButtons(); } }
        public WizardControl Wizard { get; internal set; }
    }

    public class WizardPage : BaseWizardPage
    {
        public string DescriptionText { get; set; } = "";
    }

    public class WelcomeWizardPage : BaseWizardPage
    {
        public string IntroductionText { get; set; } = "";
        public string ProceedText { get; set; } = "";
        protected override void OnPaint(PaintEventArgs e) { base.OnPaint(e); DrawTexts(e, IntroductionText, ProceedText); }
    }

    public class CompletionWizardPage : BaseWizardPage
    {
        public CompletionWizardPage() { AllowFinish = true; }
        public string FinishText { get; set; } = "";
        public string ProceedText { get; set; } = "";
        protected override void OnPaint(PaintEventArgs e) { base.OnPaint(e); DrawTexts(e, FinishText, ProceedText); }
    }

    public class WizardPageCollection : System.Collections.ObjectModel.Collection<BaseWizardPage>
    {
        readonly WizardControl owner;
        internal WizardPageCollection(WizardControl owner) { this.owner = owner; }
        public void AddRange(BaseWizardPage[] pages) { foreach (var p in pages) Add(p); }
        /// <summary>Puts page before the page 'before' (at the end when that is not in the wizard).</summary>
        public void Insert(BaseWizardPage before, BaseWizardPage page) { int i = IndexOf(before); Insert(i < 0 ? Count : i, page); }
        protected override void InsertItem(int index, BaseWizardPage item)
        {
            base.InsertItem(index, item);
            item.Wizard = owner;
            if (item.Parent != owner) owner.Controls.Add(item);
            owner.ShowSelected();
        }
        protected override void RemoveItem(int index)
        {
            var p = this[index];
            base.RemoveItem(index);
            p.Visible = false;
            owner.ShowSelected();
        }
    }

    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction) { PrevPage = prevPage; Page = page; Direction = direction; }
        public BaseWizardPage PrevPage { get; }
        public BaseWizardPage Page { get; }
        public Direction Direction { get; }
    }
    public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);

    public class WizardPageChangingEventArgs : WizardPageChangedEventArgs
    {
        public WizardPageChangingEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction) : base(prevPage, page, direction) { }
        public bool Cancel { get; set; }
        public new BaseWizardPage Page { get { return page ?? base.Page; } set { page = value; } }
        BaseWizardPage page;
    }
    public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);

    /// <summary>Shows Pages one at a time; Back/Next/Finish/Cancel buttons are direct children of the wizard.</summary>
    public class WizardControl : Panel, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        readonly Button back = new Button(), next = new Button(), cancel = new Button();
        readonly Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
        int selected;
        string nextText = "&Next >", finishText = "&Finish";

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            back.Text = "< &Back"; cancel.Text = "Cancel"; next.Text = nextText;
            back.Click += (s, e) => SetPreviousPage();
            next.Click += (s, e) => { if (next.Text == finishText) Finish(); else SetNextPage(); };
            cancel.Click += (s, e) => { var c = new CancelEventArgs(); CancelClick?.Invoke(this, c); if (!c.Cancel) FindForm()?.Close(); };
            // The buttons are direct children (callers find the Next button among Controls by its text).
            foreach (var b in new[] { back, next, cancel }) { b.Width = 80; Controls.Add(b); b.BringToFront(); }
            Controls.Add(buttons);
            Layout += (s, e) => PlaceButtons();
            Padding = new Padding(0, 64, 0, 0); ResizeRedraw = true;
        }

        public WizardPageCollection Pages { get; }
        public string NextText { get { return nextText; } set { nextText = value; UpdateButtons(); } }
        public string FinishText { get { return finishText; } set { finishText = value; UpdateButtons(); } }
        public BaseWizardPage SelectedPage { get { return selected >= 0 && selected < Pages.Count ? Pages[selected] : null; } set { int i = Pages.IndexOf(value); if (i >= 0) Go(i, i >= selected ? Direction.Forward : Direction.Backward); } }
        public int SelectedPageIndex { get { return selected; } set { if (value >= 0 && value < Pages.Count) Go(value, value >= selected ? Direction.Forward : Direction.Backward); } }
        /// <summary>Whether the pages keep a margin inside the wizard (the stand-in's pages fill the room under the title band either way).</summary>
        public bool AllowPagePadding { get; set; } = true;
        public event WizardPageChangedEventHandler SelectedPageChanged;
        public event WizardPageChangingEventHandler SelectedPageChanging;
        public event CancelEventHandler FinishClick;
        public event CancelEventHandler CancelClick;

        public void SetNextPage() { if (selected + 1 < Pages.Count) Go(selected + 1, Direction.Forward); }
        public void SetPreviousPage() { if (selected > 0) Go(selected - 1, Direction.Backward); }

        void Finish()
        {
            var c = new CancelEventArgs();
            FinishClick?.Invoke(this, c);
        }

        void Go(int index, Direction dir)
        {
            var prev = SelectedPage;
            var e = new WizardPageChangingEventArgs(prev, Pages[index], dir);
            SelectedPageChanging?.Invoke(this, e);
            if (e.Cancel) return;
            int target = Pages.IndexOf(e.Page);
            selected = target >= 0 ? target : index;
            ShowSelected();
            SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(prev, SelectedPage, dir));
        }

        internal void ShowSelected()
        {
            if (selected >= Pages.Count) selected = Math.Max(0, Pages.Count - 1);
            for (int i = 0; i < Pages.Count; i++) Pages[i].Visible = i == selected;
            SelectedPage?.BringToFront();
            UpdateButtons();
            Invalidate();
        }

        internal void UpdateButtons()
        {
            var p = SelectedPage;
            back.Enabled = p != null && p.AllowBack && selected > 0;
            bool last = selected >= Pages.Count - 1 || p is CompletionWizardPage;
            next.Text = last ? finishText : nextText;
            next.Enabled = p != null && (last ? p.AllowFinish || p is CompletionWizardPage : p.AllowNext);
            cancel.Enabled = p == null || p.AllowCancel;
            PlaceButtons();
        }

        /// <summary>Draws the selected page's title, and an inner page's description, in the band above the page.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var p = SelectedPage;
            if (p == null) return;
            using (var title = new Font(Font.FontFamily, p is WizardPage ? 10 : 13, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, p.Text, title, new Point(16, 10), ForeColor);
            if (p is WizardPage w) TextRenderer.DrawText(e.Graphics, w.DescriptionText, Font, new Rectangle(32, 32, ClientSize.Width - 48, 30), ForeColor, TextFormatFlags.WordBreak);
        }

        void PlaceButtons()
        {
            // The buttons keep their own size: a form's auto-scaling shrank them below the height Mono draws a text in.
            // Each is at least 80 px and wide enough for its text ("Добавить в активные").
            int y = ClientSize.Height - 32, x = ClientSize.Width - 8;
            foreach (var b in new[] { cancel, next, back }) { b.Size = new Size(Math.Max(80, TextRenderer.MeasureText(b.Text, b.Font).Width + 16), 23); x -= b.Width + 6; b.Location = new Point(x, y); b.Anchor = AnchorStyles.Bottom | AnchorStyles.Right; }
        }
    }
}
