namespace GUI
{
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
    using SELRABEX.Common.Helpers;

    /// <summary>
    /// Positions: the rows are the positions of PositionManager that pass the window's direction
    /// filter; grouped by account or sub-account, each group is a tab and the grid shows the
    /// selected group's positions. Button columns cancel the position's buy or sell orders, close,
    /// reverse or double it.
    /// </summary>
    public partial class PositionsControl
    {
        #region Rows

        /// <summary>
        /// The index of the positions this window shows: its name says the grouping and the
        /// direction filter, so windows with the same settings share one index.
        /// </summary>
        private FilteredIndexProperties<ClientTradePosition> GetFilterConditionName()
        {
            var direction = _idDirectionFilterType;
            return new FilteredIndexProperties<ClientTradePosition>(
                "PositionsControl " + Grouping + " " + direction,
                position => direction == LongShortFilterType.All
                            || (direction == LongShortFilterType.Long ? position.TorgPos > 0 : position.TorgPos < 0));
        }

        /// <summary>
        /// The window's index, keyed by the group of each position (-1 without grouping). The
        /// caller holds the positions lock.
        /// </summary>
        private IIndexedEnumerable<int, ClientTradePosition> GetGroupIndex()
        {
            Func<ClientTradePosition, int> key;
            switch (grouping)
            {
                case GridGroupType.Account:
                    key = position => position.IdAccount;
                    break;
                case GridGroupType.SubAccount:
                    key = position => position.IdSubAccount;
                    break;
                default:
                    key = position => -1;
                    break;
            }
            return Engine.Instance.GetIndex<PositionManager.PositionKey, ClientTradePosition>(PositionManager.Instance.Positions, GetFilterConditionName(), key);
        }

        /// <summary>
        /// Builds the tabs (one per account or sub-account holding positions) and the rows of the
        /// selected one again.
        /// </summary>
        private void ReloadPositions()
        {
            if (gridControl == null)
                return;

            var headers = new List<TabPageHeader>();
            lock (PositionManager.Instance.Positions.Locker)
            {
                var index = GetGroupIndex();
                PositionManager.Instance.Positions.SubscribeIndex(index, GetHashCode());
                if (grouping != GridGroupType.None)
                    foreach (var count in index.Count().Where(c => c.Value > 0).OrderBy(c => c.Key))
                        headers.Add(new TabPageHeader(count.Key, GetGroupCaption(index[count.Key].First()), count.Value));
            }

            xtraTabControl.SelectedPageChanged -= xtraTabControl1_SelectedPageChanged;
            try
            {
                using (var updater = CreateUpdater(headers.Cast<ITabHeader>()))
                    foreach (var header in headers)
                        updater.Add(header);

                XtraTabPage page;
                if (headers.Count == 0)
                {
                    xtraTabControl.TabPages.Add(xtraTabPage1);
                    page = xtraTabPage1;
                }
                else
                {
                    TabPageHeader selected;
                    page = TabPageNames.TryGetValue(SelectedGroup, out selected) ? selected.Page : headers[0].Page;
                }
                xtraTabControl.ShowTabHeader = headers.Count > 0 ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
                xtraTabControl.SelectedTabPage = page;
                ShowPage(page);
            }
            finally
            {
                xtraTabControl.SelectedPageChanged += xtraTabControl1_SelectedPageChanged;
            }
        }

        /// <summary>
        /// The grid moves to the page, and shows the positions of the page's group.
        /// </summary>
        private void ShowPage(XtraTabPage page)
        {
            if (page == null)
                return;
            if (panelControl.Parent != page)
                page.Controls.Add(panelControl);
            if (grouping != GridGroupType.None && page.Tag is int)
                SelectedGroup = (int)page.Tag;
            FillRows();
        }

        private string GetGroupCaption(ClientTradePosition position)
        {
            if (grouping == GridGroupType.Account)
                return DataStorageSharedHelper.GetCodeByAccountId(position.IdAccount, true);
            return position.SubAccountRazdel == null
                ? position.IdAccount + "/" + position.IdSubAccount
                : DataStorageSharedHelper.GetCodeBySubAccountId(position.SubAccountRazdel.IdSubAccount, true);
        }

        /// <summary>
        /// The rows of the group shown: one per position, with its instrument's and section's
        /// columns.
        /// </summary>
        private void FillRows()
        {
            if (dataTable == null)
                return;
            List<ClientTradePosition> positions;
            lock (PositionManager.Instance.Positions.Locker)
                positions = GetGroupIndex()[grouping == GridGroupType.None ? -1 : SelectedGroup].ToList();

            lock (locker)
            {
                dataTable.BeginLoadData();
                try
                {
                    dataTable.Rows.Clear();
                    PositionRows.Clear();
                    foreach (var position in positions)
                    {
                        var row = dataTable.NewRow();
                        FillRow(row, position);
                        dataTable.Rows.Add(row);
                        PositionRows[position] = row;
                    }
                }
                finally
                {
                    dataTable.EndLoadData();
                }
            }
        }

        /// <summary>
        /// A position changed: its row is updated, added or (when it left the window's group or
        /// filter) removed.
        /// </summary>
        public void UpdatePosition(ClientTradePosition position)
        {
            if (dataTable == null)
                return;
            bool shown;
            lock (PositionManager.Instance.Positions.Locker)
                shown = GetGroupIndex()[grouping == GridGroupType.None ? -1 : SelectedGroup].Contains(position);
            lock (locker)
            {
                DataRow row;
                PositionRows.TryGetValue(position, out row);
                if (!shown)
                {
                    if (row != null)
                    {
                        PositionRows.Remove(position);
                        dataTable.Rows.Remove(row);
                    }
                    return;
                }
                if (row == null)
                {
                    row = dataTable.NewRow();
                    FillRow(row, position);
                    dataTable.Rows.Add(row);
                    PositionRows[position] = row;
                }
                else
                    FillRow(row, position);
            }
        }

        private void FillRow(DataRow row, ClientTradePosition position)
        {
            ControlTableUpdater.ApplyUpdates(typeof(PositionsControl), row, position);
            var objectEntity = DataStorageShared.Objects[position.IdObject];
            if (objectEntity != null)
                ControlTableUpdater.ApplyUpdates(typeof(PositionsControl), row, objectEntity);
            if (position.SubAccountRazdel != null)
                ControlTableUpdater.ApplyUpdates(typeof(PositionsControl), row, position.SubAccountRazdel);
            row[_dangerLevelColumnHandle] = GetDangerLevel(position);
            row[_isCloseEnabledColumnHandle] = position.IsCloseEnabled;
            row[_idRazdelColumnHandle] = position.IdRazdel;
        }

        /// <summary>
        /// How short the position is: today, by plan, or tomorrow.
        /// </summary>
        private static PositionsDangerLevel GetDangerLevel(ClientTradePosition position)
        {
            if (position.TorgPos < 0)
                return PositionsDangerLevel.TodayShort;
            if (position.PlanShort < 0)
                return PositionsDangerLevel.PlanShort;
            if (position.TomorrowShort < 0)
                return PositionsDangerLevel.TomorrowShort;
            return PositionsDangerLevel.None;
        }

        /// <summary>
        /// After a layout is loaded: the grouping menu and the rows follow the loaded grouping
        /// and direction filter.
        /// </summary>
        public void CorrectConfigLoading()
        {
            SyncGroupingItems();
            ReloadPositions();
        }

        #endregion

        #region Cell texts

        private Dictionary<GridColumn, Func<GridColumn, int, string>> InitializeTextGetters()
        {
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
            if (_textGetters != null && _textGetters.TryGetValue(column, out getter))
            {
                text = getter(column, rowHandle);
                return true;
            }
            return base.GetText(column, rowHandle, out text);
        }

        /// <summary>
        /// The columns shown from other data sort by that data: yield as a number, the dates as
        /// dates.
        /// </summary>
        private void gridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (dataTable == null || (e.Column != YieldValue && e.Column != MatDate && e.Column != NextCoupon))
                return;
            IComparable value1 = SortValue(e.Column, e.ListSourceRowIndex1), value2 = SortValue(e.Column, e.ListSourceRowIndex2);
            e.Result = value1 == null ? (value2 == null ? 0 : -1) : (value2 == null ? 1 : value1.CompareTo(value2));
            e.Handled = true;
        }

        private IComparable SortValue(GridColumn column, int listSourceRow)
        {
            if (listSourceRow < 0 || listSourceRow >= dataTable.Rows.Count)
                return null;
            var row = dataTable.Rows[listSourceRow];
            if (column == MatDate)
            {
                var objectEntity = DataStorageShared.Objects[(int)row[IdObject.Name]];
                return objectEntity == null ? (IComparable)null : objectEntity.MatDateObject;
            }
            var finInfoExt = DataStorageShared.FinInfoExt[(int)row[IdFiBalance.Name]];
            if (column == NextCoupon)
                return finInfoExt == null ? (IComparable)null : finInfoExt.NextCoupon;
            var quote = ((BaseInitManager<ExchangeQuoteClient, PacketItem>)QuotesManager.Instance)[(int)row[IdFiBalance.Name]];
            return quote == null ? (IComparable)null : ((FinInfoEntity)quote).Yield;
        }

        #endregion

        #region Buttons

        private bool AllowRemoveBuyOrders(DataRow row)
        {
            return Convert.ToDouble(row[LongOrders.Name]) != 0;
        }

        private bool AllowRemoveSellOrders(DataRow row)
        {
            return Convert.ToDouble(row[ShortOrders.Name]) != 0;
        }

        private bool AllowKillPosition(DataRow row)
        {
            return (bool)row[_isCloseEnabledColumnHandle] && Convert.ToDouble(row[TorgPos.Name]) != 0;
        }

        private void DrawKillBuy(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DrawButton(e, r, "X пок.", AllowRemoveBuyOrders);
        }

        private void DrawKillSell(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DrawButton(e, r, "X прод.", AllowRemoveSellOrders);
        }

        private void DrawKillPosition(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DrawButton(e, r, "Закрыть", AllowKillPosition);
        }

        private void DrawReversOrDouble(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DrawButton(e, r, e.Column == btnRevers ? "Реверс" : "x2", AllowKillPosition);
        }

        /// <summary>
        /// A cell button: its caption in the main font colour when the action applies to the
        /// row, greyed out otherwise.
        /// </summary>
        private void DrawButton(RowCellCustomDrawEventArgs e, Rectangle r, string caption, Func<DataRow, bool> allowed)
        {
            var row = gridView.GetDataRow(e.RowHandle);
            Color back = gridView.Appearance.Row.BackColor;
            e.Graphics.FillRectangle(Brushes[back.IsEmpty ? RowColor : back], r);
            if (row == null)
                return;
            Color color = allowed(row) ? MainFontColor : InactiveRowColor;
            var button = new Rectangle(r.X + 1, r.Y + 1, Math.Max(1, r.Width - 3), Math.Max(1, r.Height - 3));
            using (var pen = new Pen(Color.FromArgb(90, color)))
                e.Graphics.DrawRectangle(pen, button);
            e.Graphics.DrawString(caption, gridView.Appearance.Row.Font ?? Font, Brushes[color], button, formatButtons);
        }

        /// <summary>
        /// Quantity of an order for the position: its size rounded down to whole lots.
        /// </summary>
        private static int GetQuantity(double position, int lot)
        {
            if (lot <= 0)
                lot = 1;
            return (int)(Math.Abs(position) / lot) * lot;
        }

        private static bool ConfirmKillOrders(Control owner, string what, string symbol)
        {
            if (AppConfig.Common.DisableKillConfirmation)
                return true;
            return XtraMessageBox.Show(owner, string.Format("Снять все {0} по {1}?", what, symbol), "Подтверждение",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Asks whether to close, reverse or double the position (unless order confirmation is
        /// off); BaseForm asks it too before closing a position from elsewhere.
        /// </summary>
        public static bool ConfirmPositionModification(Control owner, PositionModificationType type, double position, int lot, string symbol)
        {
            if (AppConfig.Common.DisableOrderConfirmation)
                return true;
            string action;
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
            return XtraMessageBox.Show(owner, string.Format("{0} позицию {1} по {2} ({3} лот.)?", action, position, symbol, GetQuantity(position, lot) / Math.Max(1, lot)),
                "Подтверждение", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        #endregion

        #region Form and grid events

        private void parent_Shown(object sender, EventArgs e)
        {
            ReloadPositions();
        }

        private void parent_FormCaptionButtonPressed(ADCaptionButton button)
        {
            switch (button.Action.Action)
            {
                case ToolBarAction.BestFitColumns:
                    gridView.BestFitColumns();
                    break;
                case ToolBarAction.GroupingOnOff:
                    button.Checked = true;
                    var point = ParentForm.Location;
                    point.X += button.ButtonRectangle.X;
                    point.Y += button.ButtonRectangle.Bottom;
                    popupMenuGrouping.ShowPopup(point);
                    break;
            }
        }

        private void gridControl_Load(object sender, EventArgs e)
        {
            SyncGroupingItems();
        }

        /// <summary>
        /// The focused position's instrument and sub-account become the linked windows'.
        /// </summary>
        private void gridView_DataRowSelectedEx(DataRow dr)
        {
            if (dr == null || BaseForm == null)
                return;
            try
            {
                BaseForm.ObjectSelected((int)dr[IdObject.Name]);
                BaseForm.SubAccountSelected((int)dr[IdSubAccount.Name]);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("PositionsControl.DataRowSelectedEx", ex, "error");
            }
        }

        private void gridView_MouseLeave(object sender, EventArgs e)
        {
            _infoRowHandle = -1;
        }

        /// <summary>
        /// A group row shows the group's value in the grouping font and colour, with its row count
        /// in the counter's.
        /// </summary>
        private void gridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes[RowColor], e.Bounds);
            string text = Convert.ToString(gridView.GetGroupRowValue(e.RowHandle));
            using (var font = new Font(MainFont, GroupingFontHeight, FontStyle.Bold))
            using (var counterFont = new Font(MainFont, CounterFontHeight))
            {
                var size = e.Graphics.MeasureString(text, font);
                e.Graphics.DrawString(text, font, Brushes[GroupingColor], e.Bounds.X + 4, e.Bounds.Y);
                e.Graphics.DrawString("(" + gridView.GetChildRowCount(e.RowHandle) + ")", counterFont, Brushes[CounterColor],
                    e.Bounds.X + 8 + size.Width, e.Bounds.Y + 2);
            }
            e.Handled = true;
        }

        private void xtraTabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            if (Updating)
                return;
            ShowPage(e.Page);
        }

        #endregion

        #region Menus

        private void SyncGroupingItems()
        {
            bciGroupNone.Checked = grouping == GridGroupType.None;
            bciGroupByAccount.Checked = grouping == GridGroupType.Account;
            bciGroupBySybaccount.Checked = grouping == GridGroupType.SubAccount;
        }

        private void popupMenuGrouping_BeforePopup(object sender, CancelEventArgs e)
        {
            assignChecked = true;
            SyncGroupingItems();
            assignChecked = false;
        }

        private void popupMenuGrouping_CloseUp(object sender, EventArgs e)
        {
            if (BaseForm != null)
                BaseForm.SetButtonChecked(ToolBarAction.GroupingOnOff, Grouping != GridGroupType.None);
        }

        private void bciGroupNone_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            var item = e.Item as BarCheckItem;
            if (assignChecked || item == null || !item.Checked)
                return;
            Grouping = item == bciGroupByAccount ? GridGroupType.Account
                     : item == bciGroupBySybaccount ? GridGroupType.SubAccount
                     : GridGroupType.None;
            assignChecked = true;
            SyncGroupingItems();
            assignChecked = false;
        }

        protected override void InitPopupMenu()
        {
            base.InitPopupMenu();
            _bbiRefresh = new BarButtonItem { Caption = "Обновить" };
            _bbiRefresh.ItemClick += bbiRefresh_ItemClick;
            _bbiWithdraw = new BarButtonItem { Caption = "Вывод средств" };
            _bbiWithdraw.ItemClick += bbiWithdraw_ItemClick;
            AddPopupMenuItemBefore(_bbiRefresh, barButtonItemExport, true);
            AddPopupMenuItemBefore(_bbiWithdraw, barButtonItemExport, false);
        }

        /// <summary>
        /// The context menu offers the new order on the focused position's instrument, refreshing
        /// the positions and the money transfers.
        /// </summary>
        private void PositionsControl_BeforePopup(object sender, CancelEventArgs e)
        {
            bbiNewOrder.Visibility = BarItemVisibility.Always;
            bbiBestFit.Visibility = BarItemVisibility.Always;
            _bbiRefresh.Visibility = BarItemVisibility.Always;
            var row = GetSelectedRow();
            _bbiWithdraw.Visibility = row != null && row[IsMoney.Name] is bool && (bool)row[IsMoney.Name]
                ? BarItemVisibility.Always
                : BarItemVisibility.Never;
        }

        private void bbiRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            ReloadPositions();
        }

        private void bbiWithdraw_ItemClick(object sender, ItemClickEventArgs e)
        {
            BaseForm.BuildForm(FormType.OperationsTransfer, null).Show();
        }

        #endregion
    }
}
