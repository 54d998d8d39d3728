namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    /// <summary>
    /// A scrolling column of TorlafenListItem sections (caption bar + panel that expands),
    /// stacked from the top in list order. With OnlyOneItemVisible, expanding one section
    /// collapses the others.
    /// </summary>
    public class TorlafenList : XtraUserControl
    {
        private readonly List<TorlafenListItem> _items = new List<TorlafenListItem>();

        /// <summary>
        /// Raised when the remove button of a section without its own remove handler is pressed;
        /// the section is then removed.
        /// </summary>
        public event Action<TorlafenListItem> OnItemRemove;

        public TorlafenList()
        {
            AutoScroll = true;
            CollapsedHeight = 25;
        }

        public List<TorlafenListItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Height of a collapsed section (its caption bar).
        /// </summary>
        public int CollapsedHeight { get; set; }

        public bool OnlyOneItemVisible { get; set; }

        /// <summary>
        /// The section expanded last, or null.
        /// </summary>
        public TorlafenListItem ExpandedItem { get; set; }

        /// <summary>
        /// The section showing the given object (its Tag).
        /// </summary>
        public TorlafenListItem this[object tag]
        {
            get { return _items.FirstOrDefault(i => Equals(i.Tag, tag)); }
        }

        /// <summary>
        /// Adds a collapsed section at the end. expandedHeight is its height when open; the
        /// handlers are called around expanding and on its remove button (a section without a
        /// remove handler is removed by the list).
        /// </summary>
        public TorlafenListItem AddItem(string caption, int expandedHeight,
            Action<TorlafenListItem, bool> beforeExpand = null, Action<TorlafenListItem, bool> afterExpand = null,
            Action<TorlafenListItem> onRemove = null, bool removeAllowed = true, bool expandable = true)
        {
            var item = new TorlafenListItem(this)
            {
                Caption = caption,
                CollapsedHeight = CollapsedHeight,
                ExpandedHeight = expandedHeight,
                RemoveAllowed = removeAllowed,
                Expandable = expandable,
                IndexInParent = _items.Count,
                Height = CollapsedHeight
            };
            if (Font != null)
                item.Font = Font;
            if (beforeExpand != null)
                item.BeforeExpand += beforeExpand;
            item.BeforeExpand += Item_BeforeExpand;
            item.AfterExpand += Item_AfterExpand;
            if (afterExpand != null)
                item.AfterExpand += afterExpand;
            item.OnRemove += i =>
            {
                if (onRemove != null)
                    onRemove(i);
                else
                {
                    if (OnItemRemove != null)
                        OnItemRemove(i);
                    RemoveItem(i);
                }
            };
            item.SizeChanged += (s, e) => LayoutItems();
            _items.Add(item);
            Controls.Add(item);
            LayoutItems();
            return item;
        }

        private void Item_BeforeExpand(TorlafenListItem item, bool expand)
        {
            if (expand && OnlyOneItemVisible)
                foreach (var other in _items.Where(i => i != item && i.Expanded).ToList())
                    other.Expanded = false;
        }

        private void Item_AfterExpand(TorlafenListItem item, bool expand)
        {
            if (expand)
                ExpandedItem = item;
            else if (ExpandedItem == item)
                ExpandedItem = null;
            LayoutItems();
        }

        public void RemoveItem(TorlafenListItem item)
        {
            if (!_items.Remove(item))
                return;
            if (ExpandedItem == item)
                ExpandedItem = null;
            Controls.Remove(item);
            // What the owner put in the section (a settings editor it keeps for reuse) stays alive.
            item.ContainerPanel.Controls.Clear();
            item.Dispose();
            Renumber();
            LayoutItems();
        }

        /// <summary>
        /// Moves the section to the given position in the list.
        /// </summary>
        public void MoveItem(TorlafenListItem item, int index)
        {
            if (!_items.Remove(item))
                return;
            _items.Insert(Math.Max(0, Math.Min(index, _items.Count)), item);
            Renumber();
            LayoutItems();
        }

        public void Clear()
        {
            foreach (var item in _items.ToList())
            {
                Controls.Remove(item);
                item.ContainerPanel.Controls.Clear();
                item.Dispose();
            }
            _items.Clear();
            ExpandedItem = null;
            AutoScrollPosition = Point.Empty;
        }

        private void Renumber()
        {
            for (int i = 0; i < _items.Count; i++)
                _items[i].IndexInParent = i;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutItems();
        }

        /// <summary>
        /// Stacks the sections from the top, each the width of the list.
        /// </summary>
        private void LayoutItems()
        {
            if (_layingOut)
                return;
            _layingOut = true;
            int y = AutoScrollPosition.Y;
            int width = ClientSize.Width;
            SuspendLayout();
            foreach (var item in _items)
            {
                item.SetBounds(0, y, width, item.Height);
                y += item.Height;
            }
            ResumeLayout(true);
            _layingOut = false;
        }

        private bool _layingOut;
    }
}
