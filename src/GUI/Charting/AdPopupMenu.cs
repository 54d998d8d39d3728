/*
 * Hosts a PopupMenu with its BarManager and manages its entries. AddOrUpdate creates or reuses a
 * bar item by caption and links it into the menu, and Remove takes links out again. ShowPopup
 * records the subject control and a close callback before opening. Clicks on items that have no
 * handler of their own are re-raised through OnItemClick with that control as sender. On close,
 * the callback runs and then the subject is cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;

namespace GUI.Charting
{
    public class AdPopupMenu : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Control the menu was last shown for. ShowPopup sets it, OnItemClick passes it as sender,
        /// and it is reset to null on close.
        /// </summary>
        public Control SubjectControl;

        private IContainer components;
        private PopupMenu Menu;
        internal BarManager barManager;
        private BarDockControl barDockControl1;
        private BarDockControl barDockControl2;
        private BarDockControl barDockControl3;
        private BarDockControl barDockControl4;

        public AdPopupMenu()
        {
            InitializeComponent();
            SubjectControl = null;
            Menu.CloseUp += new EventHandler(Menu_CloseUp);
            Menu.PaintMenuBar += new BarCustomDrawEventHandler(Menu_PaintMenuBar);
        }

        /// <summary>
        /// On every paint, the link under the mouse gets image 0 and all other links get -1, which
        /// marks the hovered entry.
        /// </summary>
        void Menu_PaintMenuBar(object sender, BarCustomDrawEventArgs e)
        {
            Point mp = Cursor.Position;
            for (int i = 0; i < Menu.ItemLinks.Count; i++)
            {
                Menu.ItemLinks[i].ImageIndex = (Menu.ItemLinks[i].ScreenBounds.Contains(mp) ? 0 : -1);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Close callback from the latest ShowPopup call; each call replaces the previous one.
        /// </summary>
        private EventHandler closeUp;
        void Menu_CloseUp(object sender, EventArgs e)
        {
            if (closeUp != null)
                closeUp(sender, e);
            SubjectControl = null;
        }

        public PopupMenu ItemsMenu
        {
            get { return Menu; }
        }

        public event AdItemClickEventHandler OnItemClick;

        private bool _checkable = false;
        public bool Checkable
        {
            get { return _checkable; }
            set { _checkable = value; }
        }

        /// <summary>
        /// Returns the link's zero-based menu position. If a link already exists, its position is
        /// returned and group is ignored; otherwise the insertion index is returned.
        /// </summary>
        public int AddOrUpdate(int index, string caption, object tag, ItemClickEventHandler onclick, bool group, bool checkable)
        {
            int result = -1;
            bool ok = false;
            BarItem bbi = null;
            #region ADD NEW
            // Items match by caption alone. A repeated caption reuses the item and only updates
            // its Tag, keeping its first click handler and kind.
            foreach (BarItem bi in barManager.Items)
            {
                if (bi.Caption == caption)
                {
                    ok = true;
                    bbi = bi;
                    break;
                }
            }
            if (!ok)
            {
                BarItem bbtn;
                if (checkable)
                {
                    bbtn = new BarCheckItem();
                }
                else
                {
                    bbtn = new BarButtonItem();
                }
                bbtn.Tag = tag;
                bbtn.Caption = caption;
                bbtn.Id = barManager.MaxItemId;
                bbtn.Name = "bbi_" + bbtn.Id.ToString();
                // Without a caller handler, clicks go to bbi_ItemClick, which forwards to
                // OnItemClick.
                bbtn.ItemClick += (onclick != null ? onclick : bbi_ItemClick);
                if (checkable)
                    (bbtn as BarCheckItem).Checked = true;
                bbi = bbtn;
                barManager.Items.Add(bbtn);
                barManager.MaxItemId = barManager.Items.Count;
            }
            else
            {
                bbi.Tag = tag;
            }
            #endregion
            #region ADD to MENU
            ok = false;
            // result is incremented before each comparison, so it ends at the matching link's
            // index.
            foreach (BarItemLink bli in Menu.ItemLinks)
            {
                result++;
                if (bli.Item == bbi)
                {
                    ok = true;
                    break;

                }
            }
            if (!ok)
            {
                result = -1;
                if (bbi != null)
                {
                    if (index < 0)
                    {
                        // A negative index counts from the end. With 5 links, -1 gives 4, just
                        // before the last link, and -2 gives 3. With no links, -1 gives 0.
                        index = (Menu.ItemLinks.Count > index + 1) ? Menu.ItemLinks.Count + index : 0;
                    }
                    BarItemLink bli2 = Menu.ItemLinks.Insert(index, bbi);
                    bli2.BeginGroup = group;
                    result = index;
                }
            }
            #endregion
            return result;
        }

        void bbi_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (OnItemClick != null)
                OnItemClick(SubjectControl, e);
        }

        /// <summary>
        /// When manager is true, the item is also deleted, so a later AddOrUpdate with that caption
        /// builds a new item. Returns false only for a null link.
        /// </summary>
        public bool Remove(BarItemLink link, bool manager)
        {
            bool result = false;
            BarItem bbi = null;
            if (link != null)
            {
                bbi = link.Item;
                Menu.ItemLinks.Remove(link);
                if (manager && bbi != null)
                {
                    barManager.Items.Remove(bbi);
                }
                result = true;
            }
            return result;
        }

        public bool Remove(int index, bool manager)
        {
            bool result = false;
            // An index that is negative or at least the link count returns false and changes
            // nothing.
            if ((Menu.ItemLinks.Count > index) && (index > -1))
            {
                result = Remove(Menu.ItemLinks[index], manager);
            }
            return result;
        }

        /// <summary>
        /// Callback and subject are stored first because clicks and CloseUp read them. The point is
        /// in client coordinates of where.
        /// </summary>
        public void ShowPopup(Control where, Point point, EventHandler onclose)
        {
            closeUp = onclose;
            SubjectControl = where;
            Menu.ShowPopup(where.PointToScreen(point));
        }

        /// <summary>
        /// The container owns Menu and barManager, since both were created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            Menu = new PopupMenu(components);
            barManager = new BarManager(components);
            barDockControl1 = new BarDockControl();
            barDockControl2 = new BarDockControl();
            barDockControl3 = new BarDockControl();
            barDockControl4 = new BarDockControl();
            ((ISupportInitialize)Menu).BeginInit();
            ((ISupportInitialize)barManager).BeginInit();
            SuspendLayout();
            // Menu
            Menu.Manager = barManager;
            Menu.Name = "Menu";
            // barManager
            barManager.AllowCustomization = false;
            barManager.AllowQuickCustomization = false;
            barManager.DockControls.Add(barDockControl1);
            barManager.DockControls.Add(barDockControl2);
            barManager.DockControls.Add(barDockControl3);
            barManager.DockControls.Add(barDockControl4);
            barManager.Form = this;
            barManager.MaxItemId = 2;
            // barDockControl1
            barDockControl1.CausesValidation = false;
            barDockControl1.Dock = DockStyle.Top;
            barDockControl1.Location = new Point(0, 0);
            barDockControl1.Size = new Size(231, 0);
            // barDockControl2
            barDockControl2.CausesValidation = false;
            barDockControl2.Dock = DockStyle.Bottom;
            barDockControl2.Location = new Point(0, 167);
            barDockControl2.Size = new Size(231, 0);
            // barDockControl3
            barDockControl3.CausesValidation = false;
            barDockControl3.Dock = DockStyle.Left;
            barDockControl3.Location = new Point(0, 0);
            barDockControl3.Size = new Size(0, 167);
            // barDockControl4
            barDockControl4.CausesValidation = false;
            barDockControl4.Dock = DockStyle.Right;
            barDockControl4.Location = new Point(231, 0);
            barDockControl4.Size = new Size(0, 167);
            // AdPopupMenu
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(barDockControl3);
            Controls.Add(barDockControl4);
            Controls.Add(barDockControl2);
            Controls.Add(barDockControl1);
            Name = "AdPopupMenu";
            Size = new Size(231, 167);
            ((ISupportInitialize)Menu).EndInit();
            ((ISupportInitialize)barManager).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
