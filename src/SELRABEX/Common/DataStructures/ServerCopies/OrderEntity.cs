/*
 * Keeps the server copy of an order and folds later copies of the same order into it.
 * MergeOrder(newOrder, out log) asks WhatUpdateNeeded to compare status, revision, Rest,
 * ExtOrderNum and ExtSessId and choose an UpdateAction. It applies that action through
 * MergeOrder(newOrder, action) and CopyWithMask, then passes the action, the old status and the
 * old ToMergeString line to OrderStatusAuditFuction, a slot that OrderStatusAudit fits. Three int
 * words, Mask0 to Mask2, hold one presence bit per field: XxxMask reads or flips a bit, and
 * XxxWithMask assigns the field and sets its bit. An incoming copy must have its compared bits
 * set, or WhatUpdateNeeded throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Threading;

using SELRABEX.Common.DataStructures.Settings;
using SELRABEX.Common.Helpers;
using AD.Utils;
using NetProtocolEngine.Common;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Server copy of an order: the client order plus exchange-side fields (Rest, ExtOrderNum,
    /// ExtSessId, timestamps), derived quantities and per-field mask bits. Merges change instances
    /// in place, and none of the members shown here take a lock. MergeOrder also writes to its
    /// argument during Full, Backwards and ExceptStatus merges, so neither object should be touched
    /// from another thread while a merge runs.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class OrderEntity : ClientOrderEntity, ICopyable<OrderEntity>
    {
        /// <summary>
        /// вызывается при изменении статуса
        /// </summary>
        public Action<UpdateAction, OrderStatus, string> OrderStatusAuditFuction;
        
        /// <summary>
        /// Per-thread cache of the thread label printed by ToMergeString. The first ToMergeString
        /// call on each thread fills it, and it is never refreshed, so renaming a thread later does
        /// not change the label. Unnamed threads get the fixed text MergeString.
        /// </summary>
        [ThreadStatic]
        private static string _threadName;

        public override EntityType TypeID => EntityType.OrderEntity;

        /// <summary>
        /// Login обработавшего заявку трейдера
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Every assignment passes through the debug handler first, including assignments made by
        /// IdOrderStatusWithMask, by StatusOnly merges and by the constructor.
        /// </summary>
        public OrderStatus IdOrderStatus
        {
            get => _idOrderStatus;
            set
            {
                // The handler runs before the field changes. The logged line therefore shows the
                // old status in its Stat column and the new value after the "=> " marker and a
                // tab, e.g. Working to Kill logs Stat=Working … ] => followed by a tab and Kill.
                // Moving the call below the assignment would print the new status in both places.
                InfoHandlerDebugOnly?.Invoke(ToMergeString("=> ",value.ToString()), "order_status");
                _idOrderStatus = value;
            }
        }

        /// <summary>
        /// Private backing member of IdOrderStatus; code that writes it directly bypasses the debug
        /// handler.
        /// </summary>
        private OrderStatus _idOrderStatus { get; set; }

        /// <summary>
        /// Optional callback, null unless set. It receives a log line and the tag order_status on
        /// each IdOrderStatus assignment, and no other member shown here calls it.
        /// </summary>
        public InfoHandlerDelegate InfoHandlerDebugOnly { get; set; }

        /// <summary>
        /// Файл-номер последнего изменения статуса
        /// </summary>
        public Int32 OrderStatusRevision { get; set; }

        /// <summary>
        /// Остаток для исполнения
        /// </summary>
        public Int32 Rest { get; set; }
        /// <summary>
        /// Derived quantity: the smaller of OpenQuantity and Rest, further capped by ConfirmedRest
        /// when that smaller value is positive. If the minimum is zero or negative, it is returned
        /// as is, even when ConfirmedRest is lower.
        /// </summary>
        public Int32 EntryRest
        {
            get
            {
                var entryRest = OpenQuantity <= Rest ? OpenQuantity : Rest;
                // Example: OpenQuantity 30 and Rest 50 give 30. With Quantity 100 and
                // ConfirmedQuantity 60, ConfirmedRest is 50 - 40 = 10, so 30 > 10 and the result
                // is 10. With OpenQuantity 0 the result is 0 whatever ConfirmedRest is.
                if (entryRest > 0 && entryRest > ConfirmedRest)
                {
                    entryRest = ConfirmedRest;
                }
                return entryRest;
            }
            // The setter discards its value, so EntryRestWithMask only sets the mask bit, and any
            // code assigning EntryRest changes nothing. The value always comes from the getter
            // above.
            set
            {}
        }
        /// <summary>
        /// Цена из OrderEntity. Присутствует в OrderEntity
        /// </summary>
        public Double Price { get; set; }

        /// <summary>
        /// Реально введённая под стоп цена
        /// </summary>
        public Double DisplayPrice 
        {
            // Picks the stored price to show by order type: LMT, TRL, BRS and BSL show LimitPrice,
            // STP and STL show StopPrice, TRS and TSL show Price, and any other type, None
            // included, shows 0.
            get
            {
                switch (IdOrderType)
                {
                    case OrderType.LMT:
                    case OrderType.TRL:
                    case OrderType.BRS:
                    case OrderType.BSL:
                        return LimitPrice;
                    case OrderType.STP:
                    case OrderType.STL:
                        return StopPrice;
                    case OrderType.TRS:
                    case OrderType.TSL:
                        return Price;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Идентификатор сессии (тоже OLE дата
        /// </summary>
        public Int32 ExtSessId { get; set; }

        /// <summary>
        /// Номер заявки в Liquidity
        /// </summary>
        public Int64 ExtOrderNum { get; set; }

        /// <summary>
        /// Исполнено за сессию
        /// </summary>
         public Int32 SessionFilled { get; set; }

        /// <summary>
        /// Время поступления последнего изменения
        /// </summary>
        public DateTime OrderUpdateTime { get; set; }       

        /// <summary>
        /// Средняя цена сделок по заявке
        /// </summary>
        public Double FilledPrice { get; set; }

        /// <summary>
        /// Ошибки брокера, из-за которых не удалось подать в биржевую систему очередную
        /// заявку (пока - только сделки РЕПО)
        /// </summary>
        public String BrokerComment { get; set; }

        public Messages BrokerErrorCode { get; set; }

        /// <summary>
        /// Время подписи OrderEntity микросервисом
        /// </summary>
        public DateTime BaTime { get; set; }

        #region Дополнительные поля, сформированные на серваке

        /// <summary>
        /// Объём, который отослан на биржу
        /// </summary>
        public Int32 ConfirmedQuantity { get; set; }

        /// <summary>
        /// Id кросса 1011/8 для отправки на биржу MFTI. 
        /// Для каждого пользователя своя нумерация
        /// </summary>
        public Int64 KillNumEDocument { get; set; }

        /// <summary>
        /// Время отправки
        /// </summary>
        public DateTime SentTime { get; set; }

        /// <summary>
        /// Терминалы - Время успешной отправки
        /// </summary>
        public DateTime SendCompletedTime { get; set; }

        /// <summary>
        /// Time отмены
        /// </summary>
        public DateTime KillTime { get; set; }

        /// <summary>
        /// Time снятия
        /// </summary>
        public DateTime TerminatedTime { get; set; }

        /// <summary>
        /// Если заявка выставлена на биржу
        /// TerminatedTime будет после ExchangeTime
        /// </summary>
        public DateTime ExchangeTime { get; set; }

        /// <summary>
        /// Если заявка снята на бирже EMX
        /// TerminatedTime будет после ExchangeTerminatedTime
        /// </summary>
        public DateTime ExchangeTerminatedTime { get; set; }

        #endregion

        #region данные внутри биржи
        /// <summary>
        /// Trade No - сделка, под номером которой биржа провела эту заявку
        /// </summary>
        public Int64 TradeNo { get; set; }
        #endregion
        

        /// <summary>
        /// Active statuses are Accepted, Transit, Working, Kill, Deleting, Edit and Moving; every
        /// other status counts as inactive, ExchangeRejected included. WhatUpdateNeeded uses this
        /// test to decide whether an exchange deletion, rejection or removal may replace the local
        /// status.
        /// </summary>
        public static bool IsActive(OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.Accepted:
                case OrderStatus.Transit:
                case OrderStatus.Working:
                case OrderStatus.Kill:
                case OrderStatus.Deleting:
                case OrderStatus.Edit:
                case OrderStatus.Moving:
                    return true;
                default:
                    return false;
            }
        }
        public bool IsActiveStatus => IsActive(IdOrderStatus);

        /// <summary>
        /// Заявка завершена (исполнена полностью, отменена, отменена биржей, отвергнута)?
        /// </summary>
        public static bool IsTerminal(OrderStatus status)
        {
            // Only Rejected, Filled and Cancelled are terminal; exchange-side statuses such as
            // ExchangeFilled or ExchangeDeleted are not. A terminal local order makes
            // WhatUpdateNeeded answer None for any incoming copy unless the Backwards check fires
            // first.
            return status == OrderStatus.Rejected 
                || status == OrderStatus.Filled 
                || status == OrderStatus.Cancelled;
        }
        public bool IsTerminalStatus => IsTerminal(IdOrderStatus);

        /// <summary>
        /// True for Accepted, Kill and Edit only. Moving is active but not ready to send.
        /// </summary>
        public static bool IsReadyToSend(OrderStatus status)
        {
            //new - excluded
            return OrderStatus.Accepted == status || OrderStatus.Kill == status || OrderStatus.Edit == status;
        }
        public bool IsReadyToSendStatus => IsReadyToSend(IdOrderStatus);

        /// <summary>
        /// Rest minus the part of Quantity that is not yet confirmed. Example: Quantity 100,
        /// ConfirmedQuantity 60 and Rest 70 give 70 - 40 = 30. The value goes negative when Rest is
        /// below the unconfirmed part: Rest 30 gives -10. ToMergeString prints this value and
        /// EntryRest caps against it.
        /// </summary>
        public int ConfirmedRest => Rest - (Quantity - ConfirmedQuantity);

        /// <summary>
        /// OTE-OMS: Quantity - Rest (starting with 0); status=filled - exchange only (OES)
        /// </summary>
        public int Filled => Quantity - Rest;

        /// <summary>
        /// An incoming copy is usable only if its bits for NumEDocument, OrderStatusRevision, Rest,
        /// ExtOrderNum, ExtSessId and IdOrderStatus are all set. The last five are the values
        /// WhatUpdateNeeded compares, so a cleared bit would mean comparing unset values. A copy
        /// left by ClearMask or the parameterless constructor fails this test until each of the six
        /// is set through its WithMask setter or SetFullMask.
        /// </summary>
        public static bool IsUpdateOk(OrderEntity newOrder)
        {
            return newOrder.NumEDocumentMask && newOrder.OrderStatusRevisionMask
                   && newOrder.RestMask && newOrder.ExtOrderNumMask && newOrder.ExtSessIdMask
                   && newOrder.IdOrderStatusMask;
        }

        /// <summary>
        /// Decides how an incoming copy of the same order should be applied, and appends path
        /// markers 1 to 13 to mergeLogString so a log shows which branch decided. It returns only
        /// Backwards, Full, ExceptStatus or None, and it reads both objects without writing to
        /// either.
        /// </summary>
        public UpdateAction WhatUpdateNeeded(OrderEntity newOrder, out string mergeLogString) 
        {
            // Markers are appended in the order the branches are visited; for example, a newer
            // Working report yields "1 3 8 10 ". The caller later appends the old line, the action
            // and the result.
            mergeLogString = "1 ";
            // A missing compared field is treated as a caller error and throws a plain Exception.
            // MergeOrder(newOrder, out log) does not catch it, so nothing is copied and the audit
            // callback is not called.
            if (!IsUpdateOk(newOrder)) throw new Exception("OrderEntity update empty mask " + newOrder);


            // Backwards: this object has no order type yet, while the incoming copy has one.
            // Example: local IdOrderTypeMask cleared and incoming type LMT with its bit set gives
            // markers 1 2 and Backwards, ahead of every other rule.
            if (IsInitAfterUpdate(newOrder))
            {
                mergeLogString += "2 ";
                return UpdateAction.Backwards;
            }

            // Gate for all other updates. The local order must not be terminal, and the incoming
            // copy must not have a larger Rest or a smaller ExtOrderNum or ExtSessId; equal values
            // pass. Example: local Rest 10 and incoming Rest 12 fail the gate and give None with
            // markers 1 13, whatever the statuses.
            if (!IsTerminalStatus && Rest >= newOrder.Rest && ExtOrderNum <= newOrder.ExtOrderNum
                    && ExtSessId <= newOrder.ExtSessId)
            {
                mergeLogString += "3 ";
                // Exchange deletion arriving for an active order. Local Deleting or Kill keeps its
                // status and takes the other fields (ExceptStatus), while Moving, Edit and Working
                // take everything. Accepted and Transit match neither list and fall through to
                // None via markers 12 and 13.
                if (IsActiveStatus && newOrder.IdOrderStatus == OrderStatus.ExchangeDeleted)
                {
                    mergeLogString += "4 ";
                    if (IdOrderStatus == OrderStatus.Deleting || IdOrderStatus == OrderStatus.Kill
                        || IdOrderStatus == OrderStatus.ExchangeRejected)
                    {
                        mergeLogString += "5 ";
                        return UpdateAction.ExceptStatus;
                    }

                    if (IdOrderStatus == OrderStatus.Moving || IdOrderStatus == OrderStatus.Edit
                        || IdOrderStatus == OrderStatus.Working)
                    {
                        mergeLogString += "6 ";
                        return UpdateAction.Full;
                    }
                }
                else
                {
                    // An exchange rejection or removal replaces any active local status outright,
                    // before revisions are compared, so an incoming copy with an older revision
                    // still wins here.
                    if (IsActiveStatus)
                    {
                        if (newOrder.IdOrderStatus == OrderStatus.ExchangeRejected ||
                            newOrder.IdOrderStatus == OrderStatus.ExchangeRemoved)
                        {
                            mergeLogString += "7 ";
                            return UpdateAction.Full;
                        }
                    }

                    // Any sign that the incoming copy is newer: a higher status revision, a lower
                    // Rest, or a higher ExtOrderNum or ExtSessId. Example: local Working at
                    // revision 5 with Rest 10 and incoming Working at revision 6 with Rest 8 and
                    // equal numbers give markers 1 3 8 10 and Full. Equal values on all four fall
                    // through to the Kill check below.
                    if (OrderStatusRevision < newOrder.OrderStatusRevision || Rest > newOrder.Rest
                        || ExtOrderNum < newOrder.ExtOrderNum || ExtSessId < newOrder.ExtSessId)
                    {
                        mergeLogString += "8 ";
                        // A newer Working report leaves a local Kill or Deleting status in place.
                        // It also leaves Edit or Moving in place when ExtOrderNum is unchanged.
                        // These cases get ExceptStatus, so the other fields still update. Example:
                        // local Kill at revision 5 and incoming Working at revision 6 give markers
                        // 1 3 8 9. If ExtOrderNum grew, an Edit or Moving order takes Working in
                        // full.
                        if (newOrder.IdOrderStatus == OrderStatus.Working)
                        {
                            if (IdOrderStatus == OrderStatus.Kill || IdOrderStatus == OrderStatus.Deleting
                                || (ExtOrderNum == newOrder.ExtOrderNum && 
                                        (IdOrderStatus == OrderStatus.Edit || IdOrderStatus == OrderStatus.Moving)))
                            {
                                mergeLogString += "9 ";
                                return UpdateAction.ExceptStatus;
                            }
                        }
                        mergeLogString += "10 ";
                        return UpdateAction.Full;
                    }

                    // With nothing newer, an incoming Kill still replaces the local copy in full
                    // unless the local order is already Deleting or Kill. Example: local Working
                    // at revision 5 and incoming Kill at revision 5 with equal Rest and numbers
                    // give markers 1 3 11 and Full.
                    if (newOrder.IdOrderStatus == OrderStatus.Kill && IdOrderStatus != OrderStatus.Deleting
                        && IdOrderStatus != OrderStatus.Kill)
                    {
                        mergeLogString += "11 ";
                        return UpdateAction.Full;
                    }
                }
                // Reached when the gate passed but no rule inside it fired. The 12 marker
                // separates this case from a failed gate, which logs 13 straight after 1.
                mergeLogString += "12 ";
            }
            mergeLogString += "13 ";
            return UpdateAction.None;
        }

        /// <summary>
        /// Merge entry point. It decides the action, captures the old status and ToMergeString line
        /// before anything is copied, applies the action, then calls the audit callback with the
        /// captured values. mergeLogString ends with the branch markers, the old line, the action
        /// and whether anything was applied.
        /// </summary>
        public virtual bool MergeOrder(OrderEntity newOrder, out string mergeLogString) 
        {
            var action = WhatUpdateNeeded(newOrder, out mergeLogString);
            // Taken before the merge because MergeOrder(newOrder, action) overwrites the values
            // this line prints; taken afterwards, the audit would compare the new state with
            // itself.
            var oldString = ToMergeString();
            var oldStatus = IdOrderStatus;
            var result =  MergeOrder(newOrder, action);

            // Runs even for None and Backwards; OrderStatusAudit ignores those two actions itself.
            OrderStatusAuditFuction?.Invoke(action,oldStatus, oldString);
            mergeLogString += oldString + " " + action + " " + result;
            return result;
           
        }

        /// <summary>
        /// Checks the status change a merge just made against a fixed table: the old status selects
        /// the case, and the current IdOrderStatus must appear in that case's list. None and
        /// Backwards are skipped. ExceptStatus keeps the status unchanged, so each status that can
        /// receive it lists itself, as Kill, Deleting, Edit and Moving do.
        /// </summary>
        public void OrderStatusAudit(UpdateAction action, OrderStatus oldStatus, string oldString)
        {
            if(action == UpdateAction.Backwards || action == UpdateAction.None)
                return;

            // Starts as an error. Any old status without a case below, such as Parked (the
            // constructor's status), Rejected, Filled or Cancelled, throws. So does any new status
            // missing from the matched case's list.
            var isError = true;

            switch (oldStatus)
            {
                // An order with no previous status accepts any new status.
                case OrderStatus.None:
                    isError = false;
                    break;

                // From New or Limit, only Accepted, Rejected or a Hidden status other than HiddenZ
                // may follow; Working or Cancelled from here throws.
                case OrderStatus.New:
                case OrderStatus.Limit:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.HiddenTime:
                        case OrderStatus.HiddenOrder:
                        case OrderStatus.HiddenPrice:
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Rejected:
                            isError = false;
                            break;
                    }
                    break;

                // The Hidden statuses form a one-way chain: HiddenTime, HiddenOrder, HiddenPrice,
                // HiddenPeriod. Each may move only to later links, never back, and it may also
                // move to Accepted, Working, Kill, Rejected or Cancelled.
                case OrderStatus.HiddenTime:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.HiddenOrder:
                        case OrderStatus.HiddenPrice:
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                case OrderStatus.HiddenOrder:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.HiddenPrice:
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                case OrderStatus.HiddenPrice:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                case OrderStatus.HiddenPeriod:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                // HiddenZ lies outside that chain and may go only to Accepted, Kill, Rejected or
                // Cancelled, not to Working.
                case OrderStatus.HiddenZ:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                // From Accepted, Transit, Edit, ExchangeFilled and Accepted itself are allowed,
                // but Filled, Moving and Deleting are not.
                case OrderStatus.Accepted:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.Transit:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.HiddenZ:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Cancelled:
                        case OrderStatus.Edit:
                            isError = false;
                            break;
                    }
                    break;

                // Transit may not repeat itself or return to Accepted, but it may reach Filled or
                // ExchangeRejected directly.
                case OrderStatus.Transit:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.HiddenZ:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                        case OrderStatus.ExchangeRejected:
                            isError = false;
                            break;
                    }
                    break;

                // Working admits ExchangeDeleted, ExchangeRejected and ExchangeRemoved, which
                // WhatUpdateNeeded passes through in full, and Edit. Moving, Deleting and Accepted
                // are not allowed.
                case OrderStatus.Working:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.ExchangeDeleted:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                        case OrderStatus.Edit:
                        case OrderStatus.ExchangeRejected:
                        case OrderStatus.ExchangeRemoved:
                            isError = false;
                            break;
                    }
                    break;

                // Edit may go back to Accepted or on to Moving. Edit to Edit is listed so an
                // ExceptStatus merge on an Edit order passes.
                case OrderStatus.Edit:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.HiddenZ:
                        case OrderStatus.Kill:
                        case OrderStatus.ExchangeDeleted:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                        case OrderStatus.Edit:
                        case OrderStatus.Moving:
                            isError = false;
                            break;
                    }
                    break;

                // Moving has the same list as Edit, except that it cannot return to Edit and may
                // reach ExchangeRejected; Moving to Moving covers ExceptStatus merges.
                case OrderStatus.Moving:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.HiddenZ:
                        case OrderStatus.Kill:
                        case OrderStatus.ExchangeDeleted:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                        case OrderStatus.Moving:
                        case OrderStatus.ExchangeRejected:
                            isError = false;
                            break;
                    }
                    break;

                // Kill may only stay Kill, move to Deleting or end as Rejected, ExchangeFilled,
                // Filled or Cancelled. Kill to Kill is what an ExceptStatus merge produces when a
                // Working report arrives.
                case OrderStatus.Kill:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Kill:
                        case OrderStatus.Deleting:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                // Deleting may only stay Deleting, become ExchangeDeleted or ExchangeFilled, or
                // end as Filled or Cancelled.
                case OrderStatus.Deleting:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Deleting:
                        case OrderStatus.ExchangeDeleted:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                // After ExchangeDeleted, the order may return to Accepted, HiddenPeriod or
                // Working, or end as Rejected, ExchangeFilled or Cancelled.
                case OrderStatus.ExchangeDeleted:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                // ExchangeFilled may still go back to HiddenOrder, Accepted, Working or Kill, or
                // move on to Filled, Rejected or Cancelled.
                case OrderStatus.ExchangeFilled:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.HiddenOrder:
                        case OrderStatus.Accepted:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;

                // ExchangeRejected may repeat itself or end as ExchangeDeleted, Rejected or
                // Cancelled.
                case OrderStatus.ExchangeRejected:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.ExchangeDeleted:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                        case OrderStatus.ExchangeRejected:
                            isError = false;
                            break;
                    }
                    break;

                // ExchangeRemoved has the narrowest list: only Cancelled may follow it.
                case OrderStatus.ExchangeRemoved:
                    switch (IdOrderStatus)
                    {
                        case OrderStatus.Cancelled:
                            isError = false;
                            break;
                    }
                    break;
            }

            // The message holds the action, the order number and both ToMergeString lines, old and
            // current, separated by CRLF. The merge has already run by now, so the object keeps
            // the disallowed status after the throw.
            if (isError)
                throw new ArgumentException(
                    $"{action} -e-r-r-o-r-> result\t#{NumEDocument}\r\nold\t{oldString}\r\nnew\t{ToMergeString()}");
        }

        /// <summary>
        /// Applies a given action to this object and reports whether it did anything: Full,
        /// Backwards, StatusOnly and ExceptStatus return true, while None and UpdateInitiated
        /// return false. It never calls the audit callback itself. It can also be called directly,
        /// for example with StatusOnly, which WhatUpdateNeeded never returns.
        /// </summary>
        public virtual bool MergeOrder(OrderEntity newOrder, UpdateAction action)
        {
            switch (action)
                 {
                   case UpdateAction.Full:
                     // Full keeps the higher of the two status revisions: newOrder's revision is
                     // raised to this object's revision for the copy, then restored. Example:
                     // local 7 and incoming 5 means 7 is copied, so the local value stays 7, and
                     // newOrder gets 5 back; incoming 9 is copied as 9. newOrder is altered during
                     // the call.
                     var mask = newOrder.OrderStatusRevision;

                     if (mask < OrderStatusRevision)
                       newOrder.OrderStatusRevision = OrderStatusRevision;

                     CopyWithMask(newOrder);
                    
                     newOrder.OrderStatusRevision = mask;
                     break;
                   case UpdateAction.Backwards:
                     string mergeLogString;
                     // Backwards reverses the roles. newOrder first merges this object into itself
                     // under the normal rules, which checks this object's six compared bits, runs
                     // newOrder's own audit callback and discards its log. This object then copies
                     // the updated newOrder, so the caller's argument is changed permanently.
                     newOrder.MergeOrder(this, out mergeLogString);
                     CopyWithMask(newOrder);
                     break;
                   case UpdateAction.StatusOnly:
                     // StatusOnly sets status and revision through the WithMask setters whatever
                     // the revisions are, so it also sets their bits on this object and fires the
                     // debug handler.
                     IdOrderStatusWithMask = newOrder.IdOrderStatus;
                     OrderStatusRevisionWithMask = newOrder.OrderStatusRevision;
                     break;
                   case UpdateAction.ExceptStatus:
                     // The status and revision bits on newOrder are cleared only for the copy, so
                     // a copy that honours masks leaves the local status and revision as they
                     // were. Afterwards both bits are set to true rather than restored. After
                     // WhatUpdateNeeded they were already true, because IsUpdateOk required them.
                     newOrder.IdOrderStatusMask = false;
                     newOrder.OrderStatusRevisionMask = false;
                     CopyWithMask(newOrder);
                     newOrder.IdOrderStatusMask = true;
                     newOrder.OrderStatusRevisionMask = true;
                     break;
                   default:
                     return false;
                 }
                 return true;
        }

        /// <summary>
        /// True when this object lacks an order type and newOrder has one. Both lacking a type, or
        /// both having one, gives false.
        /// </summary>
        public bool IsInitAfterUpdate(OrderEntity newOrder)
        {
            return IsUpdateWithoutInit && !newOrder.IsUpdateWithoutInit;
        }
        /// <summary>
        /// An order type counts as missing when its bit is clear or its value is None. The
        /// constructor sets the full mask, so a constructed object is uninitialised only if its
        /// type is None.
        /// </summary>
        public bool IsUpdateWithoutInit => !IdOrderTypeMask || IdOrderType == OrderType.None;
        

        #region Методы не из Delphi-кода

        /// <summary>
        /// Проверяет объём заявки на кратность лоту
        /// </summary>
        public static bool IsInvalidLot(int quantity, int lot)
        {
            // A lot of zero or less is invalid outright, which also keeps the modulo from dividing
            // by zero. Example with lot 10: quantity 25 leaves 5 and is invalid, while 30 leaves 0
            // and is valid; 0 and -30 also leave 0 and pass.
            return (lot <= 0) || ((quantity % lot) != 0);
        }

        /// <summary>
        /// Проверяет объёмы заявки на кратность лоту
        /// </summary>
        public bool IsInvalidLot(int lot)
        {
            // All five quantities must be whole lots, and EntryRest is derived from the others.
            // Example with lot 10: Quantity 100, ConfirmedQuantity 60, OpenQuantity 30 and Rest 70
            // give ConfirmedRest 30 and EntryRest 30, so the order passes. Rest 65 fails.
            return
                   IsInvalidLot(Quantity, lot) ||
                   IsInvalidLot(ConfirmedQuantity, lot) ||
                   IsInvalidLot(OpenQuantity, lot) ||
                   IsInvalidLot(Rest, lot) ||
                   IsInvalidLot(EntryRest, lot);
        }

        #endregion //Методы не из Delphi-кода

        /// <summary>
        /// Empty instance with every mask bit clear. It fails IsUpdateOk and counts as lacking an
        /// order type until fields are set through WithMask setters or SetFullMask.
        /// </summary>
        public OrderEntity(){}
        /// <summary>
        /// Builds a server copy from a client order: it copies the client fields, derives Price
        /// from the order type, builds ClientNumEDocument, starts in Parked and marks every field
        /// as present.
        /// </summary>
        public OrderEntity(string orderPrefix, ClientOrderEntity newClientOrderEntity)
        {
            CopyFrom(newClientOrderEntity, false);

            // Only STP takes StopPrice; every other type takes LimitPrice, STL included, so for
            // STL DisplayPrice (StopPrice) and Price can differ.
            switch (IdOrderType)
            {
                case OrderType.STP:
                    Price = StopPrice;
                    break;
                default:
                    Price = LimitPrice;
                    break;
            }

            // Example: prefix ABC and ClientOrderNum 42 give ABC-42.
            ClientNumEDocument = $"{orderPrefix}-{newClientOrderEntity.ClientOrderNum}";
            // Assigned through the property, so any debug handler already set by CopyFrom logs
            // this change. Parked has no case in OrderStatusAudit.
            IdOrderStatus = OrderStatus.Parked;

            // Set last, so every field counts as present whatever bits CopyFrom left. Without it,
            // the object could fail IsUpdateOk when a merge compares against it.
            SetFullMask();
        }

        /// <summary>
        /// Builds one log line in fixed order: order number, status name, revision, ConfirmedRest,
        /// ExtOrderNum, ExtSessId and the thread label in brackets, then the optional comment and,
        /// after a tab, the optional support text. Each column value goes to Append with its own
        /// numeric second argument. Status names come from orderStatuses, falling back to the
        /// enum's own text.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public string ToMergeString(string comment = null, string support = null)
        {
            if (_threadName == null)
            {
                // The check runs on every call, but only the first call on a thread assigns the
                // label.
                _threadName = Thread.CurrentThread.Name ?? "MergeString";
            }
            var bw = new StringBuilder();
            bw.Append("#");
            bw.Append(NumEDocument.ToString(), 10);
            bw.Append(" Stat=");
            bw.Append(orderStatuses.TryGetValue(IdOrderStatus, out var statusName) ? statusName : IdOrderStatus.ToString(), 16);
            bw.Append(" Rev=");
            bw.Append(OrderStatusRevision.ToString(), 4);
            bw.Append(" ConfRest=");
            bw.Append(ConfirmedRest.ToString(), 7);
            bw.Append(" N=");
            bw.Append(ExtOrderNum.ToString(), 11);
            bw.Append(" S=");
            bw.Append(ExtSessId.ToString(), 5);
            bw.Append(" [");
            bw.Append(_threadName, 6);
            bw.Append("] ");
            // A null comment or support is skipped, so calling with no arguments ends right after
            // "] ". Only support adds a tab before itself.
            if (comment != null)
            {
                bw.Append(comment);
            }
            if (support != null)
            {
                bw.Append('\t');
                bw.Append(support);
            }
            return bw.ToString();
        }

        /// <summary>
        /// Untyped overload: anything that is not an OrderEntity reaches the typed overload as
        /// null.
        /// </summary>
        public bool CopyWithMask(object from)
        {
            return CopyWithMask(@from as OrderEntity);
        }

        /// <summary>
        /// Delegates to Copy and returns true regardless, so the result says nothing about which
        /// fields changed.
        /// </summary>
        public bool CopyWithMask(OrderEntity @from)
        {
            Copy(@from);
            return true;
        }

        /// <summary>
        /// -1 sets all 32 bits of each word. Mask0 and Mask1 use every bit, while Mask2 names only
        /// its low sixteen (FilledPrice 0x01 through TradeNo 0x8000); its upper bits get set too,
        /// but no property reads them.
        /// </summary>
        public virtual void SetFullMask()
        {
            Mask0 = -1;
            Mask1 = -1;
            Mask2 = -1;
        }

        /// <summary>
        /// Clears every bit; the object then fails IsUpdateOk and counts as lacking an order type
        /// in IsUpdateWithoutInit.
        /// </summary>
        public virtual void ClearMask()
        {
            Mask0 = 0;
            Mask1 = 0;
            Mask2 = 0;
        }
        /// <summary>
        /// Three presence words with 80 named bits: Mask0 runs from Operation to IdMarketBoard,
        /// Mask1 from IdObject to ExtSessId, and Mask2 from FilledPrice to TradeNo. They are
        /// protected, so subclasses can read or overwrite them directly.
        /// </summary>
        protected int Mask0;
        protected int Mask1;
        protected int Mask2;

        /// <summary>
        /// Built once for the type and read only by ToMergeString for the Stat column.
        /// </summary>
        private static readonly Dictionary<OrderStatus, string> orderStatuses = EnumExtensions.GetDictionary<OrderStatus>();

        /// <summary>
        /// Pattern shared by every XxxMask property below: the getter tests one bit, and the setter
        /// ORs that bit in or ANDs it out without touching any other. Operation uses bit 0x01 of
        /// Mask0.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool OperationMask
        {
            get => (Mask0 & 0x01) == 0x01;
            set
            {
                if (value) Mask0 |= 0x01;
                else Mask0 &= ~0x01;
            }
        }

        /// <summary>
        /// Pattern shared by every XxxWithMask property below: the setter assigns the field and
        /// then sets its bit, and never clears it; the getter returns the field. Assigning a
        /// default value still marks the field as present.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Operation OperationWithMask
        {
            set
            {
                Operation = value;
                Mask0 |= 0x01;
            }
            get { return Operation; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool VersionMask
        {
            get => (Mask0 & 0x02) == 0x02;
            set
            {
                if (value) Mask0 |= 0x02;
                else Mask0 &= ~0x02;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public long VersionWithMask
        {
            set
            {
                Version = value;
                Mask0 |= 0x02;
            }
            get { return Version; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool AcceptTimeMask
        {
            get => (Mask0 & 0x04) == 0x04;
            set
            {
                if (value) Mask0 |= 0x04;
                else Mask0 &= ~0x04;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime AcceptTimeWithMask
        {
            set
            {
                AcceptTime = value;
                Mask0 |= 0x04;
            }
            get { return AcceptTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool BinaryEDocumentMask
        {
            get => (Mask0 & 0x08) == 0x08;
            set
            {
                if (value) Mask0 |= 0x08;
                else Mask0 &= ~0x08;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Byte[] BinaryEDocumentWithMask
        {
            set
            {
                BinaryEDocument = value;
                Mask0 |= 0x08;
            }
            get { return BinaryEDocument; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ClientNumEDocumentMask
        {
            get => (Mask0 & 0x10) == 0x10;
            set
            {
                if (value) Mask0 |= 0x10;
                else Mask0 &= ~0x10;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string ClientNumEDocumentWithMask
        {
            set
            {
                ClientNumEDocument = value;
                Mask0 |= 0x10;
            }
            get { return ClientNumEDocument; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ClientOrderNumMask
        {
            get => (Mask0 & 0x20) == 0x20;
            set
            {
                if (value) Mask0 |= 0x20;
                else Mask0 &= ~0x20;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public UInt32 ClientOrderNumWithMask
        {
            set
            {
                ClientOrderNum = value;
                Mask0 |= 0x20;
            }
            get { return ClientOrderNum; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool DebugLogMask
        {
            get => (Mask0 & 0x40) == 0x40;
            set
            {
                if (value) Mask0 |= 0x40;
                else Mask0 &= ~0x40;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string DebugLogWithMask
        {
            set
            {
                DebugLog = value;
                Mask0 |= 0x40;
            }
            get { return DebugLog; }
        }
         
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdAccountMask
        {
            get => (Mask0 & 0x80) == 0x80;
            set
            {
                if (value) Mask0 |= 0x80;
                else Mask0 &= ~0x80;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdAccountWithMask
        {
            set
            {
                IdAccount = value;
                Mask0 |= 0x80;
            }
            get { return IdAccount; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdCertificateMask
        {
            get => (Mask0 & 0x100) == 0x100;
            set
            {
                if (value) Mask0 |= 0x100;
                else Mask0 &= ~0x100;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 IdCertificateWithMask
        {
            set
            {
                IdCertificate = value;
                Mask0 |= 0x100;
            }
            get { return IdCertificate; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdCommandTypeMask
        {
            get => (Mask0 & 0x200) == 0x200;
            set
            {
                if (value) Mask0 |= 0x200;
                else Mask0 &= ~0x200;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public CommandType IdCommandTypeWithMask
        {
            set
            {
                IdCommandType = value;
                Mask0 |= 0x200;
            }
            get { return IdCommandType; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdDocumentTypeMask
        {
            get => (Mask0 & 0x400) == 0x400;
            set
            {
                if (value) Mask0 |= 0x400;
                else Mask0 &= ~0x400;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DocumentType IdDocumentTypeWithMask
        {
            set
            {
                IdDocumentType = value;
                Mask0 |= 0x400;
            }
            get { return IdDocumentType; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdLoginMask
        {
            get => (Mask0 & 0x800) == 0x800;
            set
            {
                if (value) Mask0 |= 0x800;
                else Mask0 &= ~0x800;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdLoginWithMask
        {
            set
            {
                IdLogin = value;
                Mask0 |= 0x800;
            }
            get { return IdLogin; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdTradeServerMask
        {
            get => (Mask0 & 0x1000) == 0x1000;
            set
            {
                if (value) Mask0 |= 0x1000;
                else Mask0 &= ~0x1000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdTradeServerWithMask
        {
            set
            {
                IdTradeServer = value;
                Mask0 |= 0x1000;
            }
            get { return IdTradeServer; }
        }

        /// <summary>
        /// One of the six bits IsUpdateOk requires on an incoming copy.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool NumEDocumentMask
        {
            get => (Mask0 & 0x2000) == 0x2000;
            set
            {
                if (value) Mask0 |= 0x2000;
                else Mask0 &= ~0x2000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 NumEDocumentWithMask
        {
            set
            {
                NumEDocument = value;
                Mask0 |= 0x2000;
            }
            get { return NumEDocument; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool NumEDocumentBaseMask
        {
            get => (Mask0 & 0x4000) == 0x4000;
            set
            {
                if (value) Mask0 |= 0x4000;
                else Mask0 &= ~0x4000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 NumEDocumentBaseWithMask
        {
            set
            {
                NumEDocumentBase = value;
                Mask0 |= 0x4000;
            }
            get { return NumEDocumentBase; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool SessionIdMask
        {
            get => (Mask0 & 0x8000) == 0x8000;
            set
            {
                if (value) Mask0 |= 0x8000;
                else Mask0 &= ~0x8000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 SessionIdWithMask
        {
            set
            {
                SessionId = value;
                Mask0 |= 0x8000;
            }
            get { return SessionId; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool AccountContragentMask
        {
            get => (Mask0 & 0x10000) == 0x10000;
            set
            {
                if (value) Mask0 |= 0x10000;
                else Mask0 &= ~0x10000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string AccountContragentWithMask
        {
            set
            {
                AccountContragent = value;
                Mask0 |= 0x10000;
            }
            get { return AccountContragent; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ActivationPriceDirectionMask
        {
            get => (Mask0 & 0x20000) == 0x20000;
            set
            {
                if (value) Mask0 |= 0x20000;
                else Mask0 &= ~0x20000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public OrderStopPriceDirection ActivationPriceDirectionWithMask
        {
            set
            {
                ActivationPriceDirection = value;
                Mask0 |= 0x20000;
            }
            get { return ActivationPriceDirection; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ActivationTimeMask
        {
            get => (Mask0 & 0x40000) == 0x40000;
            set
            {
                if (value) Mask0 |= 0x40000;
                else Mask0 &= ~0x40000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime ActivationTimeWithMask
        {
            set
            {
                ActivationTime = value;
                Mask0 |= 0x40000;
            }
            get { return ActivationTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool BicMask
        {
            get => (Mask0 & 0x80000) == 0x80000;
            set
            {
                if (value) Mask0 |= 0x80000;
                else Mask0 &= ~0x80000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string BicWithMask
        {
            set
            {
                Bic = value;
                Mask0 |= 0x80000;
            }
            get { return Bic; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool BuySellMask
        {
            get => (Mask0 & 0x100000) == 0x100000;
            set
            {
                if (value) Mask0 |= 0x100000;
                else Mask0 &= ~0x100000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public OrderDirection BuySellWithMask
        {
            set
            {
                BuySell = value;
                Mask0 |= 0x100000;
            }
            get { return BuySell; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ClientNumStrategyMask
        {
            get => (Mask0 & 0x200000) == 0x200000;
            set
            {
                if (value) Mask0 |= 0x200000;
                else Mask0 &= ~0x200000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int ClientNumStrategyWithMask
        {
            set
            {
                ClientNumStrategy = value;
                Mask0 |= 0x200000;
            }
            get { return ClientNumStrategy; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool CommentMask
        {
            get => (Mask0 & 0x400000) == 0x400000;
            set
            {
                if (value) Mask0 |= 0x400000;
                else Mask0 &= ~0x400000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string CommentWithMask
        {
            set
            {
                Comment = value;
                Mask0 |= 0x400000;
            }
            get { return Comment; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ContragentMask
        {
            get => (Mask0 & 0x800000) == 0x800000;
            set
            {
                if (value) Mask0 |= 0x800000;
                else Mask0 &= ~0x800000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string ContragentWithMask
        {
            set
            {
                Contragent = value;
                Mask0 |= 0x800000;
            }
            get { return Contragent; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ContragentRefMask
        {
            get => (Mask0 & 0x1000000) == 0x1000000;
            set
            {
                if (value) Mask0 |= 0x1000000;
                else Mask0 &= ~0x1000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string ContragentRefWithMask
        {
            set
            {
                ContragentRef = value;
                Mask0 |= 0x1000000;
            }
            get { return ContragentRef; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool FromFrontEndNumberMask
        {
            get => (Mask0 & 0x2000000) == 0x2000000;
            set
            {
                if (value) Mask0 |= 0x2000000;
                else Mask0 &= ~0x2000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int FromFrontEndNumberWithMask
        {
            set
            {
                FromFrontEndNumber = value;
                Mask0 |= 0x2000000;
            }
            get { return FromFrontEndNumber; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdAccountTypeContragentMask
        {
            get => (Mask0 & 0x4000000) == 0x4000000;
            set
            {
                if (value) Mask0 |= 0x4000000;
                else Mask0 &= ~0x4000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdAccountTypeContragentWithMask
        {
            set
            {
                IdAccountTypeContragent = value;
                Mask0 |= 0x4000000;
            }
            get { return IdAccountTypeContragent; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdAllowedOrderParamsMask
        {
            get => (Mask0 & 0x8000000) == 0x8000000;
            set
            {
                if (value) Mask0 |= 0x8000000;
                else Mask0 &= ~0x8000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdAllowedOrderParamsWithMask
        {
            set
            {
                IdAllowedOrderParams = value;
                Mask0 |= 0x8000000;
            }
            get { return IdAllowedOrderParams; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdExecutionTypeMask
        {
            get => (Mask0 & 0x10000000) == 0x10000000;
            set
            {
                if (value) Mask0 |= 0x10000000;
                else Mask0 &= ~0x10000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public ExecutionType IdExecutionTypeWithMask
        {
            set
            {
                IdExecutionType = value;
                Mask0 |= 0x10000000;
            }
            get { return IdExecutionType; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdFiActivateMask
        {
            get => (Mask0 & 0x20000000) == 0x20000000;
            set
            {
                if (value) Mask0 |= 0x20000000;
                else Mask0 &= ~0x20000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdFiActivateWithMask
        {
            set
            {
                IdFiActivate = value;
                Mask0 |= 0x20000000;
            }
            get { return IdFiActivate; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdLifeTimeMask
        {
            get => (Mask0 & 0x40000000) == 0x40000000;
            set
            {
                if (value) Mask0 |= 0x40000000;
                else Mask0 &= ~0x40000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public LifeTime IdLifeTimeWithMask
        {
            set
            {
                IdLifeTime = value;
                Mask0 |= 0x40000000;
            }
            get { return IdLifeTime; }
        }

        /// <summary>
        /// Top bit of Mask0. The literal 0x80000000 is a uint in C#, so it is cast unchecked to
        /// int, the sign bit, before being combined with the int word. ~0x80000000 is computed as
        /// uint 0x7FFFFFFF and then cast, which clears only this bit.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdMarketBoardMask
        {
            get => (Mask0 & unchecked((int)0x80000000)) == unchecked((int)0x80000000);
            set
            {
                if (value) Mask0 |= unchecked((int)0x80000000);
                else Mask0 &= unchecked((int)~0x80000000);
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public MarketBoardType IdMarketBoardWithMask
        {
            set
            {
                IdMarketBoard = value;
                Mask0 |= unchecked((int)0x80000000);
            }
            get { return IdMarketBoard; }
        }

        /// <summary>
        /// Mask1 starts here at bit 0x01.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdObjectMask
        {
            get => (Mask1 & 0x01) == 0x01;
            set
            {
                if (value) Mask1 |= 0x01;
                else Mask1 &= ~0x01;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdObjectWithMask
        {
            set
            {
                IdObject = value;
                Mask1 |= 0x01;
            }
            get { return IdObject; }
        }

        /// <summary>
        /// Read by IsUpdateWithoutInit: with this bit clear, the object counts as uninitialised,
        /// and a merge from an initialised copy runs Backwards.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdOrderTypeMask
        {
            get => (Mask1 & 0x02) == 0x02;
            set
            {
                if (value) Mask1 |= 0x02;
                else Mask1 &= ~0x02;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public OrderType IdOrderTypeWithMask
        {
            set
            {
                IdOrderType = value;
                Mask1 |= 0x02;
            }
            get { return IdOrderType; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdPriceControlTypeMask
        {
            get => (Mask1 & 0x04) == 0x04;
            set
            {
                if (value) Mask1 |= 0x04;
                else Mask1 &= ~0x04;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public PriceControlType IdPriceControlTypeWithMask
        {
            set
            {
                IdPriceControlType = value;
                Mask1 |= 0x04;
            }
            get { return IdPriceControlType; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdPriceTypeMask
        {
            get => (Mask1 & 0x08) == 0x08;
            set
            {
                if (value) Mask1 |= 0x08;
                else Mask1 &= ~0x08;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public PriceType IdPriceTypeWithMask
        {
            set
            {
                IdPriceType = value;
                Mask1 |= 0x08;
            }
            get { return IdPriceType; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdQuantityTypeMask
        {
            get => (Mask1 & 0x10) == 0x10;
            set
            {
                if (value) Mask1 |= 0x10;
                else Mask1 &= ~0x10;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public QuantityType IdQuantityTypeWithMask
        {
            set
            {
                IdQuantityType = value;
                Mask1 |= 0x10;
            }
            get { return IdQuantityType; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdRazdelMask
        {
            get => (Mask1 & 0x20) == 0x20;
            set
            {
                if (value) Mask1 |= 0x20;
                else Mask1 &= ~0x20;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdRazdelWithMask
        {
            set
            {
                IdRazdel = value;
                Mask1 |= 0x20;
            }
            get { return IdRazdel; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdSettleCodeMask
        {
            get => (Mask1 & 0x40) == 0x40;
            set
            {
                if (value) Mask1 |= 0x40;
                else Mask1 &= ~0x40;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdSettleCodeWithMask
        {
            set
            {
                IdSettleCode = value;
                Mask1 |= 0x40;
            }
            get { return IdSettleCode; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdSubAccountMask
        {
            get => (Mask1 & 0x80) == 0x80;
            set
            {
                if (value) Mask1 |= 0x80;
                else Mask1 &= ~0x80;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int IdSubAccountWithMask
        {
            set
            {
                IdSubAccount = value;
                Mask1 |= 0x80;
            }
            get { return IdSubAccount; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool LimitLevelAlternativeMask
        {
            get => (Mask1 & 0x100) == 0x100;
            set
            {
                if (value) Mask1 |= 0x100;
                else Mask1 &= ~0x100;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double LimitLevelAlternativeWithMask
        {
            set
            {
                LimitLevelAlternative = value;
                Mask1 |= 0x100;
            }
            get { return LimitLevelAlternative; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool LimitPriceMask
        {
            get => (Mask1 & 0x200) == 0x200;
            set
            {
                if (value) Mask1 |= 0x200;
                else Mask1 &= ~0x200;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double LimitPriceWithMask
        {
            set
            {
                LimitPrice = value;
                Mask1 |= 0x200;
            }
            get { return LimitPrice; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool LowerDiscountMask
        {
            get => (Mask1 & 0x400) == 0x400;
            set
            {
                if (value) Mask1 |= 0x400;
                else Mask1 &= ~0x400;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double LowerDiscountWithMask
        {
            set
            {
                LowerDiscount = value;
                Mask1 |= 0x400;
            }
            get { return LowerDiscount; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool OcoGroupMask
        {
            get => (Mask1 & 0x800) == 0x800;
            set
            {
                if (value) Mask1 |= 0x800;
                else Mask1 &= ~0x800;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 OcoGroupWithMask
        {
            set
            {
                OCOGroup = value;
                Mask1 |= 0x800;
            }
            get { return OCOGroup; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool OpenQuantityMask
        {
            get => (Mask1 & 0x1000) == 0x1000;
            set
            {
                if (value) Mask1 |= 0x1000;
                else Mask1 &= ~0x1000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int OpenQuantityWithMask
        {
            set
            {
                OpenQuantity = value;
                Mask1 |= 0x1000;
            }
            get { return OpenQuantity; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool QuantityMask
        {
            get => (Mask1 & 0x2000) == 0x2000;
            set
            {
                if (value) Mask1 |= 0x2000;
                else Mask1 &= ~0x2000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int QuantityWithMask
        {
            set
            {
                Quantity = value;
                Mask1 |= 0x2000;
            }
            get { return Quantity; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ReasonMask
        {
            get => (Mask1 & 0x4000) == 0x4000;
            set
            {
                if (value) Mask1 |= 0x4000;
                else Mask1 &= ~0x4000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string ReasonWithMask
        {
            set
            {
                Reason = value;
                Mask1 |= 0x4000;
            }
            get { return Reason; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool RefundRateMask
        {
            get => (Mask1 & 0x8000) == 0x8000;
            set
            {
                if (value) Mask1 |= 0x8000;
                else Mask1 &= ~0x8000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double RefundRateWithMask
        {
            set
            {
                RefundRate = value;
                Mask1 |= 0x8000;
            }
            get { return RefundRate; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool RepoDateMask
        {
            get => (Mask1 & 0x10000) == 0x10000;
            set
            {
                if (value) Mask1 |= 0x10000;
                else Mask1 &= ~0x10000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 RepoDateWithMask
        {
            set
            {
                RepoDate = value;
                Mask1 |= 0x10000;
            }
            get { return RepoDate; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool SDiscountMask
        {
            get => (Mask1 & 0x20000) == 0x20000;
            set
            {
                if (value) Mask1 |= 0x20000;
                else Mask1 &= ~0x20000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double SDiscountWithMask
        {
            set
            {
                SDiscount = value;
                Mask1 |= 0x20000;
            }
            get { return SDiscount; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool SignTimeMask
        {
            get => (Mask1 & 0x40000) == 0x40000;
            set
            {
                if (value) Mask1 |= 0x40000;
                else Mask1 &= ~0x40000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime SignTimeWithMask
        {
            set
            {
                SignTime = value;
                Mask1 |= 0x40000;
            }
            get { return SignTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool StopPriceMask
        {
            get => (Mask1 & 0x80000) == 0x80000;
            set
            {
                if (value) Mask1 |= 0x80000;
                else Mask1 &= ~0x80000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double StopPriceWithMask
        {
            set
            {
                StopPrice = value;
                Mask1 |= 0x80000;
            }
            get { return StopPrice; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool UpperDiscountMask
        {
            get => (Mask1 & 0x100000) == 0x100000;
            set
            {
                if (value) Mask1 |= 0x100000;
                else Mask1 &= ~0x100000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double UpperDiscountWithMask
        {
            set
            {
                UpperDiscount = value;
                Mask1 |= 0x100000;
            }
            get { return UpperDiscount; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ValueMask
        {
            get => (Mask1 & 0x200000) == 0x200000;
            set
            {
                if (value) Mask1 |= 0x200000;
                else Mask1 &= ~0x200000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double ValueWithMask
        {
            set
            {
                Value = value;
                Mask1 |= 0x200000;
            }
            get { return Value; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool WithDrawTimeMask
        {
            get => (Mask1 & 0x400000) == 0x400000;
            set
            {
                if (value) Mask1 |= 0x400000;
                else Mask1 &= ~0x400000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime WithDrawTimeWithMask
        {
            set
            {
                WithDrawTime = value;
                Mask1 |= 0x400000;
            }
            get { return WithDrawTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool BaTimeMask
        {
            get => (Mask1 & 0x800000) == 0x800000;
            set
            {
                if (value) Mask1 |= 0x800000;
                else Mask1 &= ~0x800000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime BaTimeWithMask
        {
            set
            {
                BaTime = value;
                Mask1 |= 0x800000;
            }
            get { return BaTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool BrokerCommentMask
        {
            get => (Mask1 & 0x1000000) == 0x1000000;
            set
            {
                if (value) Mask1 |= 0x1000000;
                else Mask1 &= ~0x1000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string BrokerCommentWithMask
        {
            set
            {
                BrokerComment = value;
                Mask1 |= 0x1000000;
            }
            get { return BrokerComment; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool BrokerErrorCodeMask
        {
            get => (Mask1 & 0x2000000) == 0x2000000;
            set
            {
                if (value) Mask1 |= 0x2000000;
                else Mask1 &= ~0x2000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Messages BrokerErrorCodeWithMask
        {
            set
            {
                BrokerErrorCode = value;
                Mask1 |= 0x2000000;
            }
            get { return BrokerErrorCode; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ConfirmedQuantityMask
        {
            get => (Mask1 & 0x4000000) == 0x4000000;
            set
            {
                if (value) Mask1 |= 0x4000000;
                else Mask1 &= ~0x4000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int ConfirmedQuantityWithMask
        {
            set
            {
                ConfirmedQuantity = value;
                Mask1 |= 0x4000000;
            }
            get { return ConfirmedQuantity; }
        }

        /// <summary>
        /// EntryRest has a bit even though the property has no stored value.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool EntryRestMask
        {
            get => (Mask1 & 0x8000000) == 0x8000000;
            set
            {
                if (value) Mask1 |= 0x8000000;
                else Mask1 &= ~0x8000000;
            }
        }

        /// <summary>
        /// Assigning here only sets the bit: EntryRest's setter ignores the value, and the getter
        /// still returns the computed figure.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int EntryRestWithMask
        {
            set
            {
                EntryRest = value;
                Mask1 |= 0x8000000;
            }
            get { return EntryRest; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ExchangeTerminatedTimeMask
        {
            get => (Mask1 & 0x10000000) == 0x10000000;
            set
            {
                if (value) Mask1 |= 0x10000000;
                else Mask1 &= ~0x10000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime ExchangeTerminatedTimeWithMask
        {
            set
            {
                ExchangeTerminatedTime = value;
                Mask1 |= 0x10000000;
            }
            get { return ExchangeTerminatedTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ExchangeTimeMask
        {
            get => (Mask1 & 0x20000000) == 0x20000000;
            set
            {
                if (value) Mask1 |= 0x20000000;
                else Mask1 &= ~0x20000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime ExchangeTimeWithMask
        {
            set
            {
                ExchangeTime = value;
                Mask1 |= 0x20000000;
            }
            get { return ExchangeTime; }
        }

        /// <summary>
        /// Required by IsUpdateOk. ExtOrderNum is compared in the gate, in the newer-copy test and
        /// in the Working rule for Edit and Moving.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ExtOrderNumMask
        {
            get => (Mask1 & 0x40000000) == 0x40000000;
            set
            {
                if (value) Mask1 |= 0x40000000;
                else Mask1 &= ~0x40000000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 ExtOrderNumWithMask
        {
            set
            {
                ExtOrderNum = value;
                Mask1 |= 0x40000000;
            }
            get { return ExtOrderNum; }
        }

        /// <summary>
        /// Top bit of Mask1, handled with the same unchecked casts as IdMarketBoardMask; it is also
        /// required by IsUpdateOk.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool ExtSessIdMask
        {
            get => (Mask1 & unchecked((int)0x80000000)) == unchecked((int)0x80000000);
            set
            {
                if (value) Mask1 |= unchecked((int)0x80000000);
                else Mask1 &= unchecked((int)~0x80000000);
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int ExtSessIdWithMask
        {
            set
            {
                ExtSessId = value;
                Mask1 |= unchecked((int)0x80000000);
            }
            get { return ExtSessId; }
        }

        /// <summary>
        /// Mask2 starts here, and only its low sixteen bits are named.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool FilledPriceMask
        {
            get => (Mask2 & 0x01) == 0x01;
            set
            {
                if (value) Mask2 |= 0x01;
                else Mask2 &= ~0x01;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double FilledPriceWithMask
        {
            set
            {
                FilledPrice = value;
                Mask2 |= 0x01;
            }
            get { return FilledPrice; }
        }

        /// <summary>
        /// Required by IsUpdateOk, and cleared on the incoming copy only while an ExceptStatus copy
        /// runs.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool IdOrderStatusMask
        {
            get => (Mask2 & 0x02) == 0x02;
            set
            {
                if (value) Mask2 |= 0x02;
                else Mask2 &= ~0x02;
            }
        }

        /// <summary>
        /// Goes through the IdOrderStatus setter, so the debug handler sees the change; StatusOnly
        /// merges use this setter.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public OrderStatus IdOrderStatusWithMask
        {
            set
            {
                IdOrderStatus = value;
                Mask2 |= 0x02;
            }
            get { return IdOrderStatus; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool InfoHandlerDebugOnlyMask
        {
            get => (Mask2 & 0x04) == 0x04;
            set
            {
                if (value) Mask2 |= 0x04;
                else Mask2 &= ~0x04;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public InfoHandlerDelegate InfoHandlerDebugOnlyWithMask
        {
            set
            {
                InfoHandlerDebugOnly = value;
                Mask2 |= 0x04;
            }
            get { return InfoHandlerDebugOnly; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool KillNumEDocumentMask
        {
            get => (Mask2 & 0x08) == 0x08;
            set
            {
                if (value) Mask2 |= 0x08;
                else Mask2 &= ~0x08;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 KillNumEDocumentWithMask
        {
            set
            {
                KillNumEDocument = value;
                Mask2 |= 0x08;
            }
            get { return KillNumEDocument; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool KillTimeMask
        {
            get => (Mask2 & 0x10) == 0x10;
            set
            {
                if (value) Mask2 |= 0x10;
                else Mask2 &= ~0x10;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime KillTimeWithMask
        {
            set
            {
                KillTime = value;
                Mask2 |= 0x10;
            }
            get { return KillTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool LoginMask
        {
            get => (Mask2 & 0x20) == 0x20;
            set
            {
                if (value) Mask2 |= 0x20;
                else Mask2 &= ~0x20;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public string LoginWithMask
        {
            set
            {
                Login = value;
                Mask2 |= 0x20;
            }
            get { return Login; }
        }

        /// <summary>
        /// The audit callback has a bit but no WithMask setter, so assigning the field directly
        /// leaves this bit as it was.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool OrderStatusAuditFuctionMask
        {
            get => (Mask2 & 0x40) == 0x40;
            set
            {
                if (value) Mask2 |= 0x40;
                else Mask2 &= ~0x40;
            }
        }

        /// <summary>
        /// Required by IsUpdateOk, and cleared together with IdOrderStatusMask while an
        /// ExceptStatus copy runs.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool OrderStatusRevisionMask
        {
            get => (Mask2 & 0x80) == 0x80;
            set
            {
                if (value) Mask2 |= 0x80;
                else Mask2 &= ~0x80;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int OrderStatusRevisionWithMask
        {
            set
            {
                OrderStatusRevision = value;
                Mask2 |= 0x80;
            }
            get { return OrderStatusRevision; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool OrderUpdateTimeMask
        {
            get => (Mask2 & 0x100) == 0x100;
            set
            {
                if (value) Mask2 |= 0x100;
                else Mask2 &= ~0x100;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime OrderUpdateTimeWithMask
        {
            set
            {
                OrderUpdateTime = value;
                Mask2 |= 0x100;
            }
            get { return OrderUpdateTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool PriceMask
        {
            get => (Mask2 & 0x200) == 0x200;
            set
            {
                if (value) Mask2 |= 0x200;
                else Mask2 &= ~0x200;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Double PriceWithMask
        {
            set
            {
                Price = value;
                Mask2 |= 0x200;
            }
            get { return Price; }
        }

        /// <summary>
        /// Required by IsUpdateOk. Rest drives the gate and the newer-copy test, and it feeds
        /// ConfirmedRest, EntryRest and Filled.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool RestMask
        {
            get => (Mask2 & 0x400) == 0x400;
            set
            {
                if (value) Mask2 |= 0x400;
                else Mask2 &= ~0x400;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int RestWithMask
        {
            set
            {
                Rest = value;
                Mask2 |= 0x400;
            }
            get { return Rest; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool SendCompletedTimeMask
        {
            get => (Mask2 & 0x800) == 0x800;
            set
            {
                if (value) Mask2 |= 0x800;
                else Mask2 &= ~0x800;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime SendCompletedTimeWithMask
        {
            set
            {
                SendCompletedTime = value;
                Mask2 |= 0x800;
            }
            get { return SendCompletedTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool SentTimeMask
        {
            get => (Mask2 & 0x1000) == 0x1000;
            set
            {
                if (value) Mask2 |= 0x1000;
                else Mask2 &= ~0x1000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime SentTimeWithMask
        {
            set
            {
                SentTime = value;
                Mask2 |= 0x1000;
            }
            get { return SentTime; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool SessionFilledMask
        {
            get => (Mask2 & 0x2000) == 0x2000;
            set
            {
                if (value) Mask2 |= 0x2000;
                else Mask2 &= ~0x2000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public int SessionFilledWithMask
        {
            set
            {
                SessionFilled = value;
                Mask2 |= 0x2000;
            }
            get { return SessionFilled; }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool TerminatedTimeMask
        {
            get => (Mask2 & 0x4000) == 0x4000;
            set
            {
                if (value) Mask2 |= 0x4000;
                else Mask2 &= ~0x4000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public DateTime TerminatedTimeWithMask
        {
            set
            {
                TerminatedTime = value;
                Mask2 |= 0x4000;
            }
            get { return TerminatedTime; }
        }

        /// <summary>
        /// Highest named bit of Mask2, 0x8000; the bits above it are unnamed.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public bool TradeNoMask
        {
            get => (Mask2 & 0x8000) == 0x8000;
            set
            {
                if (value) Mask2 |= 0x8000;
                else Mask2 &= ~0x8000;
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public Int64 TradeNoWithMask
        {
            set
            {
                TradeNo = value;
                Mask2 |= 0x8000;
            }
            get { return TradeNo; }
        }

        /// <summary>
        /// Result of WhatUpdateNeeded and input to MergeOrder(newOrder, action). WhatUpdateNeeded
        /// returns only None, Full, Backwards and ExceptStatus, and StatusOnly is applied only when
        /// passed in directly. UpdateInitiated, like None, makes MergeOrder return false without
        /// copying, and None is zero, so a default value means no update.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public enum UpdateAction
        {
            /// <summary>
            /// не нужно ничего делать
            /// </summary>
            None = 0,

            /// <summary>
            /// обновление вообще всего
            /// </summary>
            Full = 1,

            /// <summary>
            /// не обновляется вообще ничего, но обновляется объект более старым объектом
            /// </summary>
            Backwards = 2,

            /// <summary>
            /// не зависимо от даты будет обновлён только статус
            /// </summary>
            StatusOnly = 3,

            /// <summary>
            /// обновнить всё кроме статуса, статус при этом не изменится. а ревизия статуса поставится предыдущая (чтобы по ксвет не было переформирования)
            /// </summary>
            ExceptStatus = 4,

            /// <summary>
            /// в объекте произведены изменения всех полей (кроме бэкволс и все происходит уже в инструменте.
            /// при этом используется после хендлера. если используется до хендлера, то только none или бэкволс!!!
            /// </summary>
            UpdateInitiated = 5
        }
    }
}
