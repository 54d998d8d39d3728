/*
 * Order entry request built on the shared client order request fields. It adds the instrument,
 * prices, direction, quantities, counterparty, timing and flags of a new order, and reports its
 * entity type as ClientEnterOrderReq so it can be told apart from the cancel request.
 */
using System;
using SELRABEX.Common.Helpers;


namespace SELRABEX.Common.DataStructures
{

    public class ClientEnterOrderReq : ClientOrderReqBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientEnterOrderReq; }
        }

        public PriceControlType IdPriceControlType { get; set; }
        public int IdSettleCode { get; set; }
        public int IdObject { get; set; }
        public double LimitPrice { get; set; }
        public double StopPrice { get; set; }
        public double LimitLevelAlternative { get; set; }
        public OrderDirection BuySell { get; set; }
        public string Contragent { get; set; }
        public string ContragentRef { get; set; }
        public int Quantity { get; set; }
        public int OpenQuantity { get; set; }
        /// <summary>
        /// Left unset, ActivationTime and WithdrawTime hold default(DateTime), which is
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ActivationTime { get; set; }
        public DateTime WithdrawTime { get; set; }
        public double Value { get; set; }
        public string Comment { get; set; }
        public int IdAllowedOrderParams { get; set; }

        /// <summary>
        /// A separate flag type from ClientCancelOrderFlags, so enter and cancel options are never
        /// mixed.
        /// </summary>
        public ClientEnterOrderFlags Flags { get; set; }

        public OrderStopPriceDirection ActivationPriceDirection { get; set; }
        //BasketState - не используется
    }
}
