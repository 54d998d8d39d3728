// Stand-in for DevExpress (namespaces DevExpress.XtraTreeList*, DevExpress.XtraVerticalGrid*, DevExpress.XtraRichEdit*).
// Written from the project's callers in GUI and DormeVio, not from the maker's code or documentation: only the
// types and members the project uses. The tree list derives from the WinForms TreeView (first visible column's text per
// node, a column edited by a check box as the nodes' check boxes; a tree with cell drawing or styling draws each visible
// column's cell), the vertical grids from the PropertyGrid /
// a table of rows, the rich edit control from the RichTextBox.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList
{
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;

    public enum ScrollVisibility { Never, Always, Auto }
    public class TreeListOptionsView
    {
        public bool AutoWidth { get; set; } = true;
        public DefaultBoolean ShowBandsMode { get; set; }
        public bool ShowButtons { get; set; } = true;
        public bool ShowColumns { get; set; } = true;
        public bool ShowFocusedFrame { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowIndentAsRowStyle { get; set; }
        public bool ShowIndicator { get; set; } = true;
        public bool ShowRoot { get; set; } = true;
    }

    public class TreeListOptionsBehavior
    {
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool EnableFiltering { get; set; }
    }

    public class TreeListOptionsDragAndDrop
    {
        public bool ExpandNodeOnDrag { get; set; } = true;
    }

    public class TreeListOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool ShowAutoFilterRowItem { get; set; } = true;
    }

    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool MultiSelect { get; set; }
    }

    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        public TreeListNode OldNode { get; }
        public TreeListNode Node { get; }
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class BeforeFocusNodeEventArgs : EventArgs
    {
        public BeforeFocusNodeEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        public TreeListNode OldNode { get; }
        public TreeListNode Node { get; }
        public bool CanFocus { get; set; } = true;
    }
    public delegate void BeforeFocusNodeEventHandler(object sender, BeforeFocusNodeEventArgs e);

    public class CustomDrawNodeCellEventArgs : EventArgs
    {
        public CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node, TreeListColumn column, string text)
        { Cache = cache; Bounds = bounds; Appearance = appearance; Node = node; Column = column; CellText = text; }
        public GraphicsCache Cache { get; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public string CellText { get; set; }
        public object CellValue { get { return Node?.GetValue(Column); } }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class GetCustomNodeCellStyleEventArgs : EventArgs
    {
        public GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column, AppearanceObject appearance) { Node = node; Column = column; Appearance = appearance; }
        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }
    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public enum HitInfoType { None, Cell, Button, Column, RowIndicator, Empty }

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
        public Point MousePoint { get; internal set; }
    }

    /// <summary>
    /// A tree of nodes shown by a TreeView: each node shows the text of the first visible column (or its first
    /// value). Nodes come from AppendNode or from DataSource rows linked by KeyFieldName/ParentFieldName.
    /// </summary>
    public class TreeList : TreeView, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        bool syncing; int unboundLoad;
        internal int nextNodeId;
        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Nodes = new TreeListNodes(this, null);
            HideSelection = false;
            FullRowSelect = true;
        }
        public TreeListColumnCollection Columns { get; }
        public new TreeListNodes Nodes { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        /// <summary>
        /// These option objects only hold their values. This stub never reads them when it shows,
        /// edits, filters or drags nodes, whereas DevExpress applies each one to the tree.
        /// </summary>
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();
        public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event BeforeFocusNodeEventHandler BeforeFocusNode;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;

        object dataSource;
        public object DataSource { get { return dataSource; } set { dataSource = value; LoadFromDataSource(); } }

        public TreeListNode FocusedNode
        {
            get { return (SelectedNode as TreeNodeView)?.Node; }
            set { SelectedNode = value?.View; }
        }

        /// <summary>
        /// In this stub, Selection holds at most the focused node, because the TreeView selects
        /// only one node. DevExpress keeps every selected node when OptionsSelection.MultiSelect is
        /// on.
        /// </summary>
        public TreeListMultiSelection Selection { get { return new TreeListMultiSelection(FocusedNode); } }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) { return AppendNode(nodeData, parentNode, null); }
        public TreeListNode AppendNode(object nodeData, int parentNodeId) { return AppendNode(nodeData, FindNodeByID(parentNodeId)); }
        public TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex)
        {
            var node = AppendNode(nodeData, parentNodeId);
            node.View.ImageIndex = imageIndex; node.View.SelectedImageIndex = selectImageIndex; node.View.StateImageIndex = stateImageIndex;
            return node;
        }
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            var values = nodeData as object[] ?? (nodeData == null ? new object[0] : new[] { nodeData });
            var node = new TreeListNode(this, values) { Tag = tag };
            (parentNode == null ? Nodes : parentNode.Nodes).Add(node);
            return node;
        }

        public TreeListNode FindNodeByID(int id) { return GetNodeList().FirstOrDefault(n => n.Id == id); }
        public void ClearNodes() { Nodes.Clear(); }
        public void DeleteNode(TreeListNode node) { if (node == null) return; (node.ParentNode == null ? Nodes : node.ParentNode.Nodes).Remove(node); }
        public TreeListViewInfo ViewInfo { get { return new TreeListViewInfo(this); } }
        public void BeginUnboundLoad() { unboundLoad++; BeginUpdate(); }
        public void EndUnboundLoad() { if (--unboundLoad < 0) unboundLoad = 0; EndUpdate(); }
        public new void ExpandAll() { base.ExpandAll(); }
        public List<TreeListNode> GetNodeList()
        {
            var list = new List<TreeListNode>();
            void Walk(TreeListNodes ns) { foreach (var n in ns) { list.Add(n); Walk(n.Nodes); } }
            Walk(Nodes);
            return list;
        }
        public object GetDataRecordByNode(TreeListNode node) { return node?.DataRecord; }
        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            var h = HitTest(pt);
            // The column reported is always the first visible column, whatever the point's x, and
            // the type is only Cell or Empty. DevExpress reports the column under the point and
            // other zones, such as the expand button or the row indicator.
            return new TreeListHitInfo { Node = (h.Node as TreeNodeView)?.Node, Column = Columns.FirstOrDefault(c => c.Visible), HitInfoType = h.Node == null ? HitInfoType.Empty : HitInfoType.Cell, MousePoint = pt };
        }

        TreeListColumn CheckColumn { get { return Columns.FirstOrDefault(c => c.Visible && c.ColumnEdit is RepositoryItemCheckEdit); } }

        internal string TextOf(TreeListNode node)
        {
            var col = Columns.Where(c => c.Visible && c != CheckColumn).OrderBy(c => c.VisibleIndex).FirstOrDefault();
            return Convert.ToString(col == null ? (node.Values.Length > 0 ? node.Values[0] : null) : node.GetValue(col));
        }

        void LoadFromDataSource()
        {
            Nodes.Clear();
            var list = ListBindingHelper.GetList(dataSource) as IList;
            if (list == null) return;
            var props = ListBindingHelper.GetListItemProperties(list);
            var key = props.Find(KeyFieldName ?? "", true);
            var parent = props.Find(ParentFieldName ?? "", true);
            var byKey = new Dictionary<object, TreeListNode>();
            var pending = new List<Tuple<TreeListNode, object>>();
            BeginUpdate();
            foreach (var row in list)
            {
                var values = Columns.Select(c => props.Find(c.FieldName ?? "", true)?.GetValue(row)).ToArray();
                var node = new TreeListNode(this, values) { DataRecord = row };
                var k = key?.GetValue(row);
                if (k != null) byKey[k] = node;
                pending.Add(Tuple.Create(node, parent?.GetValue(row)));
            }
            foreach (var p in pending)
            {
                if (p.Item2 != null && byKey.TryGetValue(p.Item2, out var pn) && pn != p.Item1) pn.Nodes.Add(p.Item1);
                else Nodes.Add(p.Item1);
            }
            EndUpdate();
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            if (syncing) return;
            var args = new BeforeFocusNodeEventArgs(FocusedNode, (e.Node as TreeNodeView)?.Node);
            BeforeFocusNode?.Invoke(this, args);
            e.Cancel = !args.CanFocus;
        }

        TreeListNode lastFocused;
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            var old = lastFocused;
            lastFocused = FocusedNode;
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, lastFocused));
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            var node = (e.Node as TreeNodeView)?.Node;
            if (node == null || CustomDrawNodeCell == null && NodeCellStyle == null) { e.DrawDefault = true; base.OnDrawNode(e); return; }
            // Each visible column's cell: the columns share the tree's width, the first one's cell starts at the node's indent.
            var cols = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).DefaultIfEmpty().ToList();
            // Visible columns get equal shares of the client width here, so each column's Width
            // and MinWidth are ignored. DevExpress lays the cells out by the columns' widths.
            int width = ClientSize.Width / cols.Count;
            for (int i = 0; i < cols.Count; i++)
            {
                var a = new AppearanceObject { Font = Font, ForeColor = (e.State & TreeNodeStates.Selected) != 0 ? SystemColors.HighlightText : ForeColor, BackColor = (e.State & TreeNodeStates.Selected) != 0 ? SystemColors.Highlight : BackColor };
                NodeCellStyle?.Invoke(this, new GetCustomNodeCellStyleEventArgs(node, cols[i], a));
                var bounds = i == 0 ? new Rectangle(e.Bounds.X, e.Bounds.Y, Math.Max(e.Bounds.Width, width - e.Bounds.X), e.Bounds.Height) : new Rectangle(width * i, e.Bounds.Y, width, e.Bounds.Height);
                using (var cache = new GraphicsCache(e.Graphics))
                {
                    var args = new CustomDrawNodeCellEventArgs(cache, bounds, a, node, cols[i], i == 0 ? e.Node.Text : node.GetDisplayText(cols[i]));
                    CustomDrawNodeCell?.Invoke(this, args);
                    if (!args.Handled)
                    {
                        a.FillRectangle(cache, bounds);
                        a.DrawString(cache, args.CellText, bounds);
                    }
                }
            }
            base.OnDrawNode(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (CustomDrawNodeCell != null || NodeCellStyle != null) DrawMode = TreeViewDrawMode.OwnerDrawText;
            if (CheckColumn != null) CheckBoxes = true;
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            var node = (e.Node as TreeNodeView)?.Node;
            if (node != null && CheckColumn != null) node.SetValue(CheckColumn, e.Node.Checked);
        }

        internal void Sync(Action a) { syncing = true; try { a(); } finally { syncing = false; } }
    }

    /// <summary>What lies under a point of a tree list.</summary>
    public class TreeListHitTest
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
    }

    public class TreeListViewInfo
    {
        readonly TreeList tree;
        internal TreeListViewInfo(TreeList tree) { this.tree = tree; }
        public TreeListHitTest GetHitTest(Point pt)
        {
            var h = tree.CalcHitInfo(pt);
            return new TreeListHitTest { Node = h.Node, Column = h.Column, HitInfoType = h.HitInfoType };
        }
    }

    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        readonly List<TreeListNode> list = new List<TreeListNode>();
        internal TreeListMultiSelection(TreeListNode node) { if (node != null) list.Add(node); }
        /// <summary>Selects the node (the TreeView holds one selected node).</summary>
        public void Add(TreeListNode node) { if (node == null) return; list.Clear(); list.Add(node); node.TreeList.FocusedNode = node; }
        public int Count { get { return list.Count; } }
        public TreeListNode this[int index] { get { return list[index]; } }
        public IEnumerator<TreeListNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>The TreeView node that shows a TreeListNode.</summary>
    internal class TreeNodeView : TreeNode
    {
        public TreeNodeView(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    using DevExpress.XtraTreeList.Columns;

    public class TreeListNode
    {
        object[] values; bool visible = true;
        internal TreeListNode(TreeList tree, object[] values)
        {
            TreeList = tree;
            this.values = values ?? new object[0];
            Id = tree.nextNodeId++;
            View = new TreeNodeView(this);
            Nodes = new TreeListNodes(tree, this);
            View.Text = tree.TextOf(this);
        }
        public TreeList TreeList { get; }
        internal TreeNodeView View { get; }
        public int Id { get; }
        public TreeListNodes Nodes { get; }
        public TreeListNode ParentNode { get; internal set; }
        public object Tag { get; set; }
        internal object DataRecord { get; set; }
        internal object[] Values { get { return values; } }
        public bool Expanded { get { return View.IsExpanded; } set { if (value) View.Expand(); else View.Collapse(); } }
        public bool Checked { get { return View.Checked; } set { View.Checked = value; } }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                var owner = ParentNode == null ? TreeList.Nodes : ParentNode.Nodes;
                owner.UpdateShown(this);
            }
        }
        public bool Selected { get { return TreeList.FocusedNode == this; } set { if (value) TreeList.FocusedNode = this; } }
        public TreeListNode FirstNode { get { return Nodes.FirstNode; } }
        public TreeListNode LastNode { get { return Nodes.LastNode; } }

        public object GetValue(TreeListColumn column) { return column == null ? null : GetValue(column.AbsoluteIndex); }
        public object GetValue(int columnIndex)
        {
            if (DataRecord != null && columnIndex >= 0 && columnIndex < TreeList.Columns.Count)
            {
                var p = ListBindingHelper.GetListItemProperties(DataRecord).Find(TreeList.Columns[columnIndex].FieldName ?? "", true);
                if (p != null) return p.GetValue(DataRecord);
            }
            return columnIndex >= 0 && columnIndex < values.Length ? values[columnIndex] : null;
        }
        public object GetValue(string fieldName) { var c = TreeList.Columns[fieldName]; return c == null ? null : GetValue(c); }
        public string GetDisplayText(TreeListColumn column) { return Convert.ToString(GetValue(column)); }
        public void SetValue(TreeListColumn column, object value) { SetValue(column.AbsoluteIndex, value); }
        public void SetValue(int columnIndex, object value)
        {
            if (columnIndex < 0) return;
            if (columnIndex >= values.Length) Array.Resize(ref values, columnIndex + 1);
            values[columnIndex] = value;
            View.Text = TreeList.TextOf(this);
        }
        public void ExpandAll() { View.ExpandAll(); }
        public void Expand() { View.Expand(); }
        public void Collapse() { View.Collapse(); }
    }

    /// <summary>Child nodes of a node (or the root nodes); hidden nodes stay in the list but out of the TreeView.</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>, IEnumerable
    {
        readonly List<TreeListNode> list = new List<TreeListNode>();
        readonly TreeList tree; readonly TreeListNode parent;
        internal TreeListNodes(TreeList tree, TreeListNode parent) { this.tree = tree; this.parent = parent; }
        TreeNodeCollection Shown { get { return parent == null ? ((TreeView)tree).Nodes : parent.View.Nodes; } }
        public int Count { get { return list.Count; } }
        public TreeListNode this[int index] { get { return list[index]; } }
        public TreeListNode FirstNode { get { return list.FirstOrDefault(); } }
        public TreeListNode LastNode { get { return list.LastOrDefault(); } }
        public TreeList TreeList { get { return tree; } }
        public TreeListNode ParentNode { get { return parent; } }
        public TreeListNode Add(object[] nodeData) { return tree.AppendNode(nodeData, parent); }
        internal void Add(TreeListNode node)
        {
            node.ParentNode = parent;
            list.Add(node);
            if (node.Visible) tree.Sync(() => Shown.Add(node.View));
        }
        public void Remove(TreeListNode node)
        {
            if (!list.Remove(node)) return;
            tree.Sync(() => node.View.Remove());
        }
        public void RemoveAt(int index) { Remove(list[index]); }
        public void Clear() { list.Clear(); tree.Sync(() => Shown.Clear()); }
        public int IndexOf(TreeListNode node) { return list.IndexOf(node); }
        public bool Contains(TreeListNode node) { return list.Contains(node); }
        public IEnumerator<TreeListNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }

        internal TreeListNode Neighbour(TreeListNode node, int step)
        {
            int i = list.IndexOf(node) + step;
            return i >= 0 && i < list.Count ? list[i] : null;
        }

        internal void UpdateShown(TreeListNode node)
        {
            tree.Sync(() =>
            {
                if (!node.Visible) { node.View.Remove(); return; }
                if (node.View.TreeView != null) return;
                int pos = 0;
                foreach (var n in list) { if (n == node) break; if (n.Visible) pos++; }
                Shown.Insert(pos, node.View);
            });
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumn
    {
        internal TreeList tree;
        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Caption { get; set; } = "";
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public RepositoryItem ColumnEdit { get; set; }
        public FormatInfo Format { get; } = new FormatInfo();
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public int AbsoluteIndex { get { return tree == null ? -1 : tree.Columns.IndexOf(this); } }
        public TreeList TreeList { get { return tree; } }
    }

    public class TreeListColumnCollection : System.Collections.ObjectModel.Collection<TreeListColumn>
    {
        readonly TreeList tree;
        internal TreeListColumnCollection(TreeList tree) { this.tree = tree; }
        public TreeListColumn this[string fieldName] { get { return this.FirstOrDefault(c => c.FieldName == fieldName) ?? this.FirstOrDefault(c => c.Name == fieldName); } }
        public void AddRange(TreeListColumn[] columns) { foreach (var c in columns) Add(c); }
        public TreeListColumn AddField(string fieldName) { var c = new TreeListColumn { FieldName = fieldName, Caption = fieldName }; Add(c); return c; }
        public TreeListColumn ColumnByFieldName(string fieldName) { return this.FirstOrDefault(c => c.FieldName == fieldName); }
        protected override void InsertItem(int index, TreeListColumn item) { base.InsertItem(index, item); item.tree = tree; }
    }
}

namespace DevExpress.XtraVerticalGrid
{
    using DevExpress.XtraVerticalGrid.Rows;
    using DevExpress.XtraVerticalGrid.Events;

    public enum ScrollVisibility { Never, Always, Auto, Horizontal, Vertical, Both }
    public enum MultiSelectMode { RowSelect, CellSelect }
    public enum FindPanelVisibility { Default, Always, Never }
    public enum LayoutViewStyle { SingleRecordView, MultiRecordView, BandsView }

    public class VGridAppearances
    {
        public AppearanceObject RecordValue { get; } = new AppearanceObject();
        public AppearanceObject RowHeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject Category { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    public class VGridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ResizeHeaderPanel { get; set; } = true;
        public bool ResizeRowHeaders { get; set; } = true;
        public bool ResizeRowValues { get; set; } = true;
    }

    public class VGridOptionsFind
    {
        public bool ShowClearButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowFindButton { get; set; } = true;
        public FindPanelVisibility Visibility { get; set; }
    }

    public class VGridOptionsSelectionAndFocus
    {
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public MultiSelectMode MultiSelectMode { get; set; }
    }

    public class VGridOptionsView
    {
        public bool AutoScaleBands { get; set; }
        public bool ShowButtons { get; set; } = true;
        public bool ShowFocusedFrame { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
    }

    /// <summary>
    /// A grid with one row per field: the stand-in shows each visible row's caption and the records' values (of the
    /// DataSource rows, FieldName per row) in a DataGridView turned on its side, and raises the custom-draw events.
    /// </summary>
    public class VGridControlBase : UserControl, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        /// <summary>
        /// The inner grid is always read-only, so OptionsBehavior.Editable and
        /// RowProperties.ReadOnly have no effect in this stub. DevExpress lets values be edited in
        /// place in the grid.
        /// </summary>
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, ColumnHeadersVisible = false, VirtualMode = true, BorderStyle = BorderStyle.None, BackgroundColor = SystemColors.Window };
        object dataSource;
        public VGridControlBase()
        {
            Rows = new VGridRows(this);
            Controls.Add(grid);
            grid.CellValueNeeded += (s, e) => e.Value = e.ColumnIndex == 0 ? ShownRows[e.RowIndex].Properties.Caption : GetCellText(ShownRows[e.RowIndex], e.ColumnIndex - 1);
            grid.CellPainting += OnCellPainting;
        }
        public VGridRows Rows { get; }
        public VGridAppearances Appearance { get; } = new VGridAppearances();
        public VGridOptionsBehavior OptionsBehavior { get; } = new VGridOptionsBehavior();
        public VGridOptionsFind OptionsFind { get; } = new VGridOptionsFind();
        public VGridOptionsSelectionAndFocus OptionsSelectionAndFocus { get; } = new VGridOptionsSelectionAndFocus();
        public VGridOptionsView OptionsView { get; } = new VGridOptionsView();
        public ScrollVisibility ScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public LayoutViewStyle LayoutStyle { get; set; } = LayoutViewStyle.MultiRecordView;
        public int RecordWidth { get; set; } = 100;
        public int RowHeaderWidth { get; set; } = 100;
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public event CustomDrawRowHeaderCellEventHandler CustomDrawRowHeaderCell;
        public event CustomDrawRowValueCellEventHandler CustomDrawRowValueCell;

        // A bound grid repaints on its source's changes (the project sets values and repaints the control around it).
        public object DataSource { get { return dataSource; } set { dataSource = value; if (Records is IBindingList b) b.ListChanged += (s, e) => grid.Invalidate(); RefreshGrid(); } }
        protected IList Records { get { return ListBindingHelper.GetList(dataSource) as IList; } }
        internal List<BaseRow> ShownRows { get { return Rows.All().Where(r => r.Visible).ToList(); } }
        protected virtual int RecordCount { get { return Records?.Count ?? 0; } }

        protected virtual string GetCellText(BaseRow row, int record)
        {
            var list = Records;
            if (list == null || record < 0 || record >= list.Count) return "";
            var p = ListBindingHelper.GetListItemProperties(list).Find(row.Properties.FieldName ?? "", true);
            return p == null ? "" : Convert.ToString(p.GetValue(list[record]));
        }

        public void LayoutChanged() { RefreshGrid(); }

        public void RefreshGrid()
        {
            grid.Columns.Clear();
            grid.Columns.Add(new DataGridViewTextBoxColumn { Width = RowHeaderWidth });
            for (int i = 0; i < Math.Max(1, RecordCount); i++) grid.Columns.Add(new DataGridViewTextBoxColumn { Width = RecordWidth });
            grid.RowCount = ShownRows.Count;
            if (Appearance.RecordValue.Options.UseFont) grid.DefaultCellStyle.Font = Appearance.RecordValue.Font;
        }

        void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            var row = ShownRows[e.RowIndex];
            var a = new AppearanceObject();
            a.Assign(e.ColumnIndex == 0 ? Appearance.RowHeaderPanel : Appearance.RecordValue);
            if (a.ForeColor.IsEmpty) a.ForeColor = SystemColors.WindowText;
            if (a.BackColor.IsEmpty) a.BackColor = e.ColumnIndex == 0 ? SystemColors.Control : SystemColors.Window;
            if (row.Appearance.Options.UseTextOptions) a.TextOptions.Assign(row.Appearance.TextOptions);
            using (var cache = new GraphicsCache(e.Graphics))
            {
                bool handled;
                string text = Convert.ToString(e.FormattedValue);
                if (e.ColumnIndex == 0)
                {
                    var args = new CustomDrawRowHeaderCellEventArgs(cache, e.CellBounds, a, row, text);
                    CustomDrawRowHeaderCell?.Invoke(this, args);
                    handled = args.Handled; text = args.Caption;
                }
                else
                {
                    var args = new CustomDrawRowValueCellEventArgs(cache, e.CellBounds, a, row, e.ColumnIndex - 1, text);
                    CustomDrawRowValueCell?.Invoke(this, args);
                    handled = args.Handled; text = args.DisplayText;
                }
                if (!handled)
                {
                    a.FillRectangle(cache, e.CellBounds);
                    a.DrawString(cache, text, new Rectangle(e.CellBounds.X + 2 + row.Properties.Padding.Left, e.CellBounds.Y, e.CellBounds.Width - 4, e.CellBounds.Height));
                    e.Graphics.DrawRectangle(SystemPens.ControlLight, e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width - 1, e.CellBounds.Height - 1);
                }
            }
            e.Handled = true;
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); RefreshGrid(); }
    }

    public class VGridControl : VGridControlBase
    {
        public int IndentWidth { get; set; } = 12;
        protected virtual ViewInfo.BaseViewInfo CreateViewInfo(bool isPrinting) { return new ViewInfo.SingleRecordViewInfo(this, isPrinting); }
    }

    /// <summary>Shows the properties of SelectedObject (through the WinForms PropertyGrid).</summary>
    public class PropertyGridControl : VGridControlBase
    {
        readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
        public PropertyGridControl() { Controls.Add(grid); grid.BringToFront(); }
        public object SelectedObject { get { return grid.SelectedObject; } set { grid.SelectedObject = value; } }
    }
}

namespace DevExpress.XtraVerticalGrid.ViewInfo
{
    /// <summary>Layout information of a vertical grid; the project overrides RowIndentWidth. No drawing of its own.</summary>
    public abstract class BaseViewInfo
    {
        protected BaseViewInfo(VGridControlBase grid, bool isPrinting) { Grid = grid; IsPrinting = isPrinting; }
        public VGridControlBase Grid { get; }
        public bool IsPrinting { get; }
        public virtual int RowIndentWidth { get { return (Grid as VGridControl)?.IndentWidth ?? 12; } }
    }

    public class SingleRecordViewInfo : BaseViewInfo
    {
        public SingleRecordViewInfo(VGridControlBase grid, bool isPrinting) : base(grid, isPrinting) { }
    }

    public class MultiRecordViewInfo : BaseViewInfo
    {
        public MultiRecordViewInfo(VGridControlBase grid, bool isPrinting) : base(grid, isPrinting) { }
    }

    public class BandsViewInfo : BaseViewInfo
    {
        public BandsViewInfo(VGridControlBase grid, bool isPrinting) : base(grid, isPrinting) { }
    }
}

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        public string Caption { get; set; } = "";
        public string FieldName { get; set; } = "";
        public Padding Padding { get; set; }
        public FormatInfo Format { get; } = new FormatInfo();
        public bool ReadOnly { get; set; }
    }

    public abstract class BaseRow
    {
        protected BaseRow() { ChildRows = new VGridRows(null); }
        public string Name { get; set; } = "";
        public bool Visible { get; set; } = true;
        public int Height { get; set; } = -1;
        public object Tag { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public RowProperties Properties { get; } = new RowProperties();
        public VGridRows ChildRows { get; }
        public bool Expanded { get; set; } = true;
    }

    public class EditorRow : BaseRow
    {
        public EditorRow() { }
        public EditorRow(string fieldName) { Properties.FieldName = fieldName; Properties.Caption = fieldName; }
    }

    public class VGridRows : System.Collections.ObjectModel.Collection<BaseRow>
    {
        readonly VGridControlBase owner;
        internal VGridRows(VGridControlBase owner) { this.owner = owner; }
        public void AddRange(BaseRow[] rows) { foreach (var r in rows) Add(r); }
        public BaseRow this[string name] { get { return this.FirstOrDefault(r => r.Name == name); } }
        internal IEnumerable<BaseRow> All() { foreach (var r in this) { yield return r; foreach (var c in r.ChildRows.All()) yield return c; } }
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    using DevExpress.XtraVerticalGrid.Rows;

    public class CustomDrawRowHeaderCellEventArgs : EventArgs
    {
        public CustomDrawRowHeaderCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, BaseRow row, string caption)
        { Cache = cache; Bounds = bounds; Appearance = appearance; Row = row; Caption = caption; }
        public GraphicsCache Cache { get; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public BaseRow Row { get; }
        public RowProperties Properties { get { return Row.Properties; } }
        public string Caption { get; set; }
        public Rectangle CaptionRect { get { return Bounds; } }
        /// <summary>
        /// CellIndex is always 0 in this stub. DevExpress gives the index of the cell within a row
        /// that holds several editors.
        /// </summary>
        public int CellIndex { get { return 0; } }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawRowHeaderCellEventHandler(object sender, CustomDrawRowHeaderCellEventArgs e);

    public class CustomDrawRowValueCellEventArgs : EventArgs
    {
        public CustomDrawRowValueCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, BaseRow row, int recordIndex, string displayText)
        { Cache = cache; Bounds = bounds; Appearance = appearance; Row = row; RecordIndex = recordIndex; DisplayText = displayText; CellValue = displayText; }
        public GraphicsCache Cache { get; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public BaseRow Row { get; }
        public RowProperties Properties { get { return Row.Properties; } }
        public int RecordIndex { get; }
        public int CellIndex { get { return 0; } }
        public string CellText { get { return DisplayText; } }
        /// <summary>
        /// CellValue holds the display text string here. DevExpress passes the cell's underlying
        /// value.
        /// </summary>
        public object CellValue { get; }
        public string DisplayText { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawRowValueCellEventHandler(object sender, CustomDrawRowValueCellEventArgs e);
}

namespace DevExpress.XtraRichEdit
{
    public enum RichEditViewType { Simple, Draft, PrintLayout }
    public enum RichEditRulerVisibility { Auto, Visible, Hidden }
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml }

    public class RulerOptions
    {
        public bool ShowLeftIndent { get; set; } = true;
        public bool ShowRightIndent { get; set; } = true;
        public bool ShowTabs { get; set; } = true;
        public RichEditRulerVisibility Visibility { get; set; }
    }

    public class RichEditControlOptions
    {
        public RulerOptions HorizontalRuler { get; } = new RulerOptions();
        public RulerOptions VerticalRuler { get; } = new RulerOptions();
    }

    public class RichEditView
    {
        public Color BackColor { get; set; }
        public Padding Padding { get; set; }
        public bool AllowDisplayLineNumbers { get; set; }
    }

    public class RichEditViews
    {
        public RichEditView DraftView { get; } = new RichEditView();
        public RichEditView PrintLayoutView { get; } = new RichEditView();
        public RichEditView SimpleView { get; } = new RichEditView();
    }

    public class RichEditAppearance
    {
        public AppearanceObject Text { get; } = new AppearanceObject();
    }

    public class RichEditPopupMenu : DXPopupMenu
    {
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(RichEditPopupMenu menu) { Menu = menu; }
        public RichEditPopupMenu Menu { get; set; }
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>A text editor over the RichTextBox; its context menu (cut/copy/paste/select all) goes through PopupMenuShowing.</summary>
    public class RichEditControl : RichTextBox
    {
        public RichEditControl()
        {
            Appearance.Text.Changed += (s, e) => { if (Appearance.Text.Options.UseFont) Font = Appearance.Text.Font; if (!Appearance.Text.ForeColor.IsEmpty) ForeColor = Appearance.Text.ForeColor; };
        }
        public RichEditViewType ActiveViewType { get; set; }
        public RichEditAppearance Appearance { get; } = new RichEditAppearance();
        public RichEditControlOptions Options { get; } = new RichEditControlOptions();
        public RichEditViews Views { get; } = new RichEditViews();
        public IDXMenuManager MenuManager { get; set; }
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right) return;
            var menu = new RichEditPopupMenu();
            menu.Items.Add(new DXMenuItem("Cut", (s, a) => Cut()) { Tag = Commands.RichEditCommandId.CutSelection });
            menu.Items.Add(new DXMenuItem("Copy", (s, a) => Copy()) { Tag = Commands.RichEditCommandId.CopySelection });
            menu.Items.Add(new DXMenuItem("Paste", (s, a) => Paste()) { Tag = Commands.RichEditCommandId.PasteSelection });
            menu.Items.Add(new DXMenuItem("Select All", (s, a) => SelectAll()) { Tag = Commands.RichEditCommandId.SelectAll, BeginGroup = true });
            var args = new PopupMenuShowingEventArgs(menu);
            PopupMenuShowing?.Invoke(this, args);
            if (args.Menu != null && args.Menu.Items.Count > 0) args.Menu.Show(this, e.Location);
        }
    }
}

namespace DevExpress.XtraRichEdit.Commands
{
    public enum RichEditCommandId { None, CutSelection, CopySelection, PasteSelection, SelectAll, Undo, Redo }

    public static class CommandPopupMenu<T>
    {
        /// <summary>The item of the menu (searched through submenus when recursive) whose Tag is the command id.</summary>
        public static DXMenuItem GetDXMenuItemById(DXPopupMenu menu, T id, bool recursive)
        {
            return Find(menu, id, recursive);
        }

        static DXMenuItem Find(DXSubMenuItem menu, T id, bool recursive)
        {
            foreach (var i in menu.Items)
            {
                if (i.Tag is T t && Equals(t, id)) return i;
                if (recursive && i is DXSubMenuItem sub) { var f = Find(sub, id, true); if (f != null) return f; }
            }
            return null;
        }
    }
}
