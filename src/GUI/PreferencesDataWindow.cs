/*
 * Loads the informer's appearance settings from Control into the editors and builds a list with
 * one "all rows" item followed by one item per popup column. Apply writes appearance back at once,
 * while column edits go into the private _columns set, which is shared with the PopupQuotesInfo
 * singleton. That set is copied back to Control only in FinalApply. ItemListForm adds columns
 * through GetItems and ItemActivated, the list's remove handler drops them, and drag-and-drop
 * reorders them. Each change re-points PopupQuotesInfo.Instance.Columns whenever _columns is
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace GUI
{
    public partial class PreferencesDataWindow : PreferencesBase, ItemListForm.IItemProvider
    {
        public event Action<object, string> ItemAdded;

        public event Action<object> ItemRemoved;

        /// <summary>
        /// Working copy of the popup columns; Control._infoPopups stays untouched until FinalApply.
        /// </summary>
        private ISet<BandedGridColumn> _columns;
        private Cursor _dragCursor;

        public PreferencesDataWindow()
        {
            InitializeComponent();
        }


        protected override void FillParamsInternal()
        {
            InformerRowInterval.Value = Control.InformerRowInterval;

            InformerValueColor.Color = Control.InformerValueColor;
            // The size is truncated to an integer before display, so a 10.5 pt font shows as "10".
            InformerValueSize.Text = ((int)Control.InformerValueFont.Size).ToString(CultureInfo.InvariantCulture);
            InformerValueBold.Checked = Control.InformerValueFont.Bold;
            InformerValueItalic.Checked = Control.InformerValueFont.Italic;
            
            InformerColumnColor.Color = Control.InformerColumnColor;
            InformerColumnSize.Text = ((int)Control.InformerColumnFont.Size).ToString(CultureInfo.InvariantCulture);
            InformerColumnBold.Checked = Control.InformerColumnFont.Bold;
            InformerColumnItalic.Checked = Control.InformerColumnFont.Italic;

            InformerBackColor.Color = Control.InformerBackColor;
            // The list is built only on the first fill; later calls refresh only the editors.
            if (_settingsItems.Items.Count != 0)
            {
                return;
            }

            _settingsItems.SuspendLayout();

            // Added first, so this item sits at index 0; the drag-drop handler relies on that.
            var itemCommon = AddAllItem();

            var table = (System.Data.DataTable)Control.GridControl.DataSource;
            // A copy, so removing or adding columns here does not change the control's set before
            // FinalApply.
            _columns = new HashSet<BandedGridColumn>(Control._infoPopups);
            Func<BandedGridColumn, bool> columnsFilter;
            if (Control is QuotesControl)
            {
                var changeColumnName = ((QuotesControl)Control).Change.Name;
                // A QuotesControl's Change column is listed even when it is hidden from the
                // customization form.
                columnsFilter = c => c.OptionsColumn.ShowInCustomizationForm || c.Name == changeColumnName;
            }
            else
            {
                columnsFilter = c => c.OptionsColumn.ShowInCustomizationForm;
            }

            foreach (var column in _columns.Where(columnsFilter))
            {
                AddItem(column);
            }

            itemCommon.Expanded = true;
            _settingsItems.ResumeLayout();

            var focusedRowHandle = 0;
            // Defaults are row handle 0 and a 10x10 area at (5,20) of the control in screen
            // coordinates; they are used when the table is empty.
            var rect = Control.RectangleToScreen(new Rectangle(5, 20, 10, 10));
            if (table.Rows.Count > 0)
            {
                try
                {
                    // If any step below throws, the values assigned before the exception are kept.
                    focusedRowHandle = Control.gridView.FocusedRowHandle;
                    rect = Control.gridView.GetCellRect(focusedRowHandle, Control.gridView.VisibleColumns[0]);
                    rect = Control.RectangleToScreen(rect);
                }
                catch
                {
                }
            }
            else
            {
                table.NewRow();
            }

            // The singleton receives the same set instance, so later Add calls on _columns are
            // visible to it; replacing _columns requires reassigning Columns.
            PopupQuotesInfo.Instance.Ctrl = Control;
            PopupQuotesInfo.Instance.Columns = _columns;
            PopupQuotesInfo.Instance.View = Control.gridView;
            PopupQuotesInfo.Instance.RowHandle = focusedRowHandle;
            PopupQuotesInfo.Instance.Rect = rect;
        }

        private void AddItem(BandedGridColumn column)
        {
            var item = _settingsItems.AddItem(column.Caption, 35);
            item.checkEdit.Visible = false;
            // Removal and drag-drop read the column back from Tag.
            item.Tag = column;
            item.ShowExpandButton = false;
            item.Expandable = false;
            item.RemoveAllowed = true;

            item.TopPanel.MouseMove += (sender, e) =>
            {
                if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
                {
                    // A snapshot of the item becomes the drag cursor; DoDragDrop then runs the
                    // drag with the item itself as data.
                    var bitmap = ADUtils.CreateBitmap(item.Width, item.Height);
                    item.DrawToBitmap(bitmap, new Rectangle(0, 0, item.Width, item.Height));
                    _dragCursor = new Cursor(bitmap.GetHicon());
                    item.DoDragDrop(item, DragDropEffects.Move);
                }
            };
            item.GiveFeedback += (sender, e) =>
            {
                e.UseDefaultCursors = false;
                // The custom cursor is used only for a Move effect; otherwise the default cursors
                // return.
                if ((e.Effect & DragDropEffects.Move) == DragDropEffects.Move && _dragCursor != null)
                {
                    Cursor.Current = _dragCursor;
                }
                else
                {
                    e.UseDefaultCursors = true;
                }
            };
        }

        private TorlafenListItem AddAllItem()
        {
            // The height is 10 plus the panel height (10 + 121 = 131), so the moved appearance
            // panel fits inside the item.
            var itemCommon = _settingsItems.AddItem(@"<Все строки сводки>", 10 + panelControlCell1.Height);
            itemCommon.checkEdit.Visible = false;
            itemCommon.ShowExpandButton = true;
            itemCommon.ShowAddButton = true;
            itemCommon.RemoveAllowed = false;
            panelControlCell1.Parent = itemCommon.ContainerPanel;
            panelControlCell1.Visible = true;
            itemCommon.OnAdd += s =>
            {
                // The opened list calls GetItems to offer columns and ItemActivated when one is
                // chosen.
                ItemListForm.Show(this, ParentForm);
            };
            return itemCommon;
        }

        protected override void Apply(bool preApply)
        {
            Control.InformerRowInterval = (int) InformerRowInterval.Value;

            Control.InformerValueFont = GetFont(InformerValueSize, InformerValueBold, InformerValueItalic);
            Control.InformerValueColor = InformerValueColor.Color;
            
            Control.InformerColumnColor = InformerColumnColor.Color;
            Control.InformerColumnFont = GetFont(InformerColumnSize, InformerColumnBold, InformerColumnItalic);
            
            Control.InformerBackColor = InformerBackColor.Color;

            // Refreshes the popup so it shows the new appearance.
            PopupQuotesInfo.Instance.UpdateData();
        }

        public override void FinalApply()
        {
            // Replaces the control's popup columns with the edited set.
            Control._infoPopups.Clear();
            foreach (var c in _columns)
            {
                Control.InfoPopupsAdd(c);
            }
        }

        private void torlafenList1_OnItemRemove(TorlafenListItem obj)
        {
            var column = (BandedGridColumn)obj.Tag;
            PopupQuotesInfo.Instance.RemoveColumn(column);
            _columns.Remove(column);
            // The set is copied to a new instance, which is then handed to the popup.
            _columns = new HashSet<BandedGridColumn>(_columns.ToList());
            PopupQuotesInfo.Instance.Columns = _columns;

            // The column is now absent from _columns, so GetItems offers it again.
            ItemAdded?.Invoke(column, column.Caption);
        }

        public IEnumerable<KeyValuePair<object, string>> GetItems()
        {
            // Without a grid view no column can be offered.
            if (Control.gridView == null)
            {
                return new List<KeyValuePair<object, string>>();
            }
            var allColumns = Control.gridView.Columns.OfType<BandedGridColumn>();
            var nonVisibleColumns = allColumns.Except(_columns).ToList();

            if (Control is QuotesControl)
            {
                var changeColumnName = ((QuotesControl)Control).Change.Name;
                // Because && binds tighter than ||, the Change column qualifies by name alone,
                // even with a negative ColumnHandle.
                return
                    nonVisibleColumns.Where(c => c.Name == changeColumnName || c.OptionsColumn.ShowInCustomizationForm && (c.ColumnHandle >= 0)).Select(
                        c => new KeyValuePair<object, string>(c, c.Caption));
            }

            return
                nonVisibleColumns.Where(c => c.OptionsColumn.ShowInCustomizationForm && (c.ColumnHandle >= 0)).Select(
                    c => new KeyValuePair<object, string>(c, c.Caption));
        }

        
        /// <summary>
        /// Wraps a column so that a combo box displays its caption.
        /// </summary>
        public class GridBandComboBoxItem
        {
            public BandedGridColumn Column;

            public GridBandComboBoxItem(BandedGridColumn column)
            {
                Column = column;
            }

            public override string ToString()
            {
                return Column.Caption;
            }
        }
        public void ItemActivated(object item)
        {
            var column = (BandedGridColumn)item;
            PopupQuotesInfo.Instance.AddColumn(column);
            // The same set is shared with the popup, so no reassignment is needed here.
            _columns.Add(column);
            AddItem(column);

            ItemRemoved?.Invoke(column);
        }

        public void DialogClosed()
        {
            Control.RefreshControl();
        }

        private void _settingsItems_DragEnter(object sender, DragEventArgs e)
        {
            // Only list items dragged from this page are accepted, as a move.
            if (e.Data.GetDataPresent(typeof(TorlafenListItem)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void _settingsItems_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(TorlafenListItem)))
            {
                var point = _settingsItems.PointToClient(new Point(e.X, e.Y));
                var item = (TorlafenListItem)e.Data.GetData(typeof(TorlafenListItem));

                // The search starts at 1 so a column never goes above the "all rows" item. The
                // target is the first item whose bottom edge is at or below the drop point.
                int index = 1;
                for (; index < _settingsItems.Items.Count; index++)
                {
                    if (_settingsItems.Items[index].Bottom >= point.Y)
                    {
                        break;
                    }
                }

                // A drop below every item leaves index at Count; with 4 items, 4 becomes 3, the
                // last item.
                index = Math.Min(index, _settingsItems.Items.Count - 1);
                if (_settingsItems.Items[index] != item)
                {
                    _settingsItems.MoveItem(item, index);
                    // The set is rebuilt from the items' Tags in list order. OfType drops the "all
                    // rows" item, whose Tag is not a column.
                    _columns = new HashSet<BandedGridColumn>(_settingsItems.Items.Select(it => it.Tag).OfType<BandedGridColumn>());
                    PopupQuotesInfo.Instance.Columns = _columns;
                    PopupQuotesInfo.Instance.UpdateData();
                }
            }
        }
    }
}
