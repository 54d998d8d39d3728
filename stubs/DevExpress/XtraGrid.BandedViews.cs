// Stand-in for DevExpress (namespaces DevExpress.XtraGrid.Views.BandedGrid*, DevExpress.XtraGrid.Views.Card*).
// Written from the project's callers in GUI and DormeVio, not from the maker's code or documentation: only the
// types and members the project uses. Banded views show their columns band by band (bands in VisibleIndex order,
// columns in band order, row by row); view-info, handler and width-calculator classes carry the members the project
// overrides or calls and do no drawing of their own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public enum ShowBandsMode { Default, True, False }

    public class BandedGridColumn : GridColumn
    {
        GridBand ownerBand; int rowIndex; int colVIndex = -1;
        public GridBand OwnerBand
        {
            get { return ownerBand; }
            set
            {
                if (ownerBand == value) return;
                ownerBand?.Columns.Remove(this);
                if (value != null && !value.Columns.Contains(this)) value.Columns.Add(this);
                else ownerBand = value;
            }
        }
        internal void SetOwnerBand(GridBand band) { ownerBand = band; Layout(); }
        public int RowIndex { get { return rowIndex; } set { rowIndex = value; Layout(); } }
        public int RowCount { get; set; } = 1;
        public int ColVIndex { get { return colVIndex; } set { colVIndex = value; if (value >= 0 && !Visible) Visible = true; Layout(); } }
        public new BandedGridView View { get { return base.View as BandedGridView; } }
    }

    public class BandedGridColumnCollection : IList, IEnumerable<BandedGridColumn>
    {
        readonly List<BandedGridColumn> list = new List<BandedGridColumn>();
        readonly GridBand band;
        internal BandedGridColumnCollection(GridBand band) { this.band = band; }
        public int Count { get { return list.Count; } }
        public BandedGridColumn this[int index] { get { return list[index]; } }
        public BandedGridColumn this[string fieldName] { get { return list.FirstOrDefault(c => c.FieldName == fieldName) ?? list.FirstOrDefault(c => c.Name == fieldName); } }
        public int Add(BandedGridColumn column)
        {
            if (list.Contains(column)) return list.IndexOf(column);
            column.OwnerBand?.Columns.Remove(column);
            list.Add(column);
            column.SetOwnerBand(band);
            return list.Count - 1;
        }
        public void AddRange(BandedGridColumn[] columns) { foreach (var c in columns) Add(c); }
        public void Insert(int index, BandedGridColumn column)
        {
            column.OwnerBand?.Columns.Remove(column);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), column);
            column.SetOwnerBand(band);
        }
        public void Remove(BandedGridColumn column) { if (list.Remove(column)) column.SetOwnerBand(null); }
        public void RemoveAt(int index) { Remove(list[index]); }
        public void Clear() { foreach (var c in list.ToArray()) Remove(c); }
        public bool Contains(BandedGridColumn column) { return list.Contains(column); }
        public int IndexOf(BandedGridColumn column) { return list.IndexOf(column); }
        public void MoveTo(int index, BandedGridColumn column) { if (list.Remove(column)) { list.Insert(Math.Max(0, Math.Min(index, list.Count)), column); column.SetOwnerBand(band); } }
        public IEnumerator<BandedGridColumn> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
        object IList.this[int index] { get { return list[index]; } set { throw new NotSupportedException(); } }
        int IList.Add(object value) { return Add((BandedGridColumn)value); }
        bool IList.Contains(object value) { return list.Contains(value as BandedGridColumn); }
        int IList.IndexOf(object value) { return list.IndexOf(value as BandedGridColumn); }
        void IList.Insert(int index, object value) { Insert(index, (BandedGridColumn)value); }
        void IList.Remove(object value) { Remove((BandedGridColumn)value); }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
    }

    public class OptionsBand
    {
        public bool AllowHotTrack { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowPress { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ShowCaption { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    /// <summary>A band: a header over a group of columns.</summary>
    public class GridBand
    {
        bool visible = true; int visibleIndex = -1;
        internal BandedGridView view;
        public GridBand() { Columns = new BandedGridColumnCollection(this); }
        public string Name { get; set; } = "";
        public string Caption { get; set; } = "";
        public string CustomizationCaption { get; set; }
        public object Tag { get; set; }
        public BandedGridColumnCollection Columns { get; }
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public int RowCount { get; set; } = 1;
        public bool Visible { get { return visible; } set { visible = value; view?.OnColumnsChanged2(); } }
        public int VisibleIndex { get { return visibleIndex; } set { visibleIndex = value; view?.OnColumnsChanged2(); } }
        public FixedStyle Fixed { get; set; }
        public OptionsBand OptionsBand { get; } = new OptionsBand();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        /// <summary>
        /// Bands added here get no view, and GetDisplayColumns reads only the view's top-level
        /// Bands, so columns in nested bands are never shown and changes to them trigger no layout,
        /// unlike DevExpress, which shows the columns of the bottom-level bands under their parent
        /// bands.
        /// </summary>
        public GridBandCollection Children { get; } = new GridBandCollection(null);
        public int Index { get { return view == null ? -1 : view.Bands.IndexOf(this); } }
        public BandedGridView View { get { return view; } }
        public string GetTextCaption() { return Caption; }
        public override string ToString() { return Caption; }
    }

    public class GridBandCollection : IList, IEnumerable<GridBand>
    {
        readonly List<GridBand> list = new List<GridBand>();
        readonly BandedGridView view;
        internal GridBandCollection(BandedGridView view) { this.view = view; }
        public int Count { get { return list.Count; } }
        public GridBand this[int index] { get { return list[index]; } }
        public GridBand this[string name] { get { return list.FirstOrDefault(b => b.Name == name); } }
        public int Add(GridBand band)
        {
            if (list.Contains(band)) return list.IndexOf(band);
            band.view = view;
            list.Add(band);
            view?.OnBandAdded(band);
            return list.Count - 1;
        }
        public void AddRange(GridBand[] bands) { foreach (var b in bands) Add(b); }
        public void Insert(int index, GridBand band) { band.view = view; list.Insert(Math.Max(0, Math.Min(index, list.Count)), band); view?.OnBandAdded(band); }
        public void Remove(GridBand band) { if (list.Remove(band)) { band.view = null; view?.OnColumnsChanged2(); } }
        public void RemoveAt(int index) { Remove(list[index]); }
        public void Clear() { foreach (var b in list.ToArray()) Remove(b); }
        public bool Contains(GridBand band) { return list.Contains(band); }
        public int IndexOf(GridBand band) { return list.IndexOf(band); }
        public void MoveTo(int newIndex, GridBand band)
        {
            if (!list.Remove(band)) return;
            list.Insert(Math.Max(0, Math.Min(newIndex, list.Count)), band);
            int i = 0;
            foreach (var b in list) if (b.Visible) b.VisibleIndex = i++;
            view?.OnColumnsChanged2();
        }
        public IEnumerator<GridBand> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
        object IList.this[int index] { get { return list[index]; } set { throw new NotSupportedException(); } }
        int IList.Add(object value) { return Add((GridBand)value); }
        bool IList.Contains(object value) { return list.Contains(value as GridBand); }
        int IList.IndexOf(object value) { return list.IndexOf(value as GridBand); }
        void IList.Insert(int index, object value) { Insert(index, (GridBand)value); }
        void IList.Remove(object value) { Remove((GridBand)value); }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
    }

    /// <summary>A grid view whose columns sit in bands; the grid shows the visible columns band by band.</summary>
    public class BandedGridView : GridView
    {
        public BandedGridView() { Bands = new GridBandCollection(this); }
        public BandedGridView(GridControl grid) : this() { if (grid != null) GridControl = grid; }
        protected override string ViewName { get { return "BandedGridView"; } }
        public GridBandCollection Bands { get; }

        internal void OnBandAdded(GridBand band) { OnColumnsChanged2(); }
        internal void OnColumnsChanged2() { if (updateCount == 0) LayoutChanged(); }
        protected internal override GridColumn CreateColumn() { return new BandedGridColumn(); }

        protected internal override IEnumerable<GridColumn> GetDisplayColumns()
        {
            if (Bands.Count == 0) return base.GetDisplayColumns();
            // Bands are ordered only by VisibleIndex and then by list position, and Fixed is never
            // read, unlike DevExpress, which keeps left-fixed bands at the left edge and
            // right-fixed bands at the right edge.
            var bands = Bands.Where(b => b.Visible).Select((b, i) => new { b, i }).OrderBy(x => x.b.VisibleIndex < 0 ? int.MaxValue : x.b.VisibleIndex).ThenBy(x => x.i).Select(x => x.b);
            var result = new List<GridColumn>();
            foreach (var b in bands)
                result.AddRange(b.Columns.Where(c => c.Visible && Columns.Contains(c)).Select((c, i) => new { c, i })
                    .OrderBy(x => x.c.RowIndex).ThenBy(x => x.c.ColVIndex < 0 ? x.i : x.c.ColVIndex).ThenBy(x => x.i).Select(x => (GridColumn)x.c));
            return result;
        }

        public void SetColumnPosition(BandedGridColumn column, int rowIndex, int colIndex)
        {
            column.RowIndex = rowIndex;
            column.ColVIndex = colIndex;
            if (!column.Visible) column.Visible = true;
            LayoutChanged();
        }

        /// <summary>
        /// Band comes only from the owner band of the column that was hit, so a point over a band
        /// header with no column under it gives a null Band, unlike DevExpress, which reports the
        /// band under the point.
        /// </summary>
        public new BandedGridHitInfo CalcHitInfo(Point pt)
        {
            var h = (BandedGridHitInfo)CalcGridHitInfo(pt);
            h.Band = (h.Column as BandedGridColumn)?.OwnerBand;
            return h;
        }
        public new BandedGridHitInfo CalcHitInfo(int x, int y) { return CalcHitInfo(new Point(x, y)); }
        protected override GridHitInfo CreateHitInfo() { return new BandedGridHitInfo(); }

        protected virtual void EndBandSizing() { Painter.StopSizing(); }
        protected virtual void EndColumnSizing() { Painter.StopSizing(); }

        // The layout also keeps each column's band, its place in the band and its row/column position there.
        public override void SaveLayoutToStream(System.IO.Stream stream, OptionsLayoutBase options)
        {
            var ms = new System.IO.MemoryStream();
            base.SaveLayoutToStream(ms, options);
            ms.Position = 0;
            var doc = System.Xml.Linq.XElement.Load(ms);
            foreach (var e in doc.Elements("Column"))
                if (SavedColumn(e) is BandedGridColumn col && col.OwnerBand != null)
                    e.Add(new System.Xml.Linq.XAttribute("Band", col.OwnerBand.Name), new System.Xml.Linq.XAttribute("BandPlace", col.OwnerBand.Columns.IndexOf(col)),
                        new System.Xml.Linq.XAttribute("RowIndex", col.RowIndex), new System.Xml.Linq.XAttribute("ColVIndex", col.ColVIndex));
            doc.Save(stream);
        }

        public override void RestoreLayoutFromStream(System.IO.Stream stream, OptionsLayoutBase options)
        {
            System.Xml.Linq.XElement doc;
            try { doc = System.Xml.Linq.XElement.Load(stream); } catch (System.Xml.XmlException) { return; }
            var ms = new System.IO.MemoryStream();
            doc.Save(ms);
            ms.Position = 0;
            BeginUpdate();
            try
            {
                foreach (var e in doc.Elements("Column").Where(x => x.Attribute("Band") != null).OrderBy(x => (int?)x.Attribute("BandPlace") ?? 0))
                {
                    var col = SavedColumn(e) as BandedGridColumn;
                    var band = FindBand(Bands, (string)e.Attribute("Band"));
                    if (col == null || band == null) continue;
                    band.Columns.Add(col);
                    col.RowIndex = (int?)e.Attribute("RowIndex") ?? 0;
                    col.ColVIndex = (int?)e.Attribute("ColVIndex") ?? -1;
                }
                base.RestoreLayoutFromStream(ms, options);
            }
            finally { EndUpdate(); }
        }

        static GridBand FindBand(IEnumerable<GridBand> bands, string name)
        {
            foreach (var b in bands)
                if ((b.Name == name ? b : FindBand(b.Children, name)) is GridBand found) return found;
            return null;
        }
    }

    public class AdvBandedGridView : BandedGridView
    {
        public AdvBandedGridView() { }
        public AdvBandedGridView(GridControl grid) : base(grid) { }
        protected override string ViewName { get { return "AdvBandedGridView"; } }
        protected override GridViewInfo CreateViewInfo() { return new ViewInfo.AdvBandedGridViewInfo(this); }
        protected override BaseGridHandler CreateHandler() { return new Handler.AdvBandedGridHandler(this); }
    }


    /// <summary>Where a dragged column would drop (row and column index within its band).</summary>
    public class AdvBandedColumnPositionInfo : PositionInfo
    {
        public int RowIndex { get; set; }
        public GridBand Band { get; set; }
    }

    /// <summary>Spreads the width of an advanced banded view over its columns; the project subclasses it.</summary>
    public class AdvBandAutoWidthCalculator
    {
        public AdvBandAutoWidthCalculator(AdvBandedGridView view) { View = view; }
        public AdvBandedGridView View { get; }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    public enum BandedGridHitTest { None, Column, ColumnEdge, ColumnButton, ColumnPanel, RowIndicator, RowCell, Row, EmptyRow, GroupPanel, FilterPanel, Band, BandEdge, BandPanel, BandPanelRow, BandButton }

    public class BandedGridHitInfo : GridHitInfo
    {
        public GridBand Band { get; set; }
        public new BandedGridColumn Column { get { return base.Column as BandedGridColumn; } set { base.Column = value; } }
        public new BandedGridHitTest HitTest
        {
            get
            {
                // ColumnButton and BandButton are never produced here, unlike DevExpress, which
                // reports them when the point is over the header panel buttons.
                switch (base.HitTest)
                {
                    case GridHitTest.Column: return BandedGridHitTest.Column;
                    case GridHitTest.ColumnEdge: return BandedGridHitTest.ColumnEdge;
                    case GridHitTest.ColumnPanel: return BandedGridHitTest.ColumnPanel;
                    case GridHitTest.RowIndicator: return BandedGridHitTest.RowIndicator;
                    case GridHitTest.RowCell: return BandedGridHitTest.RowCell;
                    case GridHitTest.Row: return BandedGridHitTest.Row;
                    case GridHitTest.EmptyRow: return BandedGridHitTest.EmptyRow;
                    case GridHitTest.GroupPanel: return BandedGridHitTest.GroupPanel;
                    case GridHitTest.FilterPanel: return BandedGridHitTest.FilterPanel;
                    case GridHitTest.Band: return BandedGridHitTest.Band;
                    case GridHitTest.BandEdge: return BandedGridHitTest.BandEdge;
                    case GridHitTest.BandPanel: return BandedGridHitTest.BandPanel;
                    case GridHitTest.BandPanelRow: return BandedGridHitTest.BandPanelRow;
                    default: return BandedGridHitTest.None;
                }
            }
        }
        public bool InBandPanel { get { var t = base.HitTest; return t == GridHitTest.Band || t == GridHitTest.BandEdge || t == GridHitTest.BandPanel || t == GridHitTest.BandPanelRow; } }
    }

    public class BandedGridViewInfo : GridViewInfo
    {
        public BandedGridViewInfo(BandedGridView view) : base(view) { }
        public new BandedGridView View { get { return (BandedGridView)base.View; } }
    }

    public class AdvBandedGridViewInfo : BandedGridViewInfo
    {
        public AdvBandedGridViewInfo(AdvBandedGridView view) : base(view) { }
        public new AdvBandedGridView View { get { return (AdvBandedGridView)base.View; } }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid.Handler
{
    public class BandedGridHandler : GridHandler
    {
        public BandedGridHandler(BandedGridView view) : base(view) { }
    }

    public class AdvBandedGridHandler : BandedGridHandler
    {
        public AdvBandedGridHandler(AdvBandedGridView view) : base(view) { }
    }
}

namespace DevExpress.XtraGrid.Views.Card
{
    public class CardOptionsView
    {
        public bool ShowCardExpandButton { get; set; } = true;
        public bool ShowQuickCustomizeButton { get; set; } = true;
    }

    public class CardOptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public bool AutoHorzWidth { get; set; }
        public bool Editable { get; set; } = true;
    }

    public class CardCaptionCustomDrawEventArgs : CustomDrawEventArgs
    {
        public CardCaptionCustomDrawEventArgs(GraphicsCache cache, int rowHandle, Rectangle bounds, AppearanceObject appearance, string caption) : base(cache, bounds, appearance) { RowHandle = rowHandle; CardCaption = caption; }
        public int RowHandle { get; }
        public string CardCaption { get; set; }
    }
    public delegate void CardCaptionCustomDrawEventHandler(object sender, CardCaptionCustomDrawEventArgs e);

    public class CardCaptionImageEventArgs : EventArgs
    {
        public CardCaptionImageEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public Image Image { get; set; }
        public int ImageIndex { get; set; } = -1;
    }
    public delegate void CardCaptionImageEventHandler(object sender, CardCaptionImageEventArgs e);

    public class CardHitInfo : GridHitInfo
    {
        public bool InCard { get { return InRow; } }
        public bool InCardCaption { get { return HitTest == GridHitTest.RowIndicator; } }
    }

    /// <summary>A view of cards (one per row). The stand-in shows it as a table of its columns.</summary>
    public class CardView : GridView
    {
        public CardView() { }
        public CardView(GridControl grid) : base(grid) { }
        protected override string ViewName { get { return "CardView"; } }
        public string CardCaptionFormat { get; set; } = "";
        public int FocusedCardTopFieldIndex { get; set; }
        public new CardOptionsView OptionsView { get; } = new CardOptionsView();
        public new CardOptionsBehavior OptionsBehavior { get; } = new CardOptionsBehavior();
        /// <summary>
        /// Nothing in the stub raises these three events by itself; a subclass must call
        /// RaiseCardEvents, which fires all three at once, whereas DevExpress raises them while it
        /// paints each card's caption and fields.
        /// </summary>
        public event CardCaptionCustomDrawEventHandler CustomDrawCardCaption;
        public event RowCellCustomDrawEventHandler CustomDrawCardField;
        public event CardCaptionImageEventHandler CustomCardCaptionImage;
        protected override GridHitInfo CreateHitInfo() { return new CardHitInfo(); }
        public new CardHitInfo CalcHitInfo(Point pt) { return (CardHitInfo)CalcGridHitInfo(pt); }
        protected void RaiseCardEvents(CardCaptionCustomDrawEventArgs a, RowCellCustomDrawEventArgs b, CardCaptionImageEventArgs c)
        { CustomDrawCardCaption?.Invoke(this, a); CustomDrawCardField?.Invoke(this, b); CustomCardCaptionImage?.Invoke(this, c); }
    }
}
