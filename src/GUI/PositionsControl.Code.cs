/*
 * Keeps a grid of trading positions in step with the shared position store and draws per-row
 * action buttons. ReloadPositions takes a locked snapshot of every position, rebuilds the group
 * tabs and refills the rows. UpdatePositions patches only the rows whose keys changed. The tabs
 * must be built before the rows: selecting a page sets SelectedGroup, and IsShown reads it
 * together with the direction filter and the grouping. PositionRows maps each position key to its
 * DataRow, so every add or remove touches both the table and that map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Helpers;
using Core.Managers;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTab;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// Позиции, the rest: the positions of PositionManager in the grid (all at once by
    /// ReloadPositions, the changed ones from Engine by UpdatePositions), narrowed to long or short
    /// positions and, with grouping, to the account or sub-account of the chosen tab; the cell
    /// buttons (cancel buy/sell orders, close, reverse, double) with their confirmations; the
    /// grouping menu and the caption buttons.
    /// </summary>
    public partial class PositionsControl
    {
        /// <summary>
        /// The positions shown: long or short ones as the direction filter says, under a name
        /// that tells the filter and the grouping apart.
        /// </summary>
        private FilteredIndexProperties<ClientTradePosition> GetFilterConditionName()
        {
            // The direction is read once so that the filter and the name it is stored under always
            // agree.
            LongShortFilterType direction = _idDirectionFilterType;
            Func<ClientTradePosition, bool> filter;
            switch (direction)
            {
                case LongShortFilterType.Long:
                    // Positions without a section never pass any filter. Long and short split on
                    // the sign of TorgPos, so a flat position with TorgPos 0 shows only under the
                    // default case.
                    filter = p => p.SubAccountRazdel != null && p.TorgPos > 0;
                    break;
                case LongShortFilterType.Short:
                    filter = p => p.SubAccountRazdel != null && p.TorgPos < 0;
                    break;
                default:
                    filter = p => p.SubAccountRazdel != null;
                    break;
            }
            return new FilteredIndexProperties<ClientTradePosition>("PositionsControl " + direction + " " + grouping, filter, GetHashCode());
        }

        private bool IsShown(ClientTradePosition position)
        {
            // The direction filter comes first. With grouping on, a position must then also belong
            // to the selected tab's account or sub-account.
            if (!GetFilterConditionName().Filter(position))
                return false;
            switch (grouping)
            {
                case GridGroupType.Account:
                    // A negative SelectedGroup means no tab is chosen, so every position that
                    // passes the filter stays. SelectPage sets it to -2 for a page without an int
                    // tag.
                    return SelectedGroup < 0 || position.IdAccount == SelectedGroup;
                case GridGroupType.SubAccount:
                    return SelectedGroup < 0 || position.IdSubAccount == SelectedGroup;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Rebuilds the group tabs and puts every position shown in the grid.
        /// </summary>
        public void ReloadPositions()
        {
            // Nothing can be shown before the table exists, so a call made that early is ignored.
            if (dataTable == null)
                return;
            var positions = AllPositions();
            // The tabs go first because SelectPage fixes SelectedGroup, which IsShown uses while
            // FillRows picks the rows.
            UpdateTabs(positions);
            FillRows(positions);
        }

        private static List<ClientTradePosition> AllPositions()
        {
            // The values are copied to a list inside the lock, so callers can enumerate them later
            // without holding it.
            lock (PositionManager.Instance.Positions.Locker)
                return PositionManager.Instance.Positions.Values.ToList();
        }

        private void FillRows(IEnumerable<ClientTradePosition> positions)
        {
            // The table and PositionRows are both emptied so that no key is left pointing at a
            // removed row. BeginLoadData and EndLoadData bracket the mass load.
            dataTable.BeginLoadData();
            dataTable.Clear();
            PositionRows.Clear();
            foreach (var position in positions.Where(IsShown))
                ApplyPosition(position);
            dataTable.EndLoadData();
        }

        /// <summary>
        /// Refreshes, adds or drops the rows of the positions that changed.
        /// </summary>
        public void UpdatePositions(IEnumerable<PositionManager.PositionKey> keys)
        {
            // While Updating is set, incremental changes are dropped; a later full reload is what
            // brings the rows back in line.
            if (dataTable == null || Updating)
                return;
            dataTable.BeginLoadData();
            foreach (var key in keys)
            {
                ClientTradePosition position;
                // The lock is held only for the lookup. A key missing from the store yields null
                // here, and its row is then removed below.
                lock (PositionManager.Instance.Positions.Locker)
                    position = PositionManager.Instance.Positions.Primary[key];
                // A position that still exists but no longer passes the filter or tab check loses
                // its row as well. A key without a row is simply skipped.
                if (position != null && IsShown(position))
                    ApplyPosition(position);
                else
                {
                    DataRow row;
                    if (PositionRows.TryGetValue(key, out row))
                    {
                        dataTable.Rows.Remove(row);
                        PositionRows.Remove(key);
                    }
                }
            }
            dataTable.EndLoadData();
        }

        private void ApplyPosition(ClientTradePosition position)
        {
            // The position converts implicitly to its key. That same key indexes PositionRows and
            // asks for the position's active orders.
            PositionManager.PositionKey key = position;
            DataRow row;
            // A row is created and registered only the first time a key appears; after that the
            // same row is overwritten in place.
            if (!PositionRows.TryGetValue(key, out row))
            {
                row = dataTable.NewRow();
                dataTable.Rows.Add(row);
                PositionRows[key] = row;
            }
            // The instrument's fields are written first, then the section's, then the position's
            // own. The instrument and the section are each skipped when absent.
            ObjectEntity instrument = DataStorageShared.Objects[position.IdObject];
            if (instrument != null)
                Engine.UpdateRowFromEntity(row, instrument);
            if (position.SubAccountRazdel != null)
                Engine.UpdateRowFromEntity(row, position.SubAccountRazdel);
            Engine.UpdateRowFromEntity(row, position);
            row[_dangerLevelColumnHandle] = DangerLevel(position);
            row[_isCloseEnabledColumnHandle] = position.IsCloseEnabled;
            row[_idRazdelColumnHandle] = position.IdRazdel;
            // The Instructions column holds the number of active orders for the position, not the
            // orders themselves.
            row[Instructions.Name] = OrdersManager.Instance.GetPositionActiveOrders(key).Count;
        }

        /// <summary>
        /// How short the position is: today, by tomorrow's cash position or by the plan.
        /// </summary>
        private static PositionsDangerLevel DangerLevel(ClientTradePosition position)
        {
            // The checks run from the nearest horizon outward, so the first negative value wins.
            // With TodayPos 5, NalPos -2 and TorgPos -3 the result is TomorrowShort.
            if (position.TodayPos < 0)
                return PositionsDangerLevel.TodayShort;
            if (position.NalPos < 0)
                return PositionsDangerLevel.TomorrowShort;
            return position.TorgPos < 0 ? PositionsDangerLevel.PlanShort : PositionsDangerLevel.None;
        }

        /// <summary>
        /// With grouping, one tab per account (or sub-account) holding positions, the chosen group's
        /// tab (or the first) selected and holding the grid; without, the one page.
        /// </summary>
        private void UpdateTabs(IEnumerable<ClientTradePosition> positions)
        {
            // The handler is detached so that clearing and selecting pages here does not trigger a
            // second reload of the rows. The finally block reattaches it even when the method
            // returns early or throws.
            xtraTabControl.SelectedPageChanged -= xtraTabControl1_SelectedPageChanged;
            try
            {
                if (grouping == GridGroupType.None)
                {
                    xtraTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
                    // The single page is put back only when it is missing. Without grouping the
                    // tab headers are hidden, and SelectedGroup is not touched because IsShown
                    // ignores it in that mode.
                    if (!xtraTabControl.TabPages.Contains(xtraTabPage1))
                    {
                        xtraTabControl.TabPages.Clear();
                        xtraTabControl.TabPages.Add(xtraTabPage1);
                    }
                    // the grid's place on the one page is its panel (a grid on the page itself lies under the panel)
                    panelControl.Controls.Add(gridControl);
                    xtraTabControl.SelectedTabPage = xtraTabPage1;
                    return;
                }
                xtraTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
                var filter = GetFilterConditionName().Filter;
                // Tabs are built only from positions that pass the direction filter. They are
                // keyed by account or sub-account id in ascending order, and each tab carries its
                // code and the number of positions in it.
                var groups = positions.Where(filter)
                    .GroupBy(p => grouping == GridGroupType.Account ? p.IdAccount : p.IdSubAccount)
                    .OrderBy(g => g.Key)
                    .Select(g => new TabPageHeader(g.Key,
                        grouping == GridGroupType.Account ? DataStorageSharedHelper.GetCodeByAccountId(g.Key, true) : DataStorageSharedHelper.GetCodeBySubAccountId(g.Key, true),
                        g.Count()))
                    .ToList();
                xtraTabControl.TabPages.Clear();
                using (var updater = CreateUpdater(groups.Cast<ITabHeader>()))
                    foreach (var header in groups)
                        updater.Add(header);
                TabPageHeader selected;
                // The previously chosen group keeps its tab when it still has one; otherwise the
                // first tab is taken. With no tabs at all, nothing is selected and SelectedGroup
                // keeps its old value.
                if (TabPageNames.TryGetValue(SelectedGroup, out selected))
                    SelectPage(selected.Page);
                else if (xtraTabControl.TabPages.Count > 0)
                    SelectPage(xtraTabControl.TabPages[0]);
            }
            finally
            {
                xtraTabControl.SelectedPageChanged += xtraTabControl1_SelectedPageChanged;
            }
        }

        private void SelectPage(XtraTabPage page)
        {
            xtraTabControl.SelectedTabPage = page;
            // Adding the grid to the page's controls moves it off its previous parent, so the
            // single grid always follows the selected page.
            page.Controls.Add(gridControl);
            SelectedGroup = page.Tag is int ? (int)page.Tag : -2;
        }

        private void xtraTabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            if (e.Page == null)
                return;
            SelectPage(e.Page);
            // A tab chosen by the user narrows the rows again; the tabs themselves are left as
            // they are.
            FillRows(AllPositions());
        }

        #region Cell buttons

        private bool HasActiveOrders(DataRow row, OrderDirection direction)
        {
            // The key is rebuilt from the instrument id and the section id stored in the row, so
            // the orders are looked up without going back to the position store.
            var key = new PositionManager.PositionKey((int)row[IdObject.ColumnHandle], (int)row[_idRazdelColumnHandle]);
            return OrdersManager.Instance.GetPositionActiveOrders(key).Any(o => o.BuySell == direction);
        }

        private bool AllowRemoveBuyOrders(DataRow row)
        {
            return HasActiveOrders(row, OrderDirection.Buy);
        }

        private bool AllowRemoveSellOrders(DataRow row)
        {
            return HasActiveOrders(row, OrderDirection.Sell);
        }

        /// <summary>
        /// A position can be closed (reversed, doubled) when its section allows it and it is not
        /// flat.
        /// </summary>
        private bool AllowKillPosition(DataRow row)
        {
            // The is-checks keep DBNull cells from being cast. Both the close flag and a nonzero
            // TorgPos are required, and the reverse and double buttons use the same test.
            return row[_isCloseEnabledColumnHandle] is bool && (bool)row[_isCloseEnabledColumnHandle] &&
                   row[TorgPos.ColumnHandle] is double && (double)row[TorgPos.ColumnHandle] != 0;
        }

        /// <summary>
        /// Pieces of whole lots in the position: 125 with lot 10 gives 120.
        /// </summary>
        private static int GetQuantity(double position, int lot)
        {
            // The fraction is cut off before the lots are counted. For example, -37.9 with lot 5
            // gives 37, then 37 / 5 * 5 = 35; a lot of 1 or less returns the whole pieces.
            int pieces = (int)Math.Abs(position);
            return lot > 1 ? pieces / lot * lot : pieces;
        }

        private static bool ConfirmKillOrders(IWin32Window owner, string what, string symbol)
        {
            // Only an explicit Yes counts as consent; closing the dialog declines.
            return XtraMessageBox.Show(owner, string.Format("Снять все {0} по {1}?", what, symbol), "Снятие заявок",
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static bool ConfirmPositionModification(IWin32Window owner, PositionModificationType type, double position, int lot, string code)
        {
            string action;
            // Every type other than Reverse and Double is worded as a close.
            switch (type)
            {
                case PositionModificationType.Reverse:
                    action = "Перевернуть";
                    break;
                case PositionModificationType.Double:
                    action = "Удвоить";
                    break;
                default:
                    action = "Закрыть";
                    break;
            }
            return XtraMessageBox.Show(owner, string.Format("{0} позицию {1} ({2}, лот {3})?", action, code, position, lot), "Позиция",
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void DrawCellButton(RowCellCustomDrawEventArgs e, Rectangle r, string caption, bool enabled)
        {
            // The background is always painted, so a disabled button shows as an empty cell in the
            // row colour.
            e.Graphics.FillRectangle(Brushes[RowColor], r);
            if (!enabled)
                return;
            // The frame is inset by one pixel and shrunk by three, so it stays inside the cell.
            // Math.Max keeps a tiny cell from giving a zero or negative size.
            var button = new Rectangle(r.X + 1, r.Y + 1, Math.Max(1, r.Width - 3), Math.Max(1, r.Height - 3));
            using (var pen = new Pen(MainFontColor))
                e.Graphics.DrawRectangle(pen, button);
            // When the grid has no row font, the control's own font is used.
            e.Graphics.DrawString(caption, gridView.Appearance.Row.Font ?? Font, Brushes[MainFontColor], button, formatButtons);
        }

        private void DrawKillBuy(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DataRow row = gridView.GetDataRow(e.RowHandle);
            DrawCellButton(e, r, "×П", row != null && AllowRemoveBuyOrders(row));
        }

        private void DrawKillSell(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DataRow row = gridView.GetDataRow(e.RowHandle);
            DrawCellButton(e, r, "×П", row != null && AllowRemoveSellOrders(row));
        }

        private void DrawKillPosition(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DataRow row = gridView.GetDataRow(e.RowHandle);
            DrawCellButton(e, r, "Закр.", row != null && AllowKillPosition(row));
        }

        private void DrawReversOrDouble(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DataRow row = gridView.GetDataRow(e.RowHandle);
            // One drawing routine serves two columns, and the column being painted decides the
            // caption.
            DrawCellButton(e, r, e.Column == btnRevers ? "Рев." : "×2", row != null && AllowKillPosition(row));
        }

        #endregion

        #region Texts

        private Dictionary<GridColumn, Func<GridColumn, int, string>> InitializeTextGetters()
        {
            // Only these three columns get their text from a custom getter.
            return new Dictionary<GridColumn, Func<GridColumn, int, string>>
            {
                { YieldValue, GetYieldText },
                { MatDate, GetMaturityDateText },
                { NextCoupon, GetNextCouponText }
            };
        }

        public override bool GetText(GridColumn column, int rowHandle, out string text)
        {
            Func<GridColumn, int, string> getter;
            // Before the getter table is set up, and for every other column, the text comes from
            // the base implementation.
            if (_textGetters != null && _textGetters.TryGetValue(column, out getter))
            {
                text = getter(column, rowHandle);
                return true;
            }
            return base.GetText(column, rowHandle, out text);
        }

        #endregion

        #region Window events

        /// <summary>
        /// After a saved grid layout is applied: the button columns keep their fixed widths and
        /// the positions and tabs are built for the grouping and filter read with it.
        /// </summary>
        public void CorrectConfigLoading()
        {
            // A saved layout may carry other widths for the button columns, so fixed,
            // non-resizable widths are applied again before the reload.
            foreach (var column in new[] { btnKillBuy, btnKillSell, btnKillPosition, btnRevers, btnDouble })
            {
                column.OptionsColumn.FixedWidth = true;
                column.OptionsColumn.AllowSize = false;
            }
            ReloadPositions();
        }

        private void parent_Shown(object sender, EventArgs e)
        {
            ReloadPositions();
        }

        private void parent_FormCaptionButtonPressed(ADCaptionButton button)
        {
            // Caption buttons other than these two are ignored here.
            switch (button.Action.Action)
            {
                case ToolBarAction.GroupingOnOff:
                    popupMenuGrouping.ShowPopup(Cursor.Position);
                    break;
                case ToolBarAction.BestFitColumns:
                    gridView.BestFitColumns();
                    break;
            }
        }

        public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            return new List<ToolBarActionAndData>
            {
                new ToolBarActionAndData(ToolBarAction.GroupingOnOff, null, AdSubMenus.asmRight),
                new ToolBarActionAndData(ToolBarAction.BestFitColumns, null, AdSubMenus.asmUnused)
            };
        }

        /// <summary>
        /// The context menu gets "Обновить" and "Вывод средств" the first time it opens.
        /// </summary>
        private void PositionsControl_BeforePopup(object sender, CancelEventArgs e)
        {
            // A non-null _bbiRefresh marks that both items are already in the menu, so they are
            // added only once.
            if (_bbiRefresh != null)
                return;
            _bbiRefresh = new BarButtonItem { Caption = "Обновить" };
            _bbiRefresh.ItemClick += bbiRefresh_ItemClick;
            _bbiWithdraw = new BarButtonItem { Caption = "Вывод средств" };
            _bbiWithdraw.ItemClick += bbiWithdraw_ItemClick;
            AddPopupMenuItemBefore(_bbiRefresh, barButtonItemClone, true);
            AddPopupMenuItemBefore(_bbiWithdraw, barButtonItemClone, false);
        }

        private void bbiRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            ReloadPositions();
        }

        private void bbiWithdraw_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The dialog is modal and is disposed as soon as it closes.
            using (var form = new Views.Forms.MoneyTransferForm(new Views.Forms.MoneyTransferAddressProvider()))
                form.ShowDialog(this);
        }

        private void bciGroupNone_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // While the check marks are being set in code, assignChecked stops the events from
            // feeding back. Unchecking an item is ignored, so only the newly checked item chooses
            // the grouping.
            if (assignChecked || !((BarCheckItem)e.Item).Checked)
                return;
            // Any item other than the two grouping items selects no grouping.
            Grouping = e.Item == bciGroupByAccount ? GridGroupType.Account : e.Item == bciGroupBySybaccount ? GridGroupType.SubAccount : GridGroupType.None;
            // The check marks are re-synced so that exactly one item matches the grouping now in
            // effect.
            popupMenuGrouping_BeforePopup(null, null);
        }

        private void popupMenuGrouping_BeforePopup(object sender, CancelEventArgs e)
        {
            assignChecked = true;
            bciGroupNone.Checked = grouping == GridGroupType.None;
            bciGroupByAccount.Checked = grouping == GridGroupType.Account;
            bciGroupBySybaccount.Checked = grouping == GridGroupType.SubAccount;
            assignChecked = false;
        }

        private void popupMenuGrouping_CloseUp(object sender, EventArgs e)
        {
            // The toolbar button stays pressed while any grouping is active.
            if (BaseForm != null)
                BaseForm.SetButtonChecked(ToolBarAction.GroupingOnOff, grouping != GridGroupType.None);
        }

        /// <summary>
        /// The chosen row's instrument and sub-account go to the linked windows.
        /// </summary>
        private void gridView_DataRowSelectedEx(DataRow dr)
        {
            if (dr == null || BaseForm == null)
                return;
            // Each id is sent only when its cell holds an int, so empty cells are skipped one at a
            // time.
            if (dr[IdFiBalance.ColumnHandle] is int)
                BaseForm.InstrumentSelected((int)dr[IdFiBalance.ColumnHandle], BaseForm);
            if (dr[IdSubAccount.ColumnHandle] is int)
                BaseForm.SubAccountSelected((int)dr[IdSubAccount.ColumnHandle]);
        }

        private void gridControl_Load(object sender, EventArgs e)
        {
            ReloadPositions();
        }

        private void gridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
        }

        private void gridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
        }

        private void gridView_MouseLeave(object sender, EventArgs e)
        {
            // The stored row handle is reset to -1 once the pointer leaves the grid.
            _infoRowHandle = -1;
        }

        #endregion
    }
}
