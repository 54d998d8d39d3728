/*
 * Holds one order together with a nine-byte presence mask that records which fields an instance
 * carries, and decides how a later report on the same order merges into it. MergeOrder with a log
 * string calls WhatUpdateNeeded, which checks the six required bits through IsUpdateOk and picks
 * an UpdateAction from the statuses and counters. The action overload then copies fields through
 * CopyWithMask, and the audit delegate runs last with the status and snapshot taken before the
 * copy. The WithMask setters store a value and set its bit. The Mask properties read or flip
 * single bits, and the static byte and bit pairs fix where each field sits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SELRABEX.Common.Helpers;
using NetProtocol.Managers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Members such as LimitPrice, Quantity or IdAccount are used here without being declared in
    /// this class, so they come from ClientOrderEntity. The two CopyWithMask overloads take a typed
    /// or an untyped source and both end in Copy.
    /// </summary>
    public class OrderEntity : ClientOrderEntity, ICopyable<OrderEntity>, ICopyable
    {
        /// <summary>
        /// MergeOrder(newOrder, out log) calls this after the copy, passing the chosen action, the
        /// status before the merge and the snapshot string taken before it. Null skips the audit.
        /// OrderStatusAudit has the matching signature and can be assigned here.
        /// </summary>
        public Action<UpdateAction, OrderStatus, string> OrderStatusAuditFuction;
        
		/// <summary>
		/// Always reports EntityType.Order for this class, whatever the base type reports.
		/// </summary>
		public override EntityType TypeID
        {
            get
            {
                return EntityType.Order;
            }
        }

        /// <summary>
        /// A plain auto-property. Its presence bit is LoginMask, value 64 in byte 7 of the mask.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// The setter hides the base status. A change made through the base type skips the debug
        /// hook below.
        /// </summary>
        new public OrderStatus IdOrderStatus {
            get { return _idOrderStatus; }
            set
            {
                // This logs the old snapshot next to the new value before assigning, so the log
                // shows old "=>" new.
                if (InfoHandlerDebugOnly != null)
                {
                    InfoHandlerDebugOnly(this.ToMergeString()+"=> "+value, "order_status");
                }
                // The value is assigned only after the hook returns. If the hook throws, the
                // status keeps its old value.
                _idOrderStatus = value;
            }
        }
        /// <summary>
        /// This is the backing store for IdOrderStatus. It is a private auto-property, so code
        /// inside the class that writes it directly skips the debug hook in the public setter.
        /// </summary>
        private OrderStatus _idOrderStatus { get; set; }

        /// <summary>
        /// The IdOrderStatus setter calls this with the old snapshot, the new value and the tag
        /// order_status. While it is null, status changes are not logged.
        /// </summary>
        public InfoHandlerDelegate InfoHandlerDebugOnly { get; set; }
        /// <summary>
        /// Status counter. WhatUpdateNeeded treats a higher incoming value as newer. A Full merge
        /// never lets the stored value go down, and StatusOnly copies it as it stands.
        /// </summary>
        public int OrderStatusRevision { get; set; }
        /// <summary>
        /// Quantity still open. In WhatUpdateNeeded a smaller incoming Rest counts as newer and a
        /// larger one as stale. Filled, ConfirmedRest and EntryRest are all computed from it.
        /// </summary>
        public int Rest { get; set; }
        /// <summary>
        /// The quantity that can still be entered. It is the smaller of OpenQuantity and Rest, and
        /// a positive result is capped by ConfirmedRest. Example: Open 40, Rest 30, Quantity 50,
        /// Confirmed 45. ConfirmedRest is 30 - 5 = 25, so the result is 25. A result of zero or
        /// below is returned without the cap.
        /// </summary>
        public int EntryRest
        {
            get
            {
                // Takes the smaller of the two. On a tie OpenQuantity is used, which gives the
                // same number.
                int result = OpenQuantity <= Rest ? OpenQuantity : Rest;
                if (result > 0 && result > ConfirmedRest)
                {
                    result = ConfirmedRest;
                }

                return result;
            }
            // The value is never stored. EntryRest is always computed from the other quantities.
            set { }
        }
        /// <summary>
        /// The constructor sets this from StopPrice for STP orders and from LimitPrice for every
        /// other type. DisplayPrice returns it only for TRS and TSL.
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// The price shown depends on the order type. Limit-style types show the limit price, stop
        /// types show the stop price, and the trailing-stop types TRS and TSL show Price. Any other
        /// type shows 0.
        /// </summary>
        public double DisplayPrice
        {
            get
            {
                switch (IdOrderType)
                {
                    case OrderType.BRS:
                    case OrderType.BSL:
                    case OrderType.LMT:
                    case OrderType.TRL:
                        return LimitPrice;

                    case OrderType.STL:
                    case OrderType.STP:
                        return StopPrice;

                    case OrderType.TRS:
                    case OrderType.TSL:
                        return Price;
                }
                // OrderType.None and every type not listed above fall through to 0.
                return 0;
            }
        }
        /// <summary>
        /// Exchange session. A smaller incoming value makes an update stale in WhatUpdateNeeded,
        /// and a larger one makes it newer.
        /// </summary>
        public int ExtSessId { get; set; }
        /// <summary>
        /// Exchange order number, compared like ExtSessId. Equality with the incoming number also
        /// decides whether a Working report may overwrite a pending Edit or Moving.
        /// </summary>
        public long ExtOrderNum { get; set; }
        public int SessionFilled { get; set; }
        public DateTime OrderUpdateTime { get; set; }
        public double FilledPrice { get; set; }
        public string BrokerComment { get; set; }
        public Messages BrokerErrorCode { get; set; }
        public DateTime BaTime { get; set; }
        /// <summary>
        /// The confirmed part of Quantity. It feeds ConfirmedRest, which in turn caps EntryRest.
        /// </summary>
        public int ConfirmedQuantity { get; set; }
        public long KillNumEDocument { get; set; }
        public DateTime SentTime { get; set; }
        public DateTime SendCompletedTime { get; set; }
        public DateTime KillTime { get; set; }
        public DateTime TerminatedTime { get; set; }

        public DateTime ExchangeTime { get; set; }
        public DateTime ExchangeTerminatedTime { get; set; }
        public long TradeNo { get; set; }
        
        /// <summary>
        /// Active covers every state in which the order may still trade or is being changed,
        /// including a cancel in progress (Kill, Deleting).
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
                // Everything else is inactive, for example Parked, New, the hidden states,
                // ExchangeDeleted, ExchangeFilled, ExchangeRejected, ExchangeRemoved and the
                // terminal states.
                default:
                    return false;
            }
        }

        public bool IsActiveStatus
        {
            get
            {
                // Reads through the public getter, which has no side effects.
                return IsActive(IdOrderStatus);
            }
        }

        /// <summary>
        /// Once terminal, WhatUpdateNeeded refuses any further merge except the Backwards path.
        /// </summary>
        public static bool IsTerminal(OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.Rejected:
                case OrderStatus.Filled:
                case OrderStatus.Cancelled:
                    return true;
                // Exchange outcomes such as ExchangeFilled, ExchangeRejected, ExchangeDeleted and
                // ExchangeRemoved are not terminal here, so WhatUpdateNeeded can still merge after
                // them.
                default:
                    return false;
            }
        }

        public bool IsTerminalStatus
        {
            get
            {
                return IsTerminal(IdOrderStatus);
            }
        }

        /// <summary>
        /// These are the states in which a request for the exchange is waiting to go out: a new
        /// order, a cancel or an edit.
        /// </summary>
        public static bool IsReadyToSend(OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.Accepted:
                case OrderStatus.Kill:
                case OrderStatus.Edit:
                    return true;
                // Transit, Working, Moving and Deleting return false, as does every state outside
                // the three cases above.
                default:
                    return false;
            }
        }

        public bool IsReadyToSendStatus
        {
            get
            {
                return IsReadyToSend(IdOrderStatus);
            }
        }

        /// <summary>
        /// The rest minus the part of the quantity the exchange has not yet confirmed. Example:
        /// Quantity 100, Confirmed 80, Rest 60 gives 40. This can go negative when the confirmed
        /// quantity is small.
        /// </summary>
        public int ConfirmedRest
        {
            get
            {
                return Rest - (Quantity - ConfirmedQuantity);
            }
        }

        /// <summary>
        /// Example: Quantity 100 with Rest 60 gives 40 filled.
        /// </summary>
        public int Filled
        {
            get
            {
                // Goes negative if Rest exceeds Quantity. The result is not clamped.
                return Quantity - Rest;
            }
        }
        #region Синхронизация заявки с Биржей
        /// <summary>
        /// WhatUpdateNeeded returns only None, Full, Backwards and ExceptStatus. StatusOnly is
        /// applied by the action overload of MergeOrder when a caller passes it. UpdateInitiated
        /// and Compare have no case there, so passing either returns false and copies nothing.
        /// </summary>
        public enum UpdateAction
        {
            None,
            Full,
            Backwards,
            StatusOnly,
            ExceptStatus,
            UpdateInitiated,
            Compare
        }
        
        /// <summary>
        /// This is cached once per thread, so a thread renamed later keeps its first name in merge
        /// strings. A thread with no name is tagged "MergeString".
        /// </summary>
        [ThreadStatic]
        private static string _threadName;

        /// <summary>
        /// These six fields are required to order updates against each other. Without them,
        /// WhatUpdateNeeded cannot compare counters and throws.
        /// </summary>
        public static bool IsUpdateOk(OrderEntity newOrder)
        {
            // Stops at the first clear bit. newOrder must not be null, since its members are read
            // directly. Example: an update with every required bit set except ExtSessId returns
            // false, and WhatUpdateNeeded then throws.
            return newOrder.NumEDocumentMask &&
                newOrder.OrderStatusRevisionMask &&
                newOrder.RestMask &&
                newOrder.ExtOrderNumMask &&
                newOrder.ExtSessIdMask &&
                newOrder.IdOrderStatusMask;
        }

        /// <summary>
        /// Decides how an incoming update merges into this stored order. The update must carry the
        /// document number, status revision, rest, exchange order number, exchange session and
        /// status bits, or this throws. The returned log string collects the numbered branch
        /// markers passed, so a trace such as "1 3 8 10 " shows the path taken.
        /// </summary>
        public UpdateAction WhatUpdateNeeded(OrderEntity newOrder, out string mergeLogString)
        {
            // The trail is built by appending, and each branch adds its own marker before
            // returning, so the last number shows where the decision was made.
            mergeLogString = "1 ";
            // The message carries the update's string form. Nothing on either order has changed
            // yet when this throws.
            if (!IsUpdateOk(newOrder))
                throw new Exception("OrderEntity update empty mask " + newOrder);

            // This check runs before the terminal and staleness gate, so a partial stored order
            // takes a complete update even when it is terminal or its counters look newer. The
            // trail is then 1 2.
            if (IsInitAfterUpdate(newOrder))
            {
                mergeLogString += "2 ";
                return UpdateAction.Backwards;
            }

            // Merging goes further only while the stored order is not terminal and the update is
            // not behind on any counter: its rest is not larger, and its exchange order number and
            // session are not smaller. For example, stored Rest 30 against incoming Rest 40 means
            // the update is older, so the result is None.
            if ((!IsTerminalStatus)
                && Rest >= newOrder.Rest
                && ExtOrderNum <= newOrder.ExtOrderNum
                && ExtSessId <= newOrder.ExtSessId)
            {
                // The trail so far is 1 3. The branches below are tried in order, and the first
                // one that matches returns.
                mergeLogString += "3 ";
                // An exchange deletion keeps the stored status while a cancel is in progress
                // (Deleting, Kill) or after an exchange rejection. It is taken in full for Moving,
                // Edit and Working. For any other stored status, control falls through to None.
                if (newOrder.IdOrderStatus == OrderStatus.ExchangeDeleted)
                {
                    mergeLogString += "4 ";
                    if (IdOrderStatus == OrderStatus.Deleting || IdOrderStatus == OrderStatus.Kill || IdOrderStatus == OrderStatus.ExchangeRejected)
                    {
                        mergeLogString += "5 ";
                        return UpdateAction.ExceptStatus;
                    }
                    else if (IdOrderStatus == OrderStatus.Moving || IdOrderStatus == OrderStatus.Edit
                             || IdOrderStatus == OrderStatus.Working)
                    {
                        mergeLogString += "6 ";
                        return UpdateAction.Full;
                    }
                }
                else if (newOrder.IdOrderStatus == OrderStatus.ExchangeRejected 
                    || newOrder.IdOrderStatus == OrderStatus.ExchangeRemoved)
                {
                    // ExchangeRejected and ExchangeRemoved are taken in full once the gate passes,
                    // whatever the stored status and even with equal counters. The trail is 1 3 7.
                    mergeLogString += "7 ";
                    return UpdateAction.Full;
                }
                else if (OrderStatusRevision < newOrder.OrderStatusRevision ||
                    Rest > newOrder.Rest || 
                    ExtOrderNum < newOrder.ExtOrderNum ||  
                    ExtSessId < newOrder.ExtSessId)
                {
                    // Reached when at least one counter is strictly newer. Example: stored
                    // revision 3 and incoming 4, with the same Rest, number and session, gives the
                    // trail 1 3 8.
                    mergeLogString += "8 ";
                    // A Working report must not overwrite a local cancel in progress. With the
                    // same exchange order number, it must not overwrite a pending edit or move
                    // either. In these cases the quantities and prices are taken but the status
                    // stays.
                    if (newOrder.IdOrderStatus == OrderStatus.Working)
                    {
                        // Example: stored Edit and incoming Working with the same ExtOrderNum
                        // gives 1 3 8 9 and ExceptStatus. With a larger incoming ExtOrderNum the
                        // Edit test fails, and the trail ends 8 10 with Full.
                        if (IdOrderStatus == OrderStatus.Kill || IdOrderStatus == OrderStatus.Deleting
                            || (ExtOrderNum == newOrder.ExtOrderNum && (IdOrderStatus == OrderStatus.Edit || IdOrderStatus == OrderStatus.Moving)))
                        {
                            mergeLogString += "9 ";
                            return UpdateAction.ExceptStatus;
                        }
                    }
                    // Any other newer report, including Working when no hold applies, is merged in
                    // full, status and all.
                    mergeLogString += "10 ";
                    return UpdateAction.Full;
                }
                else if (newOrder.IdOrderStatus == OrderStatus.Kill && IdOrderStatus != OrderStatus.Deleting
                    && IdOrderStatus != OrderStatus.Kill)
                {
                    // An incoming Kill is taken in full even with no newer counter, unless the
                    // stored order is already Kill or Deleting. The trail is 1 3 11.
                    mergeLogString += "11 ";
                    return UpdateAction.Full;
                }
                // The gate passed but no branch matched. Two examples: equal counters with both
                // sides Working, or an ExchangeDeleted against a stored Accepted, which gives 1 3
                // 4 12 13.
                mergeLogString += "12 ";
            }
            // Reached when the order is terminal, the update is stale, or no branch applies. The
            // stored order stays unchanged.
            mergeLogString += "13 ";
            // Trails end here as 1 13 for a terminal order or a stale update, or with 12 13 when
            // no branch matched.
            return UpdateAction.None;
        }

        /// <summary>
        /// The snapshot string and old status must be captured before the merge, because the audit
        /// callback compares them with the state after it. The audit runs for every action, None
        /// included, so the callback itself decides what to skip.
        /// </summary>
        public virtual bool MergeOrder(OrderEntity newOrder, out string mergeLogString)
        {
            // If the update lacks a required bit, the throw happens here, before any snapshot or
            // change.
            UpdateAction action = WhatUpdateNeeded(newOrder, out mergeLogString);
            var oldString = this.ToMergeString();
            var oldStatuy = IdOrderStatus;
            // This call is virtual, so a derived class can change how each action is applied while
            // this wrapper still builds the log and runs the audit.
            var res = MergeOrder(newOrder, action);
            if (OrderStatusAuditFuction != null)
            {
                // If the audit throws, the merge has already been applied and the final log line
                // is never built. The caller is left with only the branch trail.
                OrderStatusAuditFuction(action, oldStatuy, oldString);
            }
            // The final log line is the branch trail, then the old snapshot, the action and
            // whether a merge happened.
            mergeLogString = mergeLogString + oldString + ' ' + action + ' ' + res;
            return res;
        }

        /// <summary>
        /// Checks that the status change just made by a merge is allowed, comparing the old status
        /// with the current one. It must run after the merge. None and Backwards are exempt,
        /// because for them this object's status is not the merged result that the table below
        /// expects.
        /// </summary>
        public void OrderStatusAudit(UpdateAction action, OrderStatus oldStatus, string oldString)
        {
            if (action == UpdateAction.None || action == UpdateAction.Backwards)
            {
                return;
            }
            // Every pair is an error unless listed. Old statuses with no case here, for example
            // Parked, Rejected, Filled or Cancelled, make every change throw.
            bool error = true;
            // The outer switch picks the status before the merge. Each inner switch lists the
            // statuses it may change into, read from this object after the merge.
            switch (oldStatus)
            {
                // An order with no previous status may take any status, as on the first load.
                case OrderStatus.None:
                    error = false;
                    break;
                // New and Limit share one rule. They may enter a hidden state, be accepted or be
                // rejected, but they may not stay as they are or go straight to Working.
                case OrderStatus.New:
                case OrderStatus.Limit:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.HiddenTime:
                        case OrderStatus.HiddenOrder:
                        case OrderStatus.HiddenPrice:
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Rejected:
                            error = false;
                            break;
                    }
                    break;
                // The hidden states only move forward, through HiddenTime, HiddenOrder,
                // HiddenPrice and HiddenPeriod, and none may repeat. Each may also reach Accepted,
                // Working, Kill, Rejected or Cancelled.
                case OrderStatus.HiddenTime:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.HiddenOrder:
                        case OrderStatus.HiddenPrice:
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                // HiddenOrder cannot go back to HiddenTime.
                case OrderStatus.HiddenOrder:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.HiddenPrice:
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                case OrderStatus.HiddenPrice:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                // HiddenPeriod ends the forward chain, so no hidden state may follow it.
                case OrderStatus.HiddenPeriod:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                // HiddenZ is outside that chain. Unlike the chain states, it may not go to
                // Working.
                case OrderStatus.HiddenZ:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                // Accepted may stay Accepted. A repeated report in the same state is allowed here,
                // as it is for Working, Edit, Moving, Kill, Deleting and ExchangeRejected below.
                case OrderStatus.Accepted:
                    switch (this.IdOrderStatus)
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
                            error = false;
                            break;
                    }
                    break;
                // Transit may not repeat or go back to Accepted. It may go straight to Filled or
                // ExchangeRejected, which Accepted may not.
                case OrderStatus.Transit:
                    switch (this.IdOrderStatus)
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
                            error = false;
                            break;
                    }
                    break;
                // From Working the order may be edited, cancelled or finished by the exchange.
                // Moving and Deleting are not listed, so either change throws.
                case OrderStatus.Working:
                    switch (this.IdOrderStatus)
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
                            error = false;
                            break;
                    }
                    break;
                // From Edit the order may go to Moving or repeat Edit, but not back to Working.
                case OrderStatus.Edit:
                    switch (this.IdOrderStatus)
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
                            error = false;
                            break;
                    }
                    break;
                // Moving may repeat and may end in ExchangeRejected, but it may not go back to
                // Edit or Working.
                case OrderStatus.Moving:
                    switch (this.IdOrderStatus)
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
                            error = false;
                            break;
                    }
                    break;
                // A Kill may repeat, move on to Deleting or end. ExchangeDeleted is not listed
                // here, so going from Kill straight to ExchangeDeleted throws.
                case OrderStatus.Kill:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.Kill:
                        case OrderStatus.Deleting:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                // Deleting can only repeat, become ExchangeDeleted, or finish as ExchangeFilled,
                // Filled or Cancelled.
                case OrderStatus.Deleting:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.Deleting:
                        case OrderStatus.ExchangeDeleted:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                // After an exchange deletion the order may become live again as Accepted or
                // Working, or finish.
                case OrderStatus.ExchangeDeleted:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.Accepted:
                        case OrderStatus.HiddenPeriod:
                        case OrderStatus.Working:
                        case OrderStatus.Rejected:
                        case OrderStatus.ExchangeFilled:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                // ExchangeFilled may still go to HiddenOrder, Accepted, Working or Kill, as well
                // as to a final state.
                case OrderStatus.ExchangeFilled:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.HiddenOrder:
                        case OrderStatus.Accepted:
                        case OrderStatus.Working:
                        case OrderStatus.Kill:
                        case OrderStatus.Rejected:
                        case OrderStatus.Filled:
                        case OrderStatus.Cancelled:
                            error = false;
                            break;
                    }
                    break;
                // ExchangeRejected may repeat, or settle as ExchangeDeleted, Rejected or
                // Cancelled.
                case OrderStatus.ExchangeRejected:
                    switch (this.IdOrderStatus)
                    {
                        case OrderStatus.ExchangeDeleted:
                        case OrderStatus.Rejected:
                        case OrderStatus.Cancelled:
                        case OrderStatus.ExchangeRejected:
                            error = false;
                            break;
                    }
                    break;
                // From ExchangeRemoved, the only allowed next status is Cancelled.
                case OrderStatus.ExchangeRemoved:
                    if (this.IdOrderStatus == OrderStatus.Cancelled)
                    {
                        error = false;
                    }
                    break;

            }
            if(error)
            {
                // The message carries the action, the full current order, and both merge
                // snapshots, so one log line is enough to rebuild the bad change.
                throw new ArgumentException(String.Format("{0} -e-r-r-o-r-> result\t{1}\r\nold\t{2}\r\nnew\t{3}", action, this, oldString, this.ToMergeString()));
            }
        }

        /// <summary>
        /// Applies an action already chosen. It returns false only for None, or for an action with
        /// no case below, in which case nothing is copied. StatusOnly copies just the status and
        /// revision and marks both as set.
        /// </summary>
        public virtual bool MergeOrder(OrderEntity newOrder, UpdateAction action)
        {
            // Saved so that the incoming object can get its own revision back after the copy.
            int newOrderStatusRevision;
            // Receives the nested trail in the Backwards case and is then discarded.
            string mergeLogString;
            switch (action)
            {
                case UpdateAction.Full:
                    // The stored revision must never go backwards. Example: stored revision 7,
                    // incoming 5. The copy is made with 7, then the incoming object gets 5 back,
                    // so the caller's update object ends as it arrived.
                    newOrderStatusRevision = newOrder.OrderStatusRevision;
                    if (newOrderStatusRevision < OrderStatusRevision)
                        newOrder.OrderStatusRevision = OrderStatusRevision;
                    CopyWithMask(newOrder);
                    newOrder.OrderStatusRevision = newOrderStatusRevision;
                    break;
                case UpdateAction.Backwards:
                    // The stored order is only partly filled in and the incoming one is complete.
                    // The incoming order first absorbs the stored fields under the same rules,
                    // then becomes the source of the copy. No endless loop forms: the reverse
                    // check sees a complete order on the left, so it never returns Backwards
                    // again. The stored order must carry the six bits that IsUpdateOk requires, or
                    // this throws.
                    newOrder.MergeOrder(this, out mergeLogString);
                    // newOrder now holds the result of its own merge with this order, and copying
                    // it back gives this order that combined state. The nested call also runs
                    // newOrder's audit delegate, if one is set.
                    CopyWithMask(newOrder);
                    break;
                case UpdateAction.StatusOnly:
                    // This goes through the IdOrderStatus setter, so the debug hook fires. Both
                    // WithMask setters also set their bits on this order.
                    IdOrderStatusWithMask = newOrder.IdOrderStatus;
                    OrderStatusRevisionWithMask = newOrder.OrderStatusRevision;
                    break;
                case UpdateAction.ExceptStatus:
                    // The status and revision bits are cleared only for the duration of the copy.
                    // They are then set back to true, which matches how they arrived, since
                    // IsUpdateOk required both. If the copy throws, they stay cleared on the
                    // incoming object.
                    newOrder.IdOrderStatusMask = false;
                    newOrder.OrderStatusRevisionMask = false;
                    CopyWithMask(newOrder);
                    newOrder.IdOrderStatusMask = true;
                    newOrder.OrderStatusRevisionMask = true;
                    break;
                default:
                    // Reached for None, UpdateInitiated and Compare.
                    return false;
            }

            // Every applied action returns true, whatever the copy changed.
            return true;
        }

        /// <summary>
        /// True when the stored order is only a partial update and the incoming one is complete.
        /// This is the case handled by Backwards.
        /// </summary>
        public bool IsInitAfterUpdate(OrderEntity newOrder)
        {
            // Example: a stored order with its type bit clear and an incoming order with type LMT
            // and the bit set gives true. Two partial orders, or two complete ones, give false.
            return IsUpdateWithoutInit && !newOrder.IsUpdateWithoutInit;
        }

        /// <summary>
        /// An order type that is missing or None marks an object built from a partial update rather
        /// than a full order.
        /// </summary>
        public bool IsUpdateWithoutInit
        {
            get
            {
                // A set bit with type None still counts as partial, so an order counts as complete
                // only when the bit is set and the type is a real one.
                return !IdOrderTypeMask || IdOrderType == OrderType.None;
            }
        }
        #endregion

        /// <summary>
        /// A lot of zero or below counts as invalid, which also avoids dividing by zero. A quantity
        /// of 0 is valid. Example: quantity 25 with lot 10 leaves 5, so it is invalid. Quantity 30
        /// is valid.
        /// </summary>
        public static bool IsInvalidLot(int quantity, int lot)
        {
            // The C# remainder keeps the sign of the quantity, so -20 with lot 10 is valid and -25
            // is invalid.
            return lot <= 0 || quantity % lot != 0;
        }

        /// <summary>
        /// Every quantity of the order must be a whole number of lots. EntryRest is computed, so it
        /// is checked by its value.
        /// </summary>
        public bool IsInvalidLot(int lot)
        {
            // The first invalid quantity ends the check. EntryRest may come from ConfirmedRest, so
            // a negative value is tested like any other.
            return IsInvalidLot(Quantity, lot) || IsInvalidLot(ConfirmedQuantity, lot)
                || IsInvalidLot(OpenQuantity, lot) || IsInvalidLot(Rest, lot)
                || IsInvalidLot(EntryRest, lot) || IsInvalidLot(Rest, lot);
        }

        #region Constructors and Copy
        /// <summary>
        /// Builds a new order from a client request. Copying comes first, because Price is derived
        /// from the copied order type and prices. A stop order uses the stop price, and everything
        /// else uses the limit price.
        /// </summary>
        public OrderEntity(string orderPrefix, ClientOrderEntity newClientOrderEntity) : this()
        {
            CopyFrom(newClientOrderEntity, false);
            // Only STP takes StopPrice here. STL and every other type take LimitPrice, while
            // DisplayPrice shows StopPrice for STL.
            switch (IdOrderType)
            {
                case OrderType.STP:
                    Price = StopPrice;
                    break;
                default:
                    Price = LimitPrice;
                    break;
            }
            
            // The client document number joins the prefix and the client order number. For
            // example, prefix "A" and order 17 give "A-17".
            ClientNumEDocument = string.Format("{0}-{1}", orderPrefix, newClientOrderEntity.ClientOrderNum);
            // A new order starts Parked. OrderStatusAudit has no rule for Parked, so any audited
            // merge from this status throws.
            IdOrderStatus = OrderStatus.Parked;

            // Set last, so every field assigned above is already in place when the mask is filled.
            SetSerializeMask(byte.MaxValue);
        }

        /// <summary>
        /// A one-line fixed-layout snapshot used in merge logs and audit messages. It shows number,
        /// status, revision, confirmed rest, exchange number and session, and the tag of the
        /// current thread.
        /// </summary>
        public string ToMergeString()
        {
            if (_threadName == null)
            {
                _threadName = Thread.CurrentThread.Name ?? "MergeString";
            }
            StringBuilder sb = new StringBuilder();

            sb.Append("#");
            sb.Append(NumEDocument.ToString(), 10);
            sb.Append(" Stat=");
            string statusString;
            // A status missing from the name dictionary falls back to the enum name.
            sb.Append(orderStatuses.TryGetValue(IdOrderStatus, out statusString) ? statusString : IdOrderStatus.ToString(), 16);
            sb.Append(" Rev=");
            sb.Append(OrderStatusRevision.ToString(), 4);
            sb.Append(" ConfRest=");
            // ConfirmedRest is computed at call time, so the snapshot shows its current value,
            // including a negative one.
            sb.Append(ConfirmedRest.ToString(), 7);
            sb.Append(" N=");
            sb.Append(ExtOrderNum.ToString(), 11);
            sb.Append(" S=");
            sb.Append(ExtSessId.ToString(), 5);
            sb.Append(" [");
            sb.Append(_threadName, 6);
            sb.Append("] ");
            return sb.ToString();
        }

        /// <summary>
        /// The object overload casts with "as". Anything that is not an OrderEntity reaches the
        /// typed overload as null.
        /// </summary>
        public bool CopyWithMask(object from)
        {
            return CopyWithMask(from as OrderEntity);
        }

        /// <summary>
        /// The result is always true. Callers cannot learn from it whether anything was copied.
        /// </summary>
        public bool CopyWithMask(OrderEntity from)
        {
            // Copy does the field transfer. Any exception from it propagates to the merge that
            // called it.
            Copy(from);
            return true;
        }

        /// <summary>
        /// Status names, built once per type in the static constructor. They are read-only
        /// afterwards, so threads share them.
        /// </summary>
        private static readonly Dictionary<OrderStatus, string> orderStatuses;

        /// <summary>
        /// Second presence mask, for the fields derived orders add (OrderEntityEx, bits 0x10000 up).
        /// </summary>
        protected int Mask2;

        /// <summary>
        /// Runs once, before the type is first used, so orderStatuses is filled before any
        /// ToMergeString call reads it.
        /// </summary>
        static OrderEntity()
        {
            orderStatuses = EnumExtensions.GetDictionary<OrderStatus>();
            // The mask layout is registered with the pack manager once per type, before any
            // instance is serialized.
            PackManager.Instance.InitMask<OrderEntity>(false);
        }

        /// <summary>
        /// Nine bytes hold the 69 field bits laid out in the statics below: bytes 0 to 7 are full,
        /// and byte 8 uses five bits. A field beyond bit 71 would need a larger array.
        /// </summary>
        public OrderEntity() 
        {
            // Each instance gets its own zeroed array, so a newly built order marks no field as
            // present until a WithMask setter or SetSerializeMask sets bits.
            SerializeMask = new byte[9];
        }
        #endregion

        #region автоматически сгенерированные Mask методы

        /// <summary>
        /// Each field has one bit in SerializeMask, placed by its BitByte index and BitMask value.
        /// The Mask property reads that bit or sets and clears it directly. The field's value is
        /// left as it is.
        /// </summary>
        public bool IdAccountMask
        {
            // Any nonzero result means the bit is set. With the single-bit masks used here,
            // exactly one bit is tested.
            get { return (SerializeMask[IdAccountBitByte] & IdAccountBitMask) > 0; }
            set
            {
                // Clearing uses the inverted mask cast back to byte. For mask 1, ~1 is -2 as an
                // int, which casts to 254 and clears bit 0 only.
                if (value)
                    SerializeMask[IdAccountBitByte] |= IdAccountBitMask;
                else
                    SerializeMask[IdAccountBitByte] &= (byte)~IdAccountBitMask;
            }
        }

        /// <summary>
        /// WithMask setters store the value and always set the bit. They never clear it, so a
        /// cleared bit can only come from a Mask setter.
        /// </summary>
        public int IdAccountWithMask
        {
            // Reading does not check the bit, so for a field not marked present the getter returns
            // whatever value the property holds.
            get
            {
                return IdAccount;
        	}
            set
            {
                IdAccount = value;
                SerializeMask[IdAccountBitByte] |= IdAccountBitMask;
            }
        }

        /// <summary>
        /// Bit value 2 of byte 0.
        /// </summary>
        public bool IdSubAccountMask
        {
            get { return (SerializeMask[IdSubAccountBitByte] & IdSubAccountBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdSubAccountBitByte] |= IdSubAccountBitMask;
                else
                    SerializeMask[IdSubAccountBitByte] &= (byte)~IdSubAccountBitMask;
            }
        }

        public int IdSubAccountWithMask
        {
            get
            {
                return IdSubAccount;
        	}
            set
            {
                IdSubAccount = value;
                SerializeMask[IdSubAccountBitByte] |= IdSubAccountBitMask;
            }
        }

        /// <summary>
        /// One of the six bits IsUpdateOk requires. ExceptStatus clears it on the incoming order
        /// for the length of one copy.
        /// </summary>
        public bool OrderStatusRevisionMask
        {
            get { return (SerializeMask[OrderStatusRevisionBitByte] & OrderStatusRevisionBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[OrderStatusRevisionBitByte] |= OrderStatusRevisionBitMask;
                else
                    SerializeMask[OrderStatusRevisionBitByte] &= (byte)~OrderStatusRevisionBitMask;
            }
        }

        /// <summary>
        /// StatusOnly writes through this setter, so the stored order's revision bit ends up set
        /// even if it was clear before.
        /// </summary>
        public int OrderStatusRevisionWithMask
        {
            get
            {
                return OrderStatusRevision;
        	}
            set
            {
                OrderStatusRevision = value;
                SerializeMask[OrderStatusRevisionBitByte] |= OrderStatusRevisionBitMask;
            }
        }

        /// <summary>
        /// Rest is one of the fields that IsUpdateOk requires. An update whose Rest bit is clear is
        /// rejected.
        /// </summary>
        public bool RestMask
        {
            get { return (SerializeMask[RestBitByte] & RestBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[RestBitByte] |= RestBitMask;
                else
                    SerializeMask[RestBitByte] &= (byte)~RestBitMask;
            }
        }

        /// <summary>
        /// Setting Rest here also changes Filled, ConfirmedRest and EntryRest, because all three
        /// are computed from it.
        /// </summary>
        public int RestWithMask
        {
            get
            {
                return Rest;
        	}
            set
            {
                Rest = value;
                SerializeMask[RestBitByte] |= RestBitMask;
            }
        }

        /// <summary>
        /// The bit can be set or cleared, but the value behind it is always the computed EntryRest.
        /// </summary>
        public bool EntryRestMask
        {
            get { return (SerializeMask[EntryRestBitByte] & EntryRestBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[EntryRestBitByte] |= EntryRestBitMask;
                else
                    SerializeMask[EntryRestBitByte] &= (byte)~EntryRestBitMask;
            }
        }

        /// <summary>
        /// Only the bit is set here. The assigned value is not kept, because EntryRest is computed.
        /// </summary>
        public int EntryRestWithMask
        {
            get
            {
                // Returns the computed value, so two reads around a change to Rest or OpenQuantity
                // can differ.
                return EntryRest;
        	}
            set
            {
                SerializeMask[EntryRestBitByte] |= EntryRestBitMask;
            }
        }

        /// <summary>
        /// Bit value 32 of byte 0.
        /// </summary>
        public bool PriceMask
        {
            get { return (SerializeMask[PriceBitByte] & PriceBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[PriceBitByte] |= PriceBitMask;
                else
                    SerializeMask[PriceBitByte] &= (byte)~PriceBitMask;
            }
        }

        /// <summary>
        /// Setting Price here leaves LimitPrice and StopPrice as they are. DisplayPrice uses Price
        /// only for TRS and TSL.
        /// </summary>
        public double PriceWithMask
        {
            get
            {
                return Price;
        	}
            set
            {
                Price = value;
                SerializeMask[PriceBitByte] |= PriceBitMask;
            }
        }

        /// <summary>
        /// Required by IsUpdateOk. This is bit value 64 of byte 0.
        /// </summary>
        public bool ExtSessIdMask
        {
            get { return (SerializeMask[ExtSessIdBitByte] & ExtSessIdBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ExtSessIdBitByte] |= ExtSessIdBitMask;
                else
                    SerializeMask[ExtSessIdBitByte] &= (byte)~ExtSessIdBitMask;
            }
        }

        /// <summary>
        /// Compared in WhatUpdateNeeded, where a smaller incoming session marks the update as
        /// stale.
        /// </summary>
        public int ExtSessIdWithMask
        {
            get
            {
                return ExtSessId;
        	}
            set
            {
                ExtSessId = value;
                SerializeMask[ExtSessIdBitByte] |= ExtSessIdBitMask;
            }
        }

        /// <summary>
        /// Required by IsUpdateOk. This is bit value 128, the top bit of byte 0.
        /// </summary>
        public bool ExtOrderNumMask
        {
            get { return (SerializeMask[ExtOrderNumBitByte] & ExtOrderNumBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ExtOrderNumBitByte] |= ExtOrderNumBitMask;
                else
                    SerializeMask[ExtOrderNumBitByte] &= (byte)~ExtOrderNumBitMask;
            }
        }

        /// <summary>
        /// The value is a long, but its bit lives in the same one-byte slots as every other field.
        /// </summary>
        public long ExtOrderNumWithMask
        {
            get
            {
                return ExtOrderNum;
        	}
            set
            {
                ExtOrderNum = value;
                SerializeMask[ExtOrderNumBitByte] |= ExtOrderNumBitMask;
            }
        }

        /// <summary>
        /// Byte 1 begins here, and SessionFilled takes value 1.
        /// </summary>
        public bool SessionFilledMask
        {
            get { return (SerializeMask[SessionFilledBitByte] & SessionFilledBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[SessionFilledBitByte] |= SessionFilledBitMask;
                else
                    SerializeMask[SessionFilledBitByte] &= (byte)~SessionFilledBitMask;
            }
        }

        public int SessionFilledWithMask
        {
            get
            {
                return SessionFilled;
        	}
            set
            {
                SessionFilled = value;
                SerializeMask[SessionFilledBitByte] |= SessionFilledBitMask;
            }
        }

        /// <summary>
        /// Bit value 2 of byte 1.
        /// </summary>
        public bool OrderUpdateTimeMask
        {
            get { return (SerializeMask[OrderUpdateTimeBitByte] & OrderUpdateTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[OrderUpdateTimeBitByte] |= OrderUpdateTimeBitMask;
                else
                    SerializeMask[OrderUpdateTimeBitByte] &= (byte)~OrderUpdateTimeBitMask;
            }
        }

        public DateTime OrderUpdateTimeWithMask
        {
            get
            {
                return OrderUpdateTime;
        	}
            set
            {
                OrderUpdateTime = value;
                SerializeMask[OrderUpdateTimeBitByte] |= OrderUpdateTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 4 of byte 1.
        /// </summary>
        public bool FilledPriceMask
        {
            get { return (SerializeMask[FilledPriceBitByte] & FilledPriceBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[FilledPriceBitByte] |= FilledPriceBitMask;
                else
                    SerializeMask[FilledPriceBitByte] &= (byte)~FilledPriceBitMask;
            }
        }

        public double FilledPriceWithMask
        {
            get
            {
                return FilledPrice;
        	}
            set
            {
                FilledPrice = value;
                SerializeMask[FilledPriceBitByte] |= FilledPriceBitMask;
            }
        }

        /// <summary>
        /// Bit value 8 of byte 1.
        /// </summary>
        public bool BrokerCommentMask
        {
            get { return (SerializeMask[BrokerCommentBitByte] & BrokerCommentBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[BrokerCommentBitByte] |= BrokerCommentBitMask;
                else
                    SerializeMask[BrokerCommentBitByte] &= (byte)~BrokerCommentBitMask;
            }
        }

        /// <summary>
        /// A null comment is stored as given and still marks the field present.
        /// </summary>
        public string BrokerCommentWithMask
        {
            get
            {
                return BrokerComment;
        	}
            set
            {
                BrokerComment = value;
                SerializeMask[BrokerCommentBitByte] |= BrokerCommentBitMask;
            }
        }

        /// <summary>
        /// Bit value 16 of byte 1.
        /// </summary>
        public bool BrokerErrorCodeMask
        {
            get { return (SerializeMask[BrokerErrorCodeBitByte] & BrokerErrorCodeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[BrokerErrorCodeBitByte] |= BrokerErrorCodeBitMask;
                else
                    SerializeMask[BrokerErrorCodeBitByte] &= (byte)~BrokerErrorCodeBitMask;
            }
        }

        public Messages BrokerErrorCodeWithMask
        {
            get
            {
                return BrokerErrorCode;
        	}
            set
            {
                BrokerErrorCode = value;
                SerializeMask[BrokerErrorCodeBitByte] |= BrokerErrorCodeBitMask;
            }
        }

        /// <summary>
        /// Bit value 32 of byte 1.
        /// </summary>
        public bool BaTimeMask
        {
            get { return (SerializeMask[BaTimeBitByte] & BaTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[BaTimeBitByte] |= BaTimeBitMask;
                else
                    SerializeMask[BaTimeBitByte] &= (byte)~BaTimeBitMask;
            }
        }

        public DateTime BaTimeWithMask
        {
            get
            {
                return BaTime;
        	}
            set
            {
                BaTime = value;
                SerializeMask[BaTimeBitByte] |= BaTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 64 of byte 1.
        /// </summary>
        public bool ConfirmedQuantityMask
        {
            get { return (SerializeMask[ConfirmedQuantityBitByte] & ConfirmedQuantityBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ConfirmedQuantityBitByte] |= ConfirmedQuantityBitMask;
                else
                    SerializeMask[ConfirmedQuantityBitByte] &= (byte)~ConfirmedQuantityBitMask;
            }
        }

        /// <summary>
        /// Changing this shifts ConfirmedRest, and with it the cap on EntryRest.
        /// </summary>
        public int ConfirmedQuantityWithMask
        {
            get
            {
                return ConfirmedQuantity;
        	}
            set
            {
                ConfirmedQuantity = value;
                SerializeMask[ConfirmedQuantityBitByte] |= ConfirmedQuantityBitMask;
            }
        }

        /// <summary>
        /// Bit value 128 of byte 1.
        /// </summary>
        public bool KillNumEDocumentMask
        {
            get { return (SerializeMask[KillNumEDocumentBitByte] & KillNumEDocumentBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[KillNumEDocumentBitByte] |= KillNumEDocumentBitMask;
                else
                    SerializeMask[KillNumEDocumentBitByte] &= (byte)~KillNumEDocumentBitMask;
            }
        }

        public long KillNumEDocumentWithMask
        {
            get
            {
                return KillNumEDocument;
        	}
            set
            {
                KillNumEDocument = value;
                SerializeMask[KillNumEDocumentBitByte] |= KillNumEDocumentBitMask;
            }
        }

        /// <summary>
        /// Byte 2 holds the time fields from SentTime to ExchangeTerminatedTime, then RepoDate and
        /// ClientNumStrategy. SentTime takes value 1.
        /// </summary>
        public bool SentTimeMask
        {
            get { return (SerializeMask[SentTimeBitByte] & SentTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[SentTimeBitByte] |= SentTimeBitMask;
                else
                    SerializeMask[SentTimeBitByte] &= (byte)~SentTimeBitMask;
            }
        }

        /// <summary>
        /// A default DateTime is stored as given and still marks the field present.
        /// </summary>
        public DateTime SentTimeWithMask
        {
            get
            {
                return SentTime;
        	}
            set
            {
                SentTime = value;
                SerializeMask[SentTimeBitByte] |= SentTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 2 of byte 2.
        /// </summary>
        public bool SendCompletedTimeMask
        {
            get { return (SerializeMask[SendCompletedTimeBitByte] & SendCompletedTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[SendCompletedTimeBitByte] |= SendCompletedTimeBitMask;
                else
                    SerializeMask[SendCompletedTimeBitByte] &= (byte)~SendCompletedTimeBitMask;
            }
        }

        public DateTime SendCompletedTimeWithMask
        {
            get
            {
                return SendCompletedTime;
        	}
            set
            {
                SendCompletedTime = value;
                SerializeMask[SendCompletedTimeBitByte] |= SendCompletedTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 4 of byte 2.
        /// </summary>
        public bool KillTimeMask
        {
            get { return (SerializeMask[KillTimeBitByte] & KillTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[KillTimeBitByte] |= KillTimeBitMask;
                else
                    SerializeMask[KillTimeBitByte] &= (byte)~KillTimeBitMask;
            }
        }

        public DateTime KillTimeWithMask
        {
            get
            {
                return KillTime;
        	}
            set
            {
                KillTime = value;
                SerializeMask[KillTimeBitByte] |= KillTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 8 of byte 2.
        /// </summary>
        public bool TerminatedTimeMask
        {
            get { return (SerializeMask[TerminatedTimeBitByte] & TerminatedTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[TerminatedTimeBitByte] |= TerminatedTimeBitMask;
                else
                    SerializeMask[TerminatedTimeBitByte] &= (byte)~TerminatedTimeBitMask;
            }
        }

        public DateTime TerminatedTimeWithMask
        {
            get
            {
                return TerminatedTime;
        	}
            set
            {
                TerminatedTime = value;
                SerializeMask[TerminatedTimeBitByte] |= TerminatedTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 16 of byte 2.
        /// </summary>
        public bool ExchangeTimeMask
        {
            get { return (SerializeMask[ExchangeTimeBitByte] & ExchangeTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ExchangeTimeBitByte] |= ExchangeTimeBitMask;
                else
                    SerializeMask[ExchangeTimeBitByte] &= (byte)~ExchangeTimeBitMask;
            }
        }

        public DateTime ExchangeTimeWithMask
        {
            get
            {
                return ExchangeTime;
        	}
            set
            {
                ExchangeTime = value;
                SerializeMask[ExchangeTimeBitByte] |= ExchangeTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 32 of byte 2.
        /// </summary>
        public bool ExchangeTerminatedTimeMask
        {
            get { return (SerializeMask[ExchangeTerminatedTimeBitByte] & ExchangeTerminatedTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ExchangeTerminatedTimeBitByte] |= ExchangeTerminatedTimeBitMask;
                else
                    SerializeMask[ExchangeTerminatedTimeBitByte] &= (byte)~ExchangeTerminatedTimeBitMask;
            }
        }

        public DateTime ExchangeTerminatedTimeWithMask
        {
            get
            {
                return ExchangeTerminatedTime;
        	}
            set
            {
                ExchangeTerminatedTime = value;
                SerializeMask[ExchangeTerminatedTimeBitByte] |= ExchangeTerminatedTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 64 of byte 2. RepoDate is a long, not a DateTime.
        /// </summary>
        public bool RepoDateMask
        {
            get { return (SerializeMask[RepoDateBitByte] & RepoDateBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[RepoDateBitByte] |= RepoDateBitMask;
                else
                    SerializeMask[RepoDateBitByte] &= (byte)~RepoDateBitMask;
            }
        }

        public long RepoDateWithMask
        {
            get
            {
                return RepoDate;
        	}
            set
            {
                RepoDate = value;
                SerializeMask[RepoDateBitByte] |= RepoDateBitMask;
            }
        }

        /// <summary>
        /// Bit value 128 of byte 2.
        /// </summary>
        public bool ClientNumStrategyMask
        {
            get { return (SerializeMask[ClientNumStrategyBitByte] & ClientNumStrategyBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ClientNumStrategyBitByte] |= ClientNumStrategyBitMask;
                else
                    SerializeMask[ClientNumStrategyBitByte] &= (byte)~ClientNumStrategyBitMask;
            }
        }

        public int ClientNumStrategyWithMask
        {
            get
            {
                return ClientNumStrategy;
        	}
            set
            {
                ClientNumStrategy = value;
                SerializeMask[ClientNumStrategyBitByte] |= ClientNumStrategyBitMask;
            }
        }

        /// <summary>
        /// The order type bit also decides whether an order counts as a partial update. See
        /// IsUpdateWithoutInit.
        /// </summary>
        public bool IdOrderTypeMask
        {
            get { return (SerializeMask[IdOrderTypeBitByte] & IdOrderTypeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdOrderTypeBitByte] |= IdOrderTypeBitMask;
                else
                    SerializeMask[IdOrderTypeBitByte] &= (byte)~IdOrderTypeBitMask;
            }
        }

        /// <summary>
        /// A type other than None set here makes IsUpdateWithoutInit false, because this setter
        /// also sets the bit.
        /// </summary>
        public OrderType IdOrderTypeWithMask
        {
            get
            {
                return IdOrderType;
        	}
            set
            {
                IdOrderType = value;
                SerializeMask[IdOrderTypeBitByte] |= IdOrderTypeBitMask;
            }
        }

        /// <summary>
        /// Bit value 2 of byte 3.
        /// </summary>
        public bool IdQuantityTypeMask
        {
            get { return (SerializeMask[IdQuantityTypeBitByte] & IdQuantityTypeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdQuantityTypeBitByte] |= IdQuantityTypeBitMask;
                else
                    SerializeMask[IdQuantityTypeBitByte] &= (byte)~IdQuantityTypeBitMask;
            }
        }

        public QuantityType IdQuantityTypeWithMask
        {
            get
            {
                return IdQuantityType;
        	}
            set
            {
                IdQuantityType = value;
                SerializeMask[IdQuantityTypeBitByte] |= IdQuantityTypeBitMask;
            }
        }

        /// <summary>
        /// Bit value 4 of byte 3.
        /// </summary>
        public bool IdPriceTypeMask
        {
            get { return (SerializeMask[IdPriceTypeBitByte] & IdPriceTypeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdPriceTypeBitByte] |= IdPriceTypeBitMask;
                else
                    SerializeMask[IdPriceTypeBitByte] &= (byte)~IdPriceTypeBitMask;
            }
        }

        public PriceType IdPriceTypeWithMask
        {
            get
            {
                return IdPriceType;
        	}
            set
            {
                IdPriceType = value;
                SerializeMask[IdPriceTypeBitByte] |= IdPriceTypeBitMask;
            }
        }

        /// <summary>
        /// Bit value 8 of byte 3.
        /// </summary>
        public bool IdLifeTimeMask
        {
            get { return (SerializeMask[IdLifeTimeBitByte] & IdLifeTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdLifeTimeBitByte] |= IdLifeTimeBitMask;
                else
                    SerializeMask[IdLifeTimeBitByte] &= (byte)~IdLifeTimeBitMask;
            }
        }

        public LifeTime IdLifeTimeWithMask
        {
            get
            {
                return IdLifeTime;
        	}
            set
            {
                IdLifeTime = value;
                SerializeMask[IdLifeTimeBitByte] |= IdLifeTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 16 of byte 3.
        /// </summary>
        public bool IdExecutionTypeMask
        {
            get { return (SerializeMask[IdExecutionTypeBitByte] & IdExecutionTypeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdExecutionTypeBitByte] |= IdExecutionTypeBitMask;
                else
                    SerializeMask[IdExecutionTypeBitByte] &= (byte)~IdExecutionTypeBitMask;
            }
        }

        public ExecutionType IdExecutionTypeWithMask
        {
            get
            {
                return IdExecutionType;
        	}
            set
            {
                IdExecutionType = value;
                SerializeMask[IdExecutionTypeBitByte] |= IdExecutionTypeBitMask;
            }
        }

        /// <summary>
        /// Bit value 32 of byte 3.
        /// </summary>
        public bool IdPriceControlTypeMask
        {
            get { return (SerializeMask[IdPriceControlTypeBitByte] & IdPriceControlTypeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdPriceControlTypeBitByte] |= IdPriceControlTypeBitMask;
                else
                    SerializeMask[IdPriceControlTypeBitByte] &= (byte)~IdPriceControlTypeBitMask;
            }
        }

        public PriceControlType IdPriceControlTypeWithMask
        {
            get
            {
                return IdPriceControlType;
        	}
            set
            {
                IdPriceControlType = value;
                SerializeMask[IdPriceControlTypeBitByte] |= IdPriceControlTypeBitMask;
            }
        }

        /// <summary>
        /// Bit value 64 of byte 3.
        /// </summary>
        public bool IdSettleCodeMask
        {
            get { return (SerializeMask[IdSettleCodeBitByte] & IdSettleCodeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdSettleCodeBitByte] |= IdSettleCodeBitMask;
                else
                    SerializeMask[IdSettleCodeBitByte] &= (byte)~IdSettleCodeBitMask;
            }
        }

        public int IdSettleCodeWithMask
        {
            get
            {
                return IdSettleCode;
        	}
            set
            {
                IdSettleCode = value;
                SerializeMask[IdSettleCodeBitByte] |= IdSettleCodeBitMask;
            }
        }

        /// <summary>
        /// Bit value 128 of byte 3.
        /// </summary>
        public bool IdObjectMask
        {
            get { return (SerializeMask[IdObjectBitByte] & IdObjectBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdObjectBitByte] |= IdObjectBitMask;
                else
                    SerializeMask[IdObjectBitByte] &= (byte)~IdObjectBitMask;
            }
        }

        public int IdObjectWithMask
        {
            get
            {
                return IdObject;
        	}
            set
            {
                IdObject = value;
                SerializeMask[IdObjectBitByte] |= IdObjectBitMask;
            }
        }

        /// <summary>
        /// Byte 4 begins here, and IdMarketBoard takes value 1.
        /// </summary>
        public bool IdMarketBoardMask
        {
            get { return (SerializeMask[IdMarketBoardBitByte] & IdMarketBoardBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdMarketBoardBitByte] |= IdMarketBoardBitMask;
                else
                    SerializeMask[IdMarketBoardBitByte] &= (byte)~IdMarketBoardBitMask;
            }
        }

        public MarketBoardType IdMarketBoardWithMask
        {
            get
            {
                return IdMarketBoard;
        	}
            set
            {
                IdMarketBoard = value;
                SerializeMask[IdMarketBoardBitByte] |= IdMarketBoardBitMask;
            }
        }

        /// <summary>
        /// ExceptStatus clears and restores this bit around a copy. Code that reads the bit during
        /// that copy sees it as cleared.
        /// </summary>
        public bool IdOrderStatusMask
        {
            get { return (SerializeMask[IdOrderStatusBitByte] & IdOrderStatusBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdOrderStatusBitByte] |= IdOrderStatusBitMask;
                else
                    SerializeMask[IdOrderStatusBitByte] &= (byte)~IdOrderStatusBitMask;
            }
        }

        /// <summary>
        /// This goes through the IdOrderStatus setter, so the debug hook fires on every write, and
        /// the bit is set even when the status does not change.
        /// </summary>
        public OrderStatus IdOrderStatusWithMask
        {
            get
            {
                return IdOrderStatus;
        	}
            set
            {
                IdOrderStatus = value;
                SerializeMask[IdOrderStatusBitByte] |= IdOrderStatusBitMask;
            }
        }

        /// <summary>
        /// Bit value 4 of byte 4.
        /// </summary>
        public bool IdRazdelMask
        {
            get { return (SerializeMask[IdRazdelBitByte] & IdRazdelBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdRazdelBitByte] |= IdRazdelBitMask;
                else
                    SerializeMask[IdRazdelBitByte] &= (byte)~IdRazdelBitMask;
            }
        }

        public int IdRazdelWithMask
        {
            get
            {
                return IdRazdel;
        	}
            set
            {
                IdRazdel = value;
                SerializeMask[IdRazdelBitByte] |= IdRazdelBitMask;
            }
        }

        /// <summary>
        /// Bit value 8 of byte 4. The constructor copies LimitPrice into Price for every type
        /// except STP.
        /// </summary>
        public bool LimitPriceMask
        {
            get { return (SerializeMask[LimitPriceBitByte] & LimitPriceBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[LimitPriceBitByte] |= LimitPriceBitMask;
                else
                    SerializeMask[LimitPriceBitByte] &= (byte)~LimitPriceBitMask;
            }
        }

        public double LimitPriceWithMask
        {
            get
            {
                return LimitPrice;
        	}
            set
            {
                LimitPrice = value;
                SerializeMask[LimitPriceBitByte] |= LimitPriceBitMask;
            }
        }

        /// <summary>
        /// Bit value 16 of byte 4. The constructor uses StopPrice for Price only when the type is
        /// STP.
        /// </summary>
        public bool StopPriceMask
        {
            get { return (SerializeMask[StopPriceBitByte] & StopPriceBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[StopPriceBitByte] |= StopPriceBitMask;
                else
                    SerializeMask[StopPriceBitByte] &= (byte)~StopPriceBitMask;
            }
        }

        public double StopPriceWithMask
        {
            get
            {
                return StopPrice;
        	}
            set
            {
                StopPrice = value;
                SerializeMask[StopPriceBitByte] |= StopPriceBitMask;
            }
        }

        /// <summary>
        /// Bit value 32 of byte 4.
        /// </summary>
        public bool LimitLevelAlternativeMask
        {
            get { return (SerializeMask[LimitLevelAlternativeBitByte] & LimitLevelAlternativeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[LimitLevelAlternativeBitByte] |= LimitLevelAlternativeBitMask;
                else
                    SerializeMask[LimitLevelAlternativeBitByte] &= (byte)~LimitLevelAlternativeBitMask;
            }
        }

        public double LimitLevelAlternativeWithMask
        {
            get
            {
                return LimitLevelAlternative;
        	}
            set
            {
                LimitLevelAlternative = value;
                SerializeMask[LimitLevelAlternativeBitByte] |= LimitLevelAlternativeBitMask;
            }
        }

        /// <summary>
        /// Bit value 64 of byte 4.
        /// </summary>
        public bool SignTimeMask
        {
            get { return (SerializeMask[SignTimeBitByte] & SignTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[SignTimeBitByte] |= SignTimeBitMask;
                else
                    SerializeMask[SignTimeBitByte] &= (byte)~SignTimeBitMask;
            }
        }

        public DateTime SignTimeWithMask
        {
            get
            {
                return SignTime;
        	}
            set
            {
                SignTime = value;
                SerializeMask[SignTimeBitByte] |= SignTimeBitMask;
            }
        }

        /// <summary>
        /// BuySell fills byte 4 with bit value 128.
        /// </summary>
        public bool BuySellMask
        {
            get { return (SerializeMask[BuySellBitByte] & BuySellBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[BuySellBitByte] |= BuySellBitMask;
                else
                    SerializeMask[BuySellBitByte] &= (byte)~BuySellBitMask;
            }
        }

        public OrderDirection BuySellWithMask
        {
            get
            {
                return BuySell;
        	}
            set
            {
                BuySell = value;
                SerializeMask[BuySellBitByte] |= BuySellBitMask;
            }
        }

        /// <summary>
        /// Byte 5 begins here, and Contragent takes value 1.
        /// </summary>
        public bool ContragentMask
        {
            get { return (SerializeMask[ContragentBitByte] & ContragentBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ContragentBitByte] |= ContragentBitMask;
                else
                    SerializeMask[ContragentBitByte] &= (byte)~ContragentBitMask;
            }
        }

        public string ContragentWithMask
        {
            get
            {
                return Contragent;
        	}
            set
            {
                Contragent = value;
                SerializeMask[ContragentBitByte] |= ContragentBitMask;
            }
        }

        /// <summary>
        /// Bit value 2 of byte 5.
        /// </summary>
        public bool ContragentRefMask
        {
            get { return (SerializeMask[ContragentRefBitByte] & ContragentRefBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ContragentRefBitByte] |= ContragentRefBitMask;
                else
                    SerializeMask[ContragentRefBitByte] &= (byte)~ContragentRefBitMask;
            }
        }

        public string ContragentRefWithMask
        {
            get
            {
                return ContragentRef;
        	}
            set
            {
                ContragentRef = value;
                SerializeMask[ContragentRefBitByte] |= ContragentRefBitMask;
            }
        }

        /// <summary>
        /// Bit value 4 of byte 5. Quantity feeds Filled, ConfirmedRest and the lot checks.
        /// </summary>
        public bool QuantityMask
        {
            get { return (SerializeMask[QuantityBitByte] & QuantityBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[QuantityBitByte] |= QuantityBitMask;
                else
                    SerializeMask[QuantityBitByte] &= (byte)~QuantityBitMask;
            }
        }

        public int QuantityWithMask
        {
            get
            {
                return Quantity;
        	}
            set
            {
                Quantity = value;
                SerializeMask[QuantityBitByte] |= QuantityBitMask;
            }
        }

        /// <summary>
        /// Bit value 8 of byte 5. OpenQuantity bounds EntryRest from above.
        /// </summary>
        public bool OpenQuantityMask
        {
            get { return (SerializeMask[OpenQuantityBitByte] & OpenQuantityBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[OpenQuantityBitByte] |= OpenQuantityBitMask;
                else
                    SerializeMask[OpenQuantityBitByte] &= (byte)~OpenQuantityBitMask;
            }
        }

        public int OpenQuantityWithMask
        {
            get
            {
                return OpenQuantity;
        	}
            set
            {
                OpenQuantity = value;
                SerializeMask[OpenQuantityBitByte] |= OpenQuantityBitMask;
            }
        }

        /// <summary>
        /// Bit value 16 of byte 5.
        /// </summary>
        public bool RefundRateMask
        {
            get { return (SerializeMask[RefundRateBitByte] & RefundRateBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[RefundRateBitByte] |= RefundRateBitMask;
                else
                    SerializeMask[RefundRateBitByte] &= (byte)~RefundRateBitMask;
            }
        }

        public double RefundRateWithMask
        {
            get
            {
                return RefundRate;
        	}
            set
            {
                RefundRate = value;
                SerializeMask[RefundRateBitByte] |= RefundRateBitMask;
            }
        }

        /// <summary>
        /// Bit value 32 of byte 5.
        /// </summary>
        public bool SDiscountMask
        {
            get { return (SerializeMask[SDiscountBitByte] & SDiscountBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[SDiscountBitByte] |= SDiscountBitMask;
                else
                    SerializeMask[SDiscountBitByte] &= (byte)~SDiscountBitMask;
            }
        }

        public double SDiscountWithMask
        {
            get
            {
                return SDiscount;
        	}
            set
            {
                SDiscount = value;
                SerializeMask[SDiscountBitByte] |= SDiscountBitMask;
            }
        }

        /// <summary>
        /// Bit value 64 of byte 5.
        /// </summary>
        public bool LowerDiscountMask
        {
            get { return (SerializeMask[LowerDiscountBitByte] & LowerDiscountBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[LowerDiscountBitByte] |= LowerDiscountBitMask;
                else
                    SerializeMask[LowerDiscountBitByte] &= (byte)~LowerDiscountBitMask;
            }
        }

        public double LowerDiscountWithMask
        {
            get
            {
                return LowerDiscount;
        	}
            set
            {
                LowerDiscount = value;
                SerializeMask[LowerDiscountBitByte] |= LowerDiscountBitMask;
            }
        }

        /// <summary>
        /// Bit value 128 of byte 5.
        /// </summary>
        public bool UpperDiscountMask
        {
            get { return (SerializeMask[UpperDiscountBitByte] & UpperDiscountBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[UpperDiscountBitByte] |= UpperDiscountBitMask;
                else
                    SerializeMask[UpperDiscountBitByte] &= (byte)~UpperDiscountBitMask;
            }
        }

        public double UpperDiscountWithMask
        {
            get
            {
                return UpperDiscount;
        	}
            set
            {
                UpperDiscount = value;
                SerializeMask[UpperDiscountBitByte] |= UpperDiscountBitMask;
            }
        }

        /// <summary>
        /// Byte 6 begins here, and ActivationTime takes value 1.
        /// </summary>
        public bool ActivationTimeMask
        {
            get { return (SerializeMask[ActivationTimeBitByte] & ActivationTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ActivationTimeBitByte] |= ActivationTimeBitMask;
                else
                    SerializeMask[ActivationTimeBitByte] &= (byte)~ActivationTimeBitMask;
            }
        }

        public DateTime ActivationTimeWithMask
        {
            get
            {
                return ActivationTime;
        	}
            set
            {
                ActivationTime = value;
                SerializeMask[ActivationTimeBitByte] |= ActivationTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 2 of byte 6. OCOGroup is a long.
        /// </summary>
        public bool OCOGroupMask
        {
            get { return (SerializeMask[OCOGroupBitByte] & OCOGroupBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[OCOGroupBitByte] |= OCOGroupBitMask;
                else
                    SerializeMask[OCOGroupBitByte] &= (byte)~OCOGroupBitMask;
            }
        }

        public long OCOGroupWithMask
        {
            get
            {
                return OCOGroup;
        	}
            set
            {
                OCOGroup = value;
                SerializeMask[OCOGroupBitByte] |= OCOGroupBitMask;
            }
        }

        /// <summary>
        /// Bit value 4 of byte 6.
        /// </summary>
        public bool WithDrawTimeMask
        {
            get { return (SerializeMask[WithDrawTimeBitByte] & WithDrawTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[WithDrawTimeBitByte] |= WithDrawTimeBitMask;
                else
                    SerializeMask[WithDrawTimeBitByte] &= (byte)~WithDrawTimeBitMask;
            }
        }

        public DateTime WithDrawTimeWithMask
        {
            get
            {
                return WithDrawTime;
        	}
            set
            {
                WithDrawTime = value;
                SerializeMask[WithDrawTimeBitByte] |= WithDrawTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 8 of byte 6.
        /// </summary>
        public bool IdFiActivateMask
        {
            get { return (SerializeMask[IdFiActivateBitByte] & IdFiActivateBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdFiActivateBitByte] |= IdFiActivateBitMask;
                else
                    SerializeMask[IdFiActivateBitByte] &= (byte)~IdFiActivateBitMask;
            }
        }

        public int IdFiActivateWithMask
        {
            get
            {
                return IdFiActivate;
        	}
            set
            {
                IdFiActivate = value;
                SerializeMask[IdFiActivateBitByte] |= IdFiActivateBitMask;
            }
        }

        /// <summary>
        /// Bit value 16 of byte 6.
        /// </summary>
        public bool ActivationPriceDirectionMask
        {
            get { return (SerializeMask[ActivationPriceDirectionBitByte] & ActivationPriceDirectionBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ActivationPriceDirectionBitByte] |= ActivationPriceDirectionBitMask;
                else
                    SerializeMask[ActivationPriceDirectionBitByte] &= (byte)~ActivationPriceDirectionBitMask;
            }
        }

        public OrderStopPriceDirection ActivationPriceDirectionWithMask
        {
            get
            {
                return ActivationPriceDirection;
        	}
            set
            {
                ActivationPriceDirection = value;
                SerializeMask[ActivationPriceDirectionBitByte] |= ActivationPriceDirectionBitMask;
            }
        }

        /// <summary>
        /// Bit value 32 of byte 6.
        /// </summary>
        public bool ValueMask
        {
            get { return (SerializeMask[ValueBitByte] & ValueBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ValueBitByte] |= ValueBitMask;
                else
                    SerializeMask[ValueBitByte] &= (byte)~ValueBitMask;
            }
        }

        public double ValueWithMask
        {
            get
            {
                return Value;
        	}
            set
            {
                Value = value;
                SerializeMask[ValueBitByte] |= ValueBitMask;
            }
        }

        /// <summary>
        /// Bit value 64 of byte 6.
        /// </summary>
        public bool BicMask
        {
            get { return (SerializeMask[BicBitByte] & BicBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[BicBitByte] |= BicBitMask;
                else
                    SerializeMask[BicBitByte] &= (byte)~BicBitMask;
            }
        }

        public string BicWithMask
        {
            get
            {
                return Bic;
        	}
            set
            {
                Bic = value;
                SerializeMask[BicBitByte] |= BicBitMask;
            }
        }

        /// <summary>
        /// Bit value 128 of byte 6.
        /// </summary>
        public bool CommentMask
        {
            get { return (SerializeMask[CommentBitByte] & CommentBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[CommentBitByte] |= CommentBitMask;
                else
                    SerializeMask[CommentBitByte] &= (byte)~CommentBitMask;
            }
        }

        public string CommentWithMask
        {
            get
            {
                return Comment;
        	}
            set
            {
                Comment = value;
                SerializeMask[CommentBitByte] |= CommentBitMask;
            }
        }

        /// <summary>
        /// Byte 7 begins here, and AccountContragent takes value 1.
        /// </summary>
        public bool AccountContragentMask
        {
            get { return (SerializeMask[AccountContragentBitByte] & AccountContragentBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[AccountContragentBitByte] |= AccountContragentBitMask;
                else
                    SerializeMask[AccountContragentBitByte] &= (byte)~AccountContragentBitMask;
            }
        }

        public string AccountContragentWithMask
        {
            get
            {
                return AccountContragent;
        	}
            set
            {
                AccountContragent = value;
                SerializeMask[AccountContragentBitByte] |= AccountContragentBitMask;
            }
        }

        /// <summary>
        /// Bit value 2 of byte 7.
        /// </summary>
        public bool IdAccountTypeContragentMask
        {
            get { return (SerializeMask[IdAccountTypeContragentBitByte] & IdAccountTypeContragentBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdAccountTypeContragentBitByte] |= IdAccountTypeContragentBitMask;
                else
                    SerializeMask[IdAccountTypeContragentBitByte] &= (byte)~IdAccountTypeContragentBitMask;
            }
        }

        public int IdAccountTypeContragentWithMask
        {
            get
            {
                return IdAccountTypeContragent;
        	}
            set
            {
                IdAccountTypeContragent = value;
                SerializeMask[IdAccountTypeContragentBitByte] |= IdAccountTypeContragentBitMask;
            }
        }

        /// <summary>
        /// Bit value 4 of byte 7.
        /// </summary>
        public bool TradeNoMask
        {
            get { return (SerializeMask[TradeNoBitByte] & TradeNoBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[TradeNoBitByte] |= TradeNoBitMask;
                else
                    SerializeMask[TradeNoBitByte] &= (byte)~TradeNoBitMask;
            }
        }

        public long TradeNoWithMask
        {
            get
            {
                return TradeNo;
        	}
            set
            {
                TradeNo = value;
                SerializeMask[TradeNoBitByte] |= TradeNoBitMask;
            }
        }

        /// <summary>
        /// Bit value 8 of byte 7.
        /// </summary>
        public bool ReasonMask
        {
            get { return (SerializeMask[ReasonBitByte] & ReasonBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ReasonBitByte] |= ReasonBitMask;
                else
                    SerializeMask[ReasonBitByte] &= (byte)~ReasonBitMask;
            }
        }

        public string ReasonWithMask
        {
            get
            {
                return Reason;
        	}
            set
            {
                Reason = value;
                SerializeMask[ReasonBitByte] |= ReasonBitMask;
            }
        }

        /// <summary>
        /// Bit value 16 of byte 7.
        /// </summary>
        public bool IdCommandTypeMask
        {
            get { return (SerializeMask[IdCommandTypeBitByte] & IdCommandTypeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdCommandTypeBitByte] |= IdCommandTypeBitMask;
                else
                    SerializeMask[IdCommandTypeBitByte] &= (byte)~IdCommandTypeBitMask;
            }
        }

        public CommandType IdCommandTypeWithMask
        {
            get
            {
                return IdCommandType;
        	}
            set
            {
                IdCommandType = value;
                SerializeMask[IdCommandTypeBitByte] |= IdCommandTypeBitMask;
            }
        }

        /// <summary>
        /// Bit value 32 of byte 7.
        /// </summary>
        public bool IdDocumentTypeMask
        {
            get { return (SerializeMask[IdDocumentTypeBitByte] & IdDocumentTypeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[IdDocumentTypeBitByte] |= IdDocumentTypeBitMask;
                else
                    SerializeMask[IdDocumentTypeBitByte] &= (byte)~IdDocumentTypeBitMask;
            }
        }

        public DocumentType IdDocumentTypeWithMask
        {
            get
            {
                return IdDocumentType;
        	}
            set
            {
                IdDocumentType = value;
                SerializeMask[IdDocumentTypeBitByte] |= IdDocumentTypeBitMask;
            }
        }

        /// <summary>
        /// Bit value 64 of byte 7.
        /// </summary>
        public bool LoginMask
        {
            get { return (SerializeMask[LoginBitByte] & LoginBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[LoginBitByte] |= LoginBitMask;
                else
                    SerializeMask[LoginBitByte] &= (byte)~LoginBitMask;
            }
        }

        public string LoginWithMask
        {
            get
            {
                return Login;
        	}
            set
            {
                Login = value;
                SerializeMask[LoginBitByte] |= LoginBitMask;
            }
        }

        /// <summary>
        /// Bit value 128 of byte 7.
        /// </summary>
        public bool ClientOrderNumMask
        {
            get { return (SerializeMask[ClientOrderNumBitByte] & ClientOrderNumBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ClientOrderNumBitByte] |= ClientOrderNumBitMask;
                else
                    SerializeMask[ClientOrderNumBitByte] &= (byte)~ClientOrderNumBitMask;
            }
        }

        /// <summary>
        /// ClientOrderNum is unsigned. The constructor builds ClientNumEDocument from the request's
        /// ClientOrderNum.
        /// </summary>
        public uint ClientOrderNumWithMask
        {
            get
            {
                return ClientOrderNum;
        	}
            set
            {
                ClientOrderNum = value;
                SerializeMask[ClientOrderNumBitByte] |= ClientOrderNumBitMask;
            }
        }

        /// <summary>
        /// Byte 8, the last element of the mask array, begins here, and ClientNumEDocument takes
        /// value 1.
        /// </summary>
        public bool ClientNumEDocumentMask
        {
            get { return (SerializeMask[ClientNumEDocumentBitByte] & ClientNumEDocumentBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[ClientNumEDocumentBitByte] |= ClientNumEDocumentBitMask;
                else
                    SerializeMask[ClientNumEDocumentBitByte] &= (byte)~ClientNumEDocumentBitMask;
            }
        }

        public string ClientNumEDocumentWithMask
        {
            get
            {
                return ClientNumEDocument;
        	}
            set
            {
                ClientNumEDocument = value;
                SerializeMask[ClientNumEDocumentBitByte] |= ClientNumEDocumentBitMask;
            }
        }

        /// <summary>
        /// Required by IsUpdateOk. This is bit value 2 of byte 8.
        /// </summary>
        public bool NumEDocumentMask
        {
            get { return (SerializeMask[NumEDocumentBitByte] & NumEDocumentBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[NumEDocumentBitByte] |= NumEDocumentBitMask;
                else
                    SerializeMask[NumEDocumentBitByte] &= (byte)~NumEDocumentBitMask;
            }
        }

        /// <summary>
        /// ToMergeString prints this number after the # sign.
        /// </summary>
        public long NumEDocumentWithMask
        {
            get
            {
                return NumEDocument;
        	}
            set
            {
                NumEDocument = value;
                SerializeMask[NumEDocumentBitByte] |= NumEDocumentBitMask;
            }
        }

        /// <summary>
        /// Bit value 4 of byte 8.
        /// </summary>
        public bool AcceptTimeMask
        {
            get { return (SerializeMask[AcceptTimeBitByte] & AcceptTimeBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[AcceptTimeBitByte] |= AcceptTimeBitMask;
                else
                    SerializeMask[AcceptTimeBitByte] &= (byte)~AcceptTimeBitMask;
            }
        }

        public DateTime AcceptTimeWithMask
        {
            get
            {
                return AcceptTime;
        	}
            set
            {
                AcceptTime = value;
                SerializeMask[AcceptTimeBitByte] |= AcceptTimeBitMask;
            }
        }

        /// <summary>
        /// Bit value 8 of byte 8.
        /// </summary>
        public bool NumEDocumentBaseMask
        {
            get { return (SerializeMask[NumEDocumentBaseBitByte] & NumEDocumentBaseBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[NumEDocumentBaseBitByte] |= NumEDocumentBaseBitMask;
                else
                    SerializeMask[NumEDocumentBaseBitByte] &= (byte)~NumEDocumentBaseBitMask;
            }
        }

        public long NumEDocumentBaseWithMask
        {
            get
            {
                return NumEDocumentBase;
        	}
            set
            {
                NumEDocumentBase = value;
                SerializeMask[NumEDocumentBaseBitByte] |= NumEDocumentBaseBitMask;
            }
        }

        /// <summary>
        /// Bit value 16 of byte 8, the highest bit in use.
        /// </summary>
        public bool OperationMask
        {
            get { return (SerializeMask[OperationBitByte] & OperationBitMask) > 0; }
            set
            {
                if (value)
                    SerializeMask[OperationBitByte] |= OperationBitMask;
                else
                    SerializeMask[OperationBitByte] &= (byte)~OperationBitMask;
            }
        }

        /// <summary>
        /// This hides the base member. Access through the base type bypasses the mask bit.
        /// </summary>
        new public Operation OperationWithMask
        {
            // Reads and writes go to base.Operation directly. Only the setter touches the mask.
            get
            {
                return base.Operation;
            }
            set
            {
                base.Operation = value;
                SerializeMask[OperationBitByte] |= OperationBitMask;
            }
        }
        #endregion

		#region Mask Statics
		/// <summary>
		/// The layout must match between sender and receiver. Moving a field to another byte or bit
		/// changes which fields each peer treats as present.
		/// </summary>
		private static readonly byte IdAccountBitByte = 0;
		/// <summary>
		/// Within each byte the values run 1, 2, 4 and so on up to 128, one field per bit. The next
		/// field then starts over at 1 in the next byte.
		/// </summary>
		private static readonly byte IdAccountBitMask = 1;
		private static readonly byte IdSubAccountBitByte = 0;
		private static readonly byte IdSubAccountBitMask = 2;
		private static readonly byte OrderStatusRevisionBitByte = 0;
		private static readonly byte OrderStatusRevisionBitMask = 4;
		private static readonly byte RestBitByte = 0;
		private static readonly byte RestBitMask = 8;
		private static readonly byte EntryRestBitByte = 0;
		private static readonly byte EntryRestBitMask = 16;
		private static readonly byte PriceBitByte = 0;
		private static readonly byte PriceBitMask = 32;
		private static readonly byte ExtSessIdBitByte = 0;
		private static readonly byte ExtSessIdBitMask = 64;
		private static readonly byte ExtOrderNumBitByte = 0;
		/// <summary>
		/// Value 128 fills byte 0. Every field from here on sits in a later byte.
		/// </summary>
		private static readonly byte ExtOrderNumBitMask = 128;
		private static readonly byte SessionFilledBitByte = 1;
		private static readonly byte SessionFilledBitMask = 1;
		private static readonly byte OrderUpdateTimeBitByte = 1;
		private static readonly byte OrderUpdateTimeBitMask = 2;
		private static readonly byte FilledPriceBitByte = 1;
		private static readonly byte FilledPriceBitMask = 4;
		private static readonly byte BrokerCommentBitByte = 1;
		private static readonly byte BrokerCommentBitMask = 8;
		private static readonly byte BrokerErrorCodeBitByte = 1;
		private static readonly byte BrokerErrorCodeBitMask = 16;
		private static readonly byte BaTimeBitByte = 1;
		private static readonly byte BaTimeBitMask = 32;
		private static readonly byte ConfirmedQuantityBitByte = 1;
		private static readonly byte ConfirmedQuantityBitMask = 64;
		private static readonly byte KillNumEDocumentBitByte = 1;
		private static readonly byte KillNumEDocumentBitMask = 128;
		private static readonly byte SentTimeBitByte = 2;
		private static readonly byte SentTimeBitMask = 1;
		private static readonly byte SendCompletedTimeBitByte = 2;
		private static readonly byte SendCompletedTimeBitMask = 2;
		private static readonly byte KillTimeBitByte = 2;
		private static readonly byte KillTimeBitMask = 4;
		private static readonly byte TerminatedTimeBitByte = 2;
		private static readonly byte TerminatedTimeBitMask = 8;
		private static readonly byte ExchangeTimeBitByte = 2;
		private static readonly byte ExchangeTimeBitMask = 16;
		private static readonly byte ExchangeTerminatedTimeBitByte = 2;
		private static readonly byte ExchangeTerminatedTimeBitMask = 32;
		private static readonly byte RepoDateBitByte = 2;
		private static readonly byte RepoDateBitMask = 64;
		private static readonly byte ClientNumStrategyBitByte = 2;
		private static readonly byte ClientNumStrategyBitMask = 128;
		private static readonly byte IdOrderTypeBitByte = 3;
		/// <summary>
		/// IdOrderType opens byte 3, and IsUpdateWithoutInit reads this bit.
		/// </summary>
		private static readonly byte IdOrderTypeBitMask = 1;
		private static readonly byte IdQuantityTypeBitByte = 3;
		private static readonly byte IdQuantityTypeBitMask = 2;
		private static readonly byte IdPriceTypeBitByte = 3;
		private static readonly byte IdPriceTypeBitMask = 4;
		private static readonly byte IdLifeTimeBitByte = 3;
		private static readonly byte IdLifeTimeBitMask = 8;
		private static readonly byte IdExecutionTypeBitByte = 3;
		private static readonly byte IdExecutionTypeBitMask = 16;
		private static readonly byte IdPriceControlTypeBitByte = 3;
		private static readonly byte IdPriceControlTypeBitMask = 32;
		private static readonly byte IdSettleCodeBitByte = 3;
		private static readonly byte IdSettleCodeBitMask = 64;
		private static readonly byte IdObjectBitByte = 3;
		private static readonly byte IdObjectBitMask = 128;
		private static readonly byte IdMarketBoardBitByte = 4;
		private static readonly byte IdMarketBoardBitMask = 1;
		private static readonly byte IdOrderStatusBitByte = 4;
		/// <summary>
		/// Bit value 2 of byte 4 is the status bit that ExceptStatus clears during its copy.
		/// </summary>
		private static readonly byte IdOrderStatusBitMask = 2;
		private static readonly byte IdRazdelBitByte = 4;
		private static readonly byte IdRazdelBitMask = 4;
		private static readonly byte LimitPriceBitByte = 4;
		private static readonly byte LimitPriceBitMask = 8;
		private static readonly byte StopPriceBitByte = 4;
		private static readonly byte StopPriceBitMask = 16;
		private static readonly byte LimitLevelAlternativeBitByte = 4;
		private static readonly byte LimitLevelAlternativeBitMask = 32;
		private static readonly byte SignTimeBitByte = 4;
		private static readonly byte SignTimeBitMask = 64;
		private static readonly byte BuySellBitByte = 4;
		private static readonly byte BuySellBitMask = 128;
		private static readonly byte ContragentBitByte = 5;
		private static readonly byte ContragentBitMask = 1;
		private static readonly byte ContragentRefBitByte = 5;
		private static readonly byte ContragentRefBitMask = 2;
		private static readonly byte QuantityBitByte = 5;
		private static readonly byte QuantityBitMask = 4;
		private static readonly byte OpenQuantityBitByte = 5;
		private static readonly byte OpenQuantityBitMask = 8;
		private static readonly byte RefundRateBitByte = 5;
		private static readonly byte RefundRateBitMask = 16;
		private static readonly byte SDiscountBitByte = 5;
		private static readonly byte SDiscountBitMask = 32;
		private static readonly byte LowerDiscountBitByte = 5;
		private static readonly byte LowerDiscountBitMask = 64;
		private static readonly byte UpperDiscountBitByte = 5;
		private static readonly byte UpperDiscountBitMask = 128;
		private static readonly byte ActivationTimeBitByte = 6;
		private static readonly byte ActivationTimeBitMask = 1;
		private static readonly byte OCOGroupBitByte = 6;
		private static readonly byte OCOGroupBitMask = 2;
		private static readonly byte WithDrawTimeBitByte = 6;
		private static readonly byte WithDrawTimeBitMask = 4;
		private static readonly byte IdFiActivateBitByte = 6;
		private static readonly byte IdFiActivateBitMask = 8;
		private static readonly byte ActivationPriceDirectionBitByte = 6;
		private static readonly byte ActivationPriceDirectionBitMask = 16;
		private static readonly byte ValueBitByte = 6;
		private static readonly byte ValueBitMask = 32;
		private static readonly byte BicBitByte = 6;
		private static readonly byte BicBitMask = 64;
		private static readonly byte CommentBitByte = 6;
		private static readonly byte CommentBitMask = 128;
		private static readonly byte AccountContragentBitByte = 7;
		private static readonly byte AccountContragentBitMask = 1;
		private static readonly byte IdAccountTypeContragentBitByte = 7;
		private static readonly byte IdAccountTypeContragentBitMask = 2;
		private static readonly byte TradeNoBitByte = 7;
		private static readonly byte TradeNoBitMask = 4;
		private static readonly byte ReasonBitByte = 7;
		private static readonly byte ReasonBitMask = 8;
		private static readonly byte IdCommandTypeBitByte = 7;
		private static readonly byte IdCommandTypeBitMask = 16;
		private static readonly byte IdDocumentTypeBitByte = 7;
		private static readonly byte IdDocumentTypeBitMask = 32;
		private static readonly byte LoginBitByte = 7;
		private static readonly byte LoginBitMask = 64;
		private static readonly byte ClientOrderNumBitByte = 7;
		private static readonly byte ClientOrderNumBitMask = 128;
		private static readonly byte ClientNumEDocumentBitByte = 8;
		/// <summary>
		/// Byte 8 is the ninth and last array element, and it holds the final five fields.
		/// </summary>
		private static readonly byte ClientNumEDocumentBitMask = 1;
		private static readonly byte NumEDocumentBitByte = 8;
		private static readonly byte NumEDocumentBitMask = 2;
		private static readonly byte AcceptTimeBitByte = 8;
		private static readonly byte AcceptTimeBitMask = 4;
		private static readonly byte NumEDocumentBaseBitByte = 8;
		private static readonly byte NumEDocumentBaseBitMask = 8;
		private static readonly byte OperationBitByte = 8;
		/// <summary>
		/// Values 32, 64 and 128 of byte 8 are still free. They are the positions of bits 69 to 71.
		/// </summary>
		private static readonly byte OperationBitMask = 16;
		#endregion
	}
}
