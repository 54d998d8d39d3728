/*
 * Handles clicks on the action-button cells of the positions grid and exposes the control's tab
 * page. For a clicked row, GridCellClicked reads the row's identifiers, checks an Allow* gate for
 * the clicked button, and then either cancels the position's active buy or sell orders through
 * KillOrders, or closes, reverses or doubles portfolio positions through ModifyPosition.
 * ModifyPosition builds market orders while holding the positions lock and asks for confirmations
 * only after leaving it. Orders are sent only once every confirmation succeeds. KillOrders
 * confirms first, copies the matching active orders under the orders lock, and then cancels them.
 */
namespace GUI
{
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;
    using Core;
    using Core.Enums.MetricaEnums;
    using Core.Helpers;
    using Core.Managers;
    using Core.Model.ClientMessages;
    using Core.Model.InvestIdea;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraTab;
    using GUI.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;

    public partial class PositionsControl : TwoRowsControl, ITabbedControl, IDisposable, IGroupOutsideSelection
    {
        /// <summary>
        /// Any exception from reading the row or from the actions is logged here rather than raised
        /// to the grid. This includes an invalid cast when a cell holds DBNull.
        /// </summary>
        protected override void GridCellClicked(int rowHandle, GridColumn column)
        {
            try
            {
                var row = gridView.GetDataRow(rowHandle);
                if (row == null) return;

                // All six values are unboxed before the clicked column is checked. A null or
                // mistyped cell therefore throws even when the click was not on a button column.
                var idObject = (int)row[IdObject.ColumnHandle];
                var idRazdel = (int)row[_idRazdelColumnHandle];
                var idRazdelType = (RazdelType)row[IdRazdelType.ColumnHandle];
                var idSubAccount = (int)row[IdSubAccount.ColumnHandle];
                var torgPos = (double)row[TorgPos.ColumnHandle];
                var lot = (int)row[Lot.ColumnHandle];

                if (column == btnKillBuy)
                {
                    if (AllowRemoveBuyOrders(row))
                        KillOrders(new PositionManager.PositionKey(idObject, idRazdel), OrderDirection.Buy);
                }
                else if (column == btnKillSell)
                {
                    if (AllowRemoveSellOrders(row))
                        KillOrders(new PositionManager.PositionKey(idObject, idRazdel), OrderDirection.Sell);
                }
                else if (column == btnKillPosition)
                {
                    // Close, Reverse and Double all use the same AllowKillPosition gate.
                    if (AllowKillPosition(row))
                        ModifyPosition(idObject, idRazdelType, idSubAccount, PositionModificationType.Close, torgPos);
                }
                else if (column == btnRevers)
                {
                    if (AllowKillPosition(row))
                        ModifyPosition(idObject, idRazdelType, idSubAccount, PositionModificationType.Reverse, torgPos);
                }
                else if (column == btnDouble)
                {
                    if (AllowKillPosition(row))
                        ModifyPosition(idObject, idRazdelType, idSubAccount, PositionModificationType.Double, torgPos);
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("PositionControl.GridCellClicked exception", ex);
            }
        }

        /// <summary>
        /// Nothing is sent until the loop has finished. A missing FinInfoExt, a failed order
        /// creation or a section mismatch on any position returns early and discards every order
        /// built so far. A sub-account with no code returns before anything is built.
        /// </summary>
        private void ModifyPosition(int idObject, RazdelType idRazdelType, int idSubAccount, PositionModificationType idType, double positionValue)
        {
            string message;

            var rCode = DataStorageSharedHelper.GetCodeBySubAccountId(idSubAccount);
            if (string.IsNullOrEmpty(rCode))
                return;

            var ordersCreated = new List<ClientOrderEntity>();
            // This is reassigned on each pass. Because idType is fixed for the call, every order
            // is sent with the same origin value.
            var sendFrom = OrderSendFrom.Unknown;
            var confirmations = new List<Func<bool>>();
            lock (PositionManager.Instance.SubAccountPositions.Locker)
            {
                var byPortfolios = (IIndexedEnumerable<int, ClientSubAccPositionEntity>)PositionManager.Instance.SubAccountPositions[(int)PositionLocation.Portfolio];
                // Only positions in the Portfolio location for this object and sub-account are
                // used. A position is skipped if it is flat or its section type differs from the
                // row's.
                foreach (var subAccountPosition in byPortfolios[idObject].Where(p => p.IdSubAccount == idSubAccount))
                {
                    var position = subAccountPosition.GetPosition();
                    if (position.TorgPos == 0) continue;

                    var razdel = DataStorageShared.SubAccountRazdels.Primary[subAccountPosition.IdRazdel];
                    if (razdel == null || razdel.IdRazdelType != idRazdelType)
                        continue;

                    var fiBalance = DataStorageShared.FinInfoExt[subAccountPosition.IdFiBalance];
                    if (fiBalance == null)
                    {
                        Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, "Не найден FinInfoExt для IdFI = " + subAccountPosition.IdFiBalance));
                        return;
                    }

                    ClientOrderEntity order;
                    // A market order; the switch below sets its direction and quantity.
                    if (!OrderSendManager.CreateClientOrderEntity(subAccountPosition.IdFiBalance, OrderType.Market, QuantityType.Qty, rCode, out message,
                        out order, LifeTime.Day))
                    {
                        Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, message));
                        return;
                    }

                    switch (idType)
                    {
                        case PositionModificationType.Close:
                            // For example, with TorgPos 5, Close sells and Reverse sells an amount
                            // computed from 10. Double buys an amount computed from 5. With
                            // TorgPos -3, Close and Reverse buy and Double sells.
                            order.Quantity = GetQuantity(position.TorgPos, fiBalance.Lot);
                            order.BuySell = (position.TorgPos > 0) ? OrderDirection.Sell : OrderDirection.Buy;
                            sendFrom = OrderSendFrom.PositionsControlByClose;
                            break;
                        case PositionModificationType.Reverse:
                            order.BuySell = (position.TorgPos > 0) ? OrderDirection.Sell : OrderDirection.Buy;
                            order.Quantity = GetQuantity(position.TorgPos * 2, fiBalance.Lot);
                            sendFrom = OrderSendFrom.PositionsControlByRevert;
                            break;
                        case PositionModificationType.Double:
                            order.BuySell = (position.TorgPos < 0) ? OrderDirection.Sell : OrderDirection.Buy;
                            order.Quantity = GetQuantity(position.TorgPos, fiBalance.Lot);
                            sendFrom = OrderSendFrom.PositionsControlByDouble;
                            break;
                    }

                    // A position whose computed quantity is zero gets no order and no confirmation
                    // prompt.
                    if (order.Quantity == 0) continue;

                    // The order's section comes from the sub-account code. It must match the
                    // position's section, otherwise the whole modification is abandoned.
                    if (order.IdRazdel != subAccountPosition.IdRazdel)
                    {
                        Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, string.Format("RCode для IdFI = {0} не соотствует разделу {1}",
                            subAccountPosition.IdFiBalance, subAccountPosition.IdRazdel)));
                        return;
                    }

                    var code = DataStorageShared.GetSecurityCode(fiBalance.IdFI);
                    // Confirmation is asked once per non-flat position after the lock is released,
                    // using the row's value rather than this position's. Declining cancels the
                    // orders already collected as well.
                    var lotValue = fiBalance.Lot;
                    // lotValue and code are copied into locals declared inside the loop, so each
                    // deferred prompt shows its own instrument's lot and security code.
                    confirmations.Add(() => ConfirmPositionModification(this, idType, positionValue, lotValue, code));

                    ordersCreated.Add(order);
                }
            }

            // The prompts run in order, and the first refusal stops the remaining prompts and all
            // sending. With no prompts, there are also no orders to send.
            foreach (var confirm in confirmations)
                if (!confirm())
                    return;

            // CanCreateDoubleOrder is checked for each order on its own, so a rejected order does
            // not stop the others from being sent.
            foreach (var order in ordersCreated)
                if (ClientOrderHelper.CanCreateDoubleOrder(order, this))
                    OrderSendManager.SendOrder(order, true, sendFrom);
        }

        /// <summary>
        /// If the object cannot be found, a placeholder showing "N/A" is used so the confirmation
        /// can still be shown. The prompt is answered before the orders lock is taken.
        /// </summary>
        private void KillOrders(PositionManager.PositionKey positionKey, OrderDirection direction)
        {
            var objectEntity = DataStorageShared.GetObjectsByIdObject(positionKey.IdObject) ?? new ObjectEntity { SymbolObject = "N/A", IdObject = positionKey.IdObject };
            if (!ConfirmKillOrders(this, direction == OrderDirection.Sell ? "заявки на продажу" : "заявки на покупку", objectEntity.SymbolObject))
                return;

            IList<OrderEntityEx> orders;
            lock (OrdersManager.Instance.AllOrders.Locker)
            {
                // ToList copies the matching orders while the lock is held, so the cancel calls
                // below work on a fixed list outside the lock.
                orders = OrdersManager.Instance.GetPositionActiveOrders(positionKey).Where(order => order.BuySell == direction).ToList();
            }
            if (orders.Count > 0)
            {
                // A single order goes through CancelOrder and several go through CancelOrders.
                // Each reason string carries that order's status id and revision.
                if (orders.Count == 1)
                {
                    OrderSendManager.CancelOrder(orders[0], true, "PositionsControl.KillOrders " + orders[0].IdOrderStatus + " " + orders[0].OrderStatusRevision);
                    return;
                }
                OrderSendManager.CancelOrders(orders, true, (o) => "PositionsControl.KillOrders " + o.IdOrderStatus + " " + o.OrderStatusRevision);
            }
        }

        public XtraTabControl TabControl { get { return xtraTabControl; } }
        public bool Updating { get; set; }

        /// <summary>
        /// When append is false, TabPageNames is replaced with a new dictionary, so earlier headers
        /// are dropped. When it is true, the existing dictionary is handed to the updater.
        /// </summary>
        public ITabbedControlUpdater CreateUpdater(IEnumerable<ITabHeader> headers, bool append = false)
        {
            if (!append)
                TabPageNames = new Dictionary<int, TabPageHeader>();
            return new TabbedControlUpdater(this, headers, append, TabPageNames);
        }
    }
}
