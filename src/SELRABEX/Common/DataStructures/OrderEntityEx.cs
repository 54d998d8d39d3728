/*
 * Extends an order entity with timing fields (accepted to working, rejected, answer received,
 * change and send times), three delta values and an init flag. Each of these fields has its own
 * presence bit in the inherited Mask2 word, from 0x10000 up to 0x1000000. The ...WithMask setters
 * store a value and raise its bit, while the ...Mask properties read, raise or clear the bit
 * alone. The two MergeOrder overrides settle trade number and price between this order and an
 * incoming one, or hand off to the base merge. IsActive and FilledQuantity derive state from the
 * inherited status, quantity and rest.
 */
namespace SELRABEX.Common.DataStructures
{
    using System;
    using SELRABEX.Common.Helpers;
    using NetProtocol;

    public sealed class OrderEntityEx : OrderEntity
    {
        /// <summary>
        /// Assigning this field directly leaves its Mask2 bit 0x10000 untouched;
        /// AcceptedToWorkingWithMask sets the value and the bit together.
        /// </summary>
        public DateTime AcceptedToWorking;

        /// <summary>
        /// Its presence bit is 0x800000, which only RejectedTimeWithMask or RejectedTimeMask
        /// change.
        /// </summary>
        public DateTime RejectedTime;

        /// <summary>
        /// Its presence bit is 0x20000, which only AnswerRecievedWithMask or AnswerRecievedMask
        /// change.
        /// </summary>
        public DateTime AnswerRecieved;

        #region Constructors

        public OrderEntityEx()
            : base()
        {
        }

        public OrderEntityEx(String orderPrefix, ClientOrderEntity newClientOrderEntity)
            : base(orderPrefix, newClientOrderEntity)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Its presence bit is 0x400000, raised by IsInitWithMask and not by this plain setter.
        /// </summary>
        public bool IsInit { get; set; }

        /// <summary>
        /// Its presence bit is 0x40000, raised by ChangeTimeWithMask and not by this plain setter.
        /// </summary>
        public DateTime ChangeTime { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// True for every working or in-flight status (a filled order is done, as an exchange-filled
        /// one). Any status not listed, for example one added to the enum later, counts as inactive.
        /// </summary>
        public bool IsActive()
        {
            OrderStatus o = IdOrderStatus;
            switch (o)
            {
                case OrderStatus.New:
                case OrderStatus.UnExeced:
                case OrderStatus.PartFilled:
                case OrderStatus.Placed:
                case OrderStatus.Pending:
                case OrderStatus.Activated:
                case OrderStatus.Replacing:
                case OrderStatus.Cancelling:
                case OrderStatus.Suspended:
                case OrderStatus.Accepted:
                    return true;
            }

            return false;
        }

        public Int32 FilledQuantity
        {
            get
            {
                // Gives the traded part of the order, for example Quantity 10 with Rest 3 gives 7,
                // and Rest equal to Quantity gives 0.
                return Quantity - Rest;
            }
        }

        /// <summary>
        /// DeltaSign, DeltaClient and DeltaW use presence bits 0x100000, 0x80000 and 0x200000;
        /// their plain setters leave those bits alone.
        /// </summary>
        public Double DeltaSign { get; set; }

        public Double DeltaClient { get; set; }

        public Double DeltaW { get; set; }

        /// <summary>
        /// Its presence bit is 0x1000000, the highest of this class's flags.
        /// </summary>
        public DateTime SendTime { get; set; }

        /// <summary>
        /// Any incoming order with a nonzero TradeNo is handled here and reported as merged without
        /// reaching the base merge; only a zero TradeNo falls through to base.MergeOrder.
        /// </summary>
        public override bool MergeOrder(OrderEntity newOrder, out string mergeLogString)
        {
            {
                if (newOrder.TradeNo != 0)
                {
                    // The log text is built before the check, so it records the status and both
                    // trade numbers whether or not they are applied.
                    mergeLogString = string.Format("Merging Price: Status = {0} TradeNoPrev = {1} TradeNo = {2}", IdOrderStatus, TradeNo, newOrder.TradeNo);
                    // Only a newer trade on an order already Filled moves TradeNo and Price
                    // forward. With TradeNo 100 and an incoming 105, both values come from the
                    // incoming order. With an incoming 90, or any status but Filled, nothing
                    // changes, yet true is still returned.
                    if ((newOrder.TradeNo > TradeNo) && (IdOrderStatus == OrderStatus.Filled))
                    {
                        TradeNo = newOrder.TradeNo;
                        Price = newOrder.Price;
                    }

                    return true;
                }
                
                return base.MergeOrder(newOrder, out mergeLogString);
            }
        }

        /// <summary>
        /// Compare is handled here only when IsUpdateOk(this) fails; every other action, and
        /// Compare when IsUpdateOk passes, goes to the base merge.
        /// </summary>
        public override bool MergeOrder(OrderEntity newOrder, UpdateAction action)
        {
            {
                if (action == UpdateAction.Compare && !IsUpdateOk(this))
                {
                    // This step changes the incoming order itself. If that order is Filled but
                    // carries an older trade number, it first takes this order's TradeNo and
                    // Price, so CopyWithMask copies from the higher trade. Example: this order
                    // holds 105 and the incoming Filled order holds 100, so the incoming order
                    // becomes 105 with this price before the copy.
                    if ((newOrder.TradeNo < TradeNo) && (newOrder.IdOrderStatus == OrderStatus.Filled))
                    {
                        newOrder.TradeNo = TradeNo;
                        newOrder.Price = Price;
                    }

                    CopyWithMask(newOrder);
                    return true;
                }

                return base.MergeOrder(newOrder, action);
            }
        }

        #region Флаги

        /// <summary>
        /// Bit 0x10000 of Mask2 marks AcceptedToWorking. Setting true ORs the bit in and false
        /// clears it with the inverted mask; all other Mask2 bits keep their state.
        /// </summary>
        public bool AcceptedToWorkingMask
        {
            get
            {
                return (Mask2 & 0x10000) == 0x10000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x10000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x10000;
                }
            }
        }

        /// <summary>
        /// The setter stores the time and raises bit 0x10000 but never clears it, so even
        /// DateTime.MinValue counts as set. The getter ignores the bit.
        /// </summary>
        public DateTime AcceptedToWorkingWithMask
        {
            get
            {
                return AcceptedToWorking;
            }

            set
            {
                AcceptedToWorking = value;
                Mask2 = Mask2 | 0x10000;
            }
        }

        /// <summary>
        /// This follows the same pattern as AcceptedToWorkingMask, using bit 0x20000 for
        /// AnswerRecieved.
        /// </summary>
        public bool AnswerRecievedMask
        {
            get
            {
                return (Mask2 & 0x20000) == 0x20000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x20000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x20000;
                }
            }
        }

        /// <summary>
        /// The setter stores the value and raises bit 0x20000; only AnswerRecievedMask = false
        /// clears that bit.
        /// </summary>
        public DateTime AnswerRecievedWithMask
        {
            get
            {
                return AnswerRecieved;
            }

            set
            {
                AnswerRecieved = value;
                Mask2 = Mask2 | 0x20000;
            }
        }

        /// <summary>
        /// This follows the same pattern, using bit 0x40000 for ChangeTime.
        /// </summary>
        public bool ChangeTimeMask
        {
            get
            {
                return (Mask2 & 0x40000) == 0x40000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x40000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x40000;
                }
            }
        }

        /// <summary>
        /// The setter stores the value and raises bit 0x40000; the bit stays set until
        /// ChangeTimeMask is set to false.
        /// </summary>
        public DateTime ChangeTimeWithMask
        {
            get
            {
                return ChangeTime;
            }

            set
            {
                ChangeTime = value;
                Mask2 = Mask2 | 0x40000;
            }
        }

        /// <summary>
        /// This follows the same pattern, using bit 0x80000 for DeltaClient.
        /// </summary>
        public bool DeltaClientMask
        {
            get
            {
                return (Mask2 & 0x80000) == 0x80000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x80000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x80000;
                }
            }
        }

        /// <summary>
        /// The setter stores the value and raises bit 0x80000, so a value of 0.0 written through
        /// here still counts as present.
        /// </summary>
        public double DeltaClientWithMask
        {
            get
            {
                return DeltaClient;
            }

            set
            {
                DeltaClient = value;
                Mask2 = Mask2 | 0x80000;
            }
        }

        /// <summary>
        /// This follows the same pattern, using bit 0x100000 for DeltaSign.
        /// </summary>
        public bool DeltaSignMask
        {
            get
            {
                return (Mask2 & 0x100000) == 0x100000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x100000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x100000;
                }
            }
        }

        /// <summary>
        /// The setter stores the value and raises bit 0x100000, whatever that value is.
        /// </summary>
        public double DeltaSignWithMask
        {
            get
            {
                return DeltaSign;
            }

            set
            {
                DeltaSign = value;
                Mask2 = Mask2 | 0x100000;
            }
        }

        /// <summary>
        /// This follows the same pattern, using bit 0x200000 for DeltaW.
        /// </summary>
        public bool DeltaWMask
        {
            get
            {
                return (Mask2 & 0x200000) == 0x200000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x200000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x200000;
                }
            }
        }

        /// <summary>
        /// The setter stores the value and raises bit 0x200000, whatever that value is.
        /// </summary>
        public double DeltaWWithMask
        {
            get
            {
                return DeltaW;
            }

            set
            {
                DeltaW = value;
                Mask2 = Mask2 | 0x200000;
            }
        }

        /// <summary>
        /// This follows the same pattern, using bit 0x400000 for IsInit.
        /// </summary>
        public bool IsInitMask
        {
            get
            {
                return (Mask2 & 0x400000) == 0x400000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x400000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x400000;
                }
            }
        }

        /// <summary>
        /// The setter raises bit 0x400000 even when it assigns false, so the bit records that
        /// IsInit was assigned, not that it is true.
        /// </summary>
        public bool IsInitWithMask
        {
            get
            {
                return IsInit;
            }

            set
            {
                IsInit = value;
                Mask2 = Mask2 | 0x400000;
            }
        }

        /// <summary>
        /// This follows the same pattern, using bit 0x800000 for RejectedTime.
        /// </summary>
        public bool RejectedTimeMask
        {
            get
            {
                return (Mask2 & 0x800000) == 0x800000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x800000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x800000;
                }
            }
        }

        /// <summary>
        /// The setter stores the value and raises bit 0x800000.
        /// </summary>
        public DateTime RejectedTimeWithMask
        {
            get
            {
                return RejectedTime;
            }

            set
            {
                RejectedTime = value;
                Mask2 = Mask2 | 0x800000;
            }
        }

        /// <summary>
        /// This follows the same pattern, using bit 0x1000000 for SendTime.
        /// </summary>
        public bool SendTimeMask
        {
            get
            {
                return (Mask2 & 0x1000000) == 0x1000000;
            }

            set
            {
                if (value)
                {
                    Mask2 = Mask2 | 0x1000000;
                }
                else
                {
                    Mask2 = Mask2 & ~0x1000000;
                }
            }
        }

        /// <summary>
        /// The setter stores the value and raises bit 0x1000000.
        /// </summary>
        public DateTime SendTimeWithMask
        {
            get
            {
                return SendTime;
            }

            set
            {
                SendTime = value;
                Mask2 = Mask2 | 0x1000000;
            }
        }
        #endregion // Флаги

        #endregion Methods
    }
}
