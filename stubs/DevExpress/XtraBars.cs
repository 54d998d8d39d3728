// Stand-in for DevExpress (namespaces DevExpress.XtraBars, .ViewInfo, .Styles).
// Written from the project's callers in GUI and DormeVio, not from the maker's code or documentation: only the
// types and members the project uses. Bars are shown as WinForms tool strips in the manager's dock controls, popup menus
// as context menu strips; clicking an item runs its ItemClick handlers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    [Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    [Flags] public enum BarLinkUserDefines { None = 0, Caption = 1, PaintStyle = 2, Width = 4, Glyph = 8 }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }

    public class BarShortcut
    {
        public static readonly BarShortcut Empty = new BarShortcut(Keys.None);
        public BarShortcut(Keys key) { Key = key; }
        public BarShortcut(Keys key1, Keys key2) { Key = key1; SecondKey = key2; }
        public Keys Key { get; }
        public Keys SecondKey { get; }
        public bool IsExist { get { return Key != Keys.None; } }
        public override string ToString() { return Key == Keys.None ? "" : new KeysConverter().ConvertToString(Key); }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarCustomDrawEventArgs : EventArgs
    {
        public BarCustomDrawEventArgs(Graphics graphics, Rectangle bounds) { Graphics = graphics; Bounds = bounds; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public bool Handled { get; set; }
    }
    public delegate void BarCustomDrawEventHandler(object sender, BarCustomDrawEventArgs e);

    /// <summary>An item of bars and menus; it may be shown by several links (menus, bars) at once.</summary>
    public class BarItem : Component
    {
        string caption = ""; bool enabled = true; BarItemVisibility visibility; Image glyph;
        internal readonly List<ToolStripItem> shown = new List<ToolStripItem>();

        public BarItem() { }
        public BarManager Manager { get; set; }
        public int Id { get; set; } = -1;
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string Hint { get; set; }
        public string Description { get; set; }
        public string Caption { get { return caption; } set { caption = value ?? ""; Update(i => i.Text = caption); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Update(i => i.Enabled = value); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; Update(i => i.Visible = IsVisible); } }
        public Image Glyph { get { return glyph; } set { glyph = value; Update(i => i.Image = value); } }
        /// <summary>
        /// ImageIndex is only stored, and images come from Glyph alone. DevExpress, by contrast,
        /// takes an item's image from the manager's Images by ImageIndex when no glyph is set.
        /// </summary>
        public int ImageIndex { get; set; } = -1;
        public BarShortcut ItemShortcut { get; set; } = BarShortcut.Empty;
        public string ShortcutKeyDisplayString { get; set; }
        /// <summary>
        /// PaintStyle is only stored, so a tool strip button shows both its image and its caption.
        /// In DevExpress, by contrast, the Standard style shows a bar item's image alone when it
        /// has one.
        /// </summary>
        public BarItemPaintStyle PaintStyle { get; set; }
        public event ItemClickEventHandler ItemClick;

        internal bool IsVisible { get { return visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime; } }

        void Update(Action<ToolStripItem> a) { foreach (var i in shown) a(i); }

        public void PerformClick() { PerformClick(null); }
        internal virtual void PerformClick(BarItemLink link)
        {
            var e = new ItemClickEventArgs(this, link);
            ItemClick?.Invoke(this, e);
            Manager?.RaiseItemClick(e);
        }

        /// <summary>The WinForms item that shows this item in a menu or tool strip.</summary>
        internal virtual ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem ti = inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            Configure(ti, link);
            ti.Click += (s, e) => PerformClick(link);
            return ti;
        }

        protected internal void Configure(ToolStripItem ti, BarItemLink link)
        {
            ti.Text = link?.Caption ?? caption;
            ti.Image = glyph;
            ti.Enabled = enabled;
            ti.Visible = IsVisible && (link == null || link.Visible);
            ti.Tag = link;
            ti.ToolTipText = Hint;
            if (ti is ToolStripMenuItem mi) mi.ShortcutKeyDisplayString = ShortcutKeyDisplayString ?? ItemShortcut?.ToString();
            shown.Add(ti);
            ti.Disposed += (s, e) => shown.Remove(ti);
            if (link != null) link.Shown = ti;
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Manager = manager; Caption = caption; manager?.Items.Add(this); }
        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        /// <summary>
        /// Down and ButtonStyle are only stored, and a click never toggles Down. In DevExpress, by
        /// contrast, a Check-style button flips Down on each click.
        /// </summary>
        public bool Down { get; set; }
        public int GroupIndex { get; set; }
        public PopupMenu DropDownControl { get; set; }
    }

    public class BarCheckItem : BarItem
    {
        bool isChecked;
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager, bool check) { Manager = manager; isChecked = check; manager?.Items.Add(this); }
        public int GroupIndex { get; set; }
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                foreach (var i in shown) if (i is ToolStripMenuItem mi) mi.Checked = value; else if (i is ToolStripButton b) b.Checked = value;
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }
        public event ItemClickEventHandler CheckedChanged;

        internal override void PerformClick(BarItemLink link)
        {
            // An item with a GroupIndex is only ever checked, and other items of its group stay
            // checked. In DevExpress, by contrast, checking an item unchecks the others with the
            // same GroupIndex.
            Checked = GroupIndex > 0 ? true : !Checked;
            base.PerformClick(link);
        }

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var ti = base.CreateToolStripItem(link, inMenu);
            if (ti is ToolStripMenuItem mi) mi.Checked = isChecked; else if (ti is ToolStripButton b) b.Checked = isChecked;
            return ti;
        }
    }

    public class BarStaticItem : BarItem
    {
        public StringAlignment TextAlignment { get; set; }
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var ti = new ToolStripLabel();
            Configure(ti, link);
            ti.Click += (s, e) => PerformClick(link);
            return ti;
        }
    }

    /// <summary>An editor in a bar; the stand-in shows its caption and edit value as text.</summary>
    public class BarEditItem : BarItem
    {
        object editValue;
        /// <summary>
        /// No editor is built. With no CreateToolStripItem override, the item shows as a plain
        /// button or menu item with its caption, and Edit and Width go unused. DevExpress, by
        /// contrast, hosts the repository item's editor in the bar.
        /// </summary>
        public RepositoryItem Edit { get; set; }
        public int Width { get; set; } = 100;
        public int EditWidth { get { return Width; } set { Width = value; } }
        public object EditValue { get { return editValue; } set { editValue = value; EditValueChanged?.Invoke(this, EventArgs.Empty); } }
        public event EventHandler EditValueChanged;
    }

    /// <summary>A menu item that opens a submenu of its links.</summary>
    public class BarSubItem : BarItem
    {
        public BarSubItem() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); }
        public BarSubItem(BarManager manager, string caption) : this() { Manager = manager; Caption = caption; manager?.Items.Add(this); }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }
        public void ClearLinks() { ItemLinks.Clear(); }

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem ti = inMenu ? new ToolStripMenuItem() : (ToolStripDropDownItem)new ToolStripDropDownButton();
            Configure(ti, link);
            ti.DropDownItems.Add(new ToolStripSeparator());
            ti.DropDownOpening += (s, e) =>
            {
                Popup?.Invoke(this, EventArgs.Empty);
                ti.DropDownItems.Clear();
                BarItemLinkCollection.Fill(ti.DropDownItems, ItemLinks);
            };
            ti.DropDownClosed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
            ti.Click += (s, e) => PerformClick(link);
            return ti;
        }
    }

    /// <summary>One appearance of an item in a bar or menu.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item, object owner) { Item = item; Owner = owner; }
        public BarItem Item { get; }
        public object Owner { get; }
        /// <summary>The item (a submenu) whose links hold this link, or null on a bar or popup menu.</summary>
        public BarItem OwnerItem { get { return Owner as BarItem; } }
        public bool BeginGroup { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public int ImageIndex { get; set; } = -1;
        public bool Enabled { get { return Item.Enabled; } }
        internal ToolStripItem Shown { get; set; }
        public Rectangle ScreenBounds
        {
            get
            {
                var t = Shown;
                if (t?.Owner == null || !t.Owner.IsHandleCreated) return Rectangle.Empty;
                return t.Owner.RectangleToScreen(t.Bounds);
            }
        }
        public Rectangle Bounds { get { return Shown?.Bounds ?? Rectangle.Empty; } }
        public void Focus() { Shown?.Select(); }
    }

    /// <summary>The link of a BarButtonItem.</summary>
    public class BarButtonItemLink : BarItemLink { internal BarButtonItemLink(BarItem item, object owner) : base(item, owner) { } }
    /// <summary>The link of a BarCheckItem.</summary>
    public class BarCheckItemLink : BarItemLink { internal BarCheckItemLink(BarItem item, object owner) : base(item, owner) { } }

    public class BarItemLinkCollection : IEnumerable<BarItemLink>, IEnumerable
    {
        readonly List<BarItemLink> list = new List<BarItemLink>();
        readonly object owner;
        internal BarItemLinkCollection(object owner) { this.owner = owner; }
        public int Count { get { return list.Count; } }
        public BarItemLink this[int index] { get { return list[index]; } }
        public BarItemLink Add(BarItem item) { return Insert(list.Count, item); }
        public BarItemLink Add(BarItem item, bool beginGroup) { var l = Add(item); l.BeginGroup = beginGroup; return l; }
        public BarItemLink Insert(int index, BarItem item)
        {
            var l = item is BarCheckItem ? new BarCheckItemLink(item, owner) : item is BarButtonItem ? new BarButtonItemLink(item, owner) : new BarItemLink(item, owner);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), l);
            return l;
        }
        public BarItemLink Insert(BarItemLink before, BarItem item) { int i = list.IndexOf(before); return Insert(i < 0 ? list.Count : i, item); }
        public void Remove(BarItemLink link) { list.Remove(link); }
        public void Remove(BarItem item) { list.RemoveAll(l => l.Item == item); }
        public void RemoveAt(int index) { list.RemoveAt(index); }
        public void Clear() { list.Clear(); }
        public int IndexOf(BarItemLink link) { return list.IndexOf(link); }
        public IEnumerator<BarItemLink> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }

        internal static void Fill(ToolStripItemCollection items, BarItemLinkCollection links)
        {
            foreach (var l in links)
            {
                if (!l.Item.IsVisible || !l.Visible) continue;
                if (l.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(l.Item.CreateToolStripItem(l, true));
            }
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, bool visible, BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; Visible = visible; UserDefine = userDefine; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
        public bool Visible { get; } = true;
        public BarLinkUserDefines UserDefine { get; }
    }

    /// <summary>Links given by the designer; each one becomes a link of the owner at once.</summary>
    public class LinksInfo : System.Collections.ObjectModel.Collection<LinkPersistInfo>
    {
        readonly BarItemLinkCollection links;
        internal LinksInfo(BarItemLinkCollection links) { this.links = links; }
        public void AddRange(LinkPersistInfo[] infos) { foreach (var i in infos) Add(i); }
        protected override void InsertItem(int index, LinkPersistInfo item)
        {
            base.InsertItem(index, item);
            if (item?.Item == null) return;
            var l = links.Add(item.Item, item.BeginGroup);
            l.Visible = item.Visible;
        }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    /// <summary>A bar: a tool strip (main menu, status bar or tool bar) shown in the dock control of its DockStyle.</summary>
    public class Bar
    {
        public Bar() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); }
        public Bar(BarManager manager) : this() { Manager = manager; manager?.Bars.Add(this); }
        public Bar(BarManager manager, string name) : this(manager) { BarName = name; }
        public BarManager Manager { get; internal set; }
        public string BarName { get; set; } = "";
        public string Text { get; set; } = "";
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public bool Visible { get; set; } = true;
        public BarOptions OptionsBar { get; } = new BarOptions();
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }
        internal ToolStrip Strip { get; set; }
    }

    public class Bars : System.Collections.ObjectModel.Collection<Bar>
    {
        readonly BarManager manager;
        internal Bars(BarManager manager) { this.manager = manager; }
        public void AddRange(Bar[] bars) { foreach (var b in bars) Add(b); }
        public Bar this[string name] { get { return this.FirstOrDefault(b => b.BarName == name); } }
        protected override void InsertItem(int index, Bar item) { base.InsertItem(index, item); item.Manager = manager; }
    }

    public class BarItems : System.Collections.ObjectModel.Collection<BarItem>
    {
        readonly BarManager manager;
        internal BarItems(BarManager manager) { this.manager = manager; }
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
        public BarItem this[string name] { get { return this.FirstOrDefault(i => i.Name == name); } }
        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            item.Manager = manager;
            if (item.Id < 0) item.Id = manager.GetNewItemId();
        }
    }

    public class BarDockControls : System.Collections.ObjectModel.Collection<BarDockControl>
    {
        readonly BarManager manager;
        internal BarDockControls(BarManager manager) { this.manager = manager; }
        protected override void InsertItem(int index, BarDockControl item) { base.InsertItem(index, item); item.Manager = manager; }
    }

    /// <summary>The strip at one edge of the form in which bars are docked.</summary>
    public class BarDockControl : Panel
    {
        public BarDockControl() { AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink; }
        public BarManager Manager { get; internal set; }
        public BarDockStyle DockStyle
        {
            get
            {
                switch (Dock)
                {
                    case System.Windows.Forms.DockStyle.Top: return BarDockStyle.Top;
                    case System.Windows.Forms.DockStyle.Bottom: return BarDockStyle.Bottom;
                    case System.Windows.Forms.DockStyle.Left: return BarDockStyle.Left;
                    case System.Windows.Forms.DockStyle.Right: return BarDockStyle.Right;
                    default: return BarDockStyle.None;
                }
            }
        }
    }

    public enum AnimationType { Default, Unfold }

    /// <summary>Settings of the bars and menus of the managers that use it.</summary>
    public class BarManagerProperties
    {
        public AnimationType MenuAnimationType { get; set; }
        public bool AllowLinkLighting { get; set; } = true;
    }

    /// <summary>Shared look of bar managers (ChartingControl's controller): its bar properties.</summary>
    public class BarAndDockingController : Component
    {
        public BarAndDockingController() { }
        public BarAndDockingController(IContainer container) : this() { container?.Add(this); }
        public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();
    }

    /// <summary>Holds the items, bars and dock controls of a form; builds the bars' tool strips at EndInit.</summary>
    public class BarManager : Component, ISupportInitialize, IDXMenuManager
    {
        int maxItemId; int initCount;
        public BarManager() { Items = new BarItems(this); Bars = new Bars(this); DockControls = new BarDockControls(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }
        Control form;
        /// <summary>The form; a key pressed in it runs the visible item of that shortcut.</summary>
        public Control Form
        {
            get { return form; }
            set { form = value; if (value is Form f) { f.KeyPreview = true; f.KeyDown += OnFormKeyDown; } }
        }
        void OnFormKeyDown(object sender, KeyEventArgs e)
        {
            // Only Key is compared with the pressed keys, so a two-key shortcut runs on its first
            // key alone. In DevExpress, by contrast, the second key of such a shortcut must follow
            // the first.
            foreach (BarItem item in Items.Cast<BarItem>().Where(i => i.IsVisible && i.Enabled && i.ItemShortcut != null && i.ItemShortcut.IsExist && i.ItemShortcut.Key == e.KeyData).ToList())
            {
                item.PerformClick();
                e.Handled = true;
            }
        }
        public BarItems Items { get; }
        public Bars Bars { get; }
        public BarDockControls DockControls { get; }
        public int MaxItemId { get { return maxItemId; } set { maxItemId = value; } }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public object Images { get; set; }
        public object Controller { get; set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public Font DockWindowTabFont { get; set; }
        public event ItemClickEventHandler ItemClick;
        internal void RaiseItemClick(ItemClickEventArgs e) { ItemClick?.Invoke(this, e); }
        internal int GetNewItemId() { return maxItemId++; }

        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount <= 0) { initCount = 0; BuildBars(); } }
        public void BeginUpdate() { initCount++; }
        public void EndUpdate() { EndInit(); }
        public void ForceInitialize() { BuildBars(); }

        /// <summary>
        /// Bars are built only here, at the outermost EndInit or EndUpdate or at ForceInitialize.
        /// Caption, Enabled, Visibility and Glyph changes reach the shown strip items at once, but
        /// links added to or removed from a bar afterwards appear only at the next build.
        /// DevExpress, by contrast, updates its bars as their links change.
        /// </summary>
        void BuildBars()
        {
            foreach (var bar in Bars)
            {
                if (bar.Strip != null) { bar.Strip.Parent?.Controls.Remove(bar.Strip); bar.Strip.Dispose(); }
                ToolStrip strip = bar == MainMenu ? new MenuStrip() : bar == StatusBar ? new StatusStrip() : new ToolStrip();
                strip.Visible = bar.Visible;
                strip.Text = bar.Text;
                strip.Stretch = bar.OptionsBar.UseWholeRow || bar == MainMenu || bar == StatusBar;
                strip.GripStyle = bar.OptionsBar.DrawDragBorder ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
                foreach (var l in bar.ItemLinks)
                {
                    if (!l.Item.IsVisible || !l.Visible) continue;
                    if (l.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                    strip.Items.Add(l.Item.CreateToolStripItem(l, bar == MainMenu));
                }
                bar.Strip = strip;
                var dock = DockControls.FirstOrDefault(d => d.DockStyle == bar.DockStyle);
                Control host = (Control)dock ?? Form;
                if (host == null) continue;
                // None and Standalone bars dock to the top, and DockRow, DockCol, CanDockStyle and
                // floating are not used. In DevExpress, by contrast, a Standalone bar is shown in
                // its own StandaloneBarDockControl.
                strip.Dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
                if (strip.Dock == DockStyle.Left || strip.Dock == DockStyle.Right) strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                host.Controls.Add(strip);
            }
        }
    }

    /// <summary>A popup menu of item links, shown as a ContextMenuStrip.</summary>
    public class PopupMenu : Component, IDXDropDownControl, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        ContextMenuStrip strip;
        public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }
        public PopupMenu(BarManager manager) : this() { Manager = manager; }
        public BarManager Manager { get; set; }
        public string Name { get; set; } = "";
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public bool Visible { get { return strip != null && strip.Visible; } }
        public IPopup SubControl { get { return new PopupWrapper(strip); } }
        public event CancelEventHandler BeforePopup;
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        public event BarCustomDrawEventHandler PaintMenuBar;

        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }
        public void ClearLinks() { ItemLinks.Clear(); }

        /// <summary>Shows the menu at a screen point.</summary>
        public void ShowPopup(Point screenPoint) { ShowPopup(Manager, screenPoint); }
        public void ShowPopup(BarManager manager, Point screenPoint)
        {
            var c = new CancelEventArgs();
            BeforePopup?.Invoke(this, c);
            if (c.Cancel) return;
            HidePopup();
            strip = new ContextMenuStrip();
            BarItemLinkCollection.Fill(strip.Items, ItemLinks);
            if (PaintMenuBar != null) strip.Paint += (s, e) => PaintMenuBar?.Invoke(this, new BarCustomDrawEventArgs(e.Graphics, e.ClipRectangle));
            var shownStrip = strip;
            shownStrip.Closed += (s, e) =>
            {
                CloseUp?.Invoke(this, EventArgs.Empty);
                shownStrip.BeginInvoke((Action)shownStrip.Dispose);
                if (strip == shownStrip) strip = null;
            };
            Popup?.Invoke(this, EventArgs.Empty);
            ShowDXDropDownControlCore(null, screenPoint);
        }

        protected virtual void ShowDXDropDownControlCore(Control control, Point pos)
        {
            if (strip == null) return;
            var loc = CalcLocationInfo(control == null ? pos : control.PointToScreen(pos));
            strip.Show(loc.Location);
        }

        protected virtual LocationInfo CalcLocationInfo(Point p) { return new LocationInfo(p); }

        void IDXDropDownControl.Show(IDXMenuManager manager, Control control, Point pos)
        {
            var c = new CancelEventArgs();
            BeforePopup?.Invoke(this, c);
            if (c.Cancel) return;
            HidePopup();
            strip = new ContextMenuStrip();
            BarItemLinkCollection.Fill(strip.Items, ItemLinks);
            var shownStrip = strip;
            shownStrip.Closed += (s, e) => { CloseUp?.Invoke(this, EventArgs.Empty); if (strip == shownStrip) strip = null; };
            Popup?.Invoke(this, EventArgs.Empty);
            ShowDXDropDownControlCore(control, pos);
        }

        public void HidePopup() { strip?.Close(); }

        protected override void Dispose(bool disposing) { if (disposing) strip?.Dispose(); base.Dispose(disposing); }

        class PopupWrapper : IPopup
        {
            public PopupWrapper(Control c) { PopupForm = c ?? new Control(); }
            public Control PopupForm { get; }
        }
    }

    /// <summary>A panel shown as a popup (in a tool strip drop-down) at a screen point.</summary>
    public class PopupControlContainer : Panel, IDXDropDownControl, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        void IDXDropDownControl.Show(IDXMenuManager manager, Control control, Point pos) { ShowPopup(control.PointToScreen(pos)); }

        ToolStripDropDown dropDown; ToolStripControlHost host; XtraEditors.Controls.BorderStyles borderStyle;
        public PopupControlContainer()
        {
            Visible = false;
            Appearance.Changed += (s, e) => { if (Appearance.Options.UseFont) Font = Appearance.Font; if (!Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor; };
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public PopupControlContainer(IContainer container) : this() { container?.Add(this); }
        public BarManager Manager { get; set; }
        public new XtraEditors.Controls.BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value == XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        public bool CloseOnLostFocus { get; set; } = true;
        public bool CloseOnOuterMouseClick { get; set; } = true;
        public bool ShowCloseButton { get; set; }
        public event EventHandler Popup;
        public event EventHandler CloseUp;

        public void ShowPopup(Point screenPoint) { ShowPopup(Manager, screenPoint); }
        public void ShowPopup(BarManager manager, Point screenPoint)
        {
            HidePopup();
            Parent?.Controls.Remove(this);
            Visible = true;
            // the drop-down shows the container from its corner (Mono's host keeps the designer's place in the form)
            Location = Point.Empty;
            host = new ToolStripControlHost(this) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = Size };
            // CloseOnOuterMouseClick and CloseOnLostFocus share the one AutoClose switch, and
            // ShowCloseButton is never used, so no close button appears. DevExpress, by contrast,
            // shows a close button in the popup when ShowCloseButton is set.
            dropDown = new ToolStripDropDown { Padding = Padding.Empty, AutoClose = CloseOnOuterMouseClick || CloseOnLostFocus };
            dropDown.Items.Add(host);
            var shown = dropDown;
            shown.Closed += (s, e) =>
            {
                if (dropDown == shown) dropDown = null;
                shown.Items.Remove(host);
                // the host let go is not finalized: its finalizer would dispose the container, which is shown again later
                GC.SuppressFinalize(host);
                CloseUp?.Invoke(this, EventArgs.Empty);
            };
            OnPopup();
            dropDown.Show(screenPoint);
        }

        protected virtual void OnPopup() { Popup?.Invoke(this, EventArgs.Empty); }

        // An AutoSize container grows to its contents while it is shown (shrinking too unless GrowOnly), and its drop-down
        // takes the new size, moved back onto the screen.
        protected override void OnLayout(LayoutEventArgs e)
        {
            Size size = dropDown != null && AutoSize ? GetPreferredSize(Size.Empty) : Size;
            if (AutoSizeMode == AutoSizeMode.GrowOnly) size = new Size(Math.Max(size.Width, Width), Math.Max(size.Height, Height));
            if (size != Size)
            {
                Size = host.Size = size;
                Rectangle screen = Screen.FromPoint(dropDown.Location).WorkingArea, bounds = dropDown.Bounds;
                dropDown.Location = new Point(Math.Max(screen.Left, Math.Min(bounds.Left, screen.Right - bounds.Width)), Math.Max(screen.Top, Math.Min(bounds.Top, screen.Bottom - bounds.Height)));
            }
            base.OnLayout(e);
        }

        public void HidePopup() { dropDown?.Close(); }
    }
}

namespace DevExpress.XtraBars.ViewInfo
{
    /// <summary>Where a popup opens (screen point).</summary>
    public class LocationInfo
    {
        public LocationInfo(Point location) { Location = location; }
        public Point Location { get; }
    }

    public interface IPopup
    {
        Control PopupForm { get; }
    }
}

namespace DevExpress.XtraBars.Styles
{
    public enum BarManagerPaintStyle { Default, Skin, Office2000, OfficeXP, Office2003, WindowsXP }
}
