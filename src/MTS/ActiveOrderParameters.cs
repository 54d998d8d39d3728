/*
 * Carries the parameters of an order a robot is working on (signal, action, prices, direction and
 * size) and writes them to and reads them from a binary stream. PriceAdditional derives the
 * secondary price that an action needs from the stop price and delta. Serialize and Deserialize
 * must keep the same field order and widths, because the reader takes values by position.
 */
namespace MTS
{
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;
    using TA.Script;

    public class ActiveOrderParameters
    {
        /// <summary>
        /// Leaves every property at its default, with Action and BuySell at the zero value of their
        /// enums.
        /// </summary>
        public ActiveOrderParameters(){}

        public ActiveOrderParameters(int signalId, AvailableActions action, AvailableActions superAction, double currentFIPrice, OrderDirection buySell, int quantity)
        {
            this.SignalId = signalId;
            this.Action = action;
            this.SuperAction = superAction;
            this.CurrentFIPrice = currentFIPrice;
            this.BuySell = buySell;
            this.Quantity = quantity;
        }
        public int SignalId { get; private set; }

        public long NumEDocument { get; set; }

        public string ClientNumEDocument { get; set; }

        public AvailableActions Action { get; private set; }

        public AvailableActions SuperAction { get; private set; }

        public double CurrentFIPrice { get; private set; }

        public double CurrentStopPrice { get; set; }

        public double StopDelta { get; set; }

        public OrderDirection BuySell { get; private set; }

        public int Quantity { get; private set; }

        public double? PriceAdditional
        {
            get
            {
                if (this.Action == AvailableActions.ConvertToStop)
                {
                    // For a buy the delta is subtracted and for a sell it is added: stop 100 with
                    // delta 2 gives 98 for a buy and 102 for a sell.
                    return this.CurrentStopPrice + this.StopDelta * (this.BuySell == OrderDirection.Buy ? -1 : 1);
                }
                else if (this.Action == AvailableActions.ConvertToMarket)
                {
                    // For ConvertToMarket the delta alone is returned, not a price; any other
                    // action yields null.
                    return this.StopDelta;
                }
                
                return null;
            }
        }

        /// <summary>
        /// Writes eight values in a fixed order. ClientNumEDocument and SuperAction are not
        /// written, so they do not survive a round trip through Deserialize.
        /// </summary>
        internal void Serialize(BinaryWriterNullable writer)
        {
            writer.Write(this.SignalId);
            writer.Write(this.NumEDocument);
            // Enums are stored as numbers, Action as a 32-bit int and BuySell below as a 16-bit
            // short; Deserialize reads back the same widths.
            writer.Write((int)this.Action);
            writer.Write(this.CurrentFIPrice);
            writer.Write(this.CurrentStopPrice);
            writer.Write(this.StopDelta);
            writer.Write((short)this.BuySell);
            writer.Write(this.Quantity);
        }

        /// <summary>
        /// Reads the values in exactly the order Serialize wrote them.
        /// </summary>
        internal static ActiveOrderParameters Deserialize(BinaryReaderNullable reader)
        {
            int signalId = reader.ReadInt32();
            long numEDocument = reader.ReadInt64();
            AvailableActions action = (AvailableActions)reader.ReadInt32();
            double currentFIPrice = reader.ReadDouble();
            double currentStopPrice = reader.ReadDouble();
            double stopDelta = reader.ReadDouble();
            OrderDirection buySell = (OrderDirection)reader.ReadInt16();
            int quantity = reader.ReadInt32();

            // Action is also passed as SuperAction, since SuperAction was not stored;
            // ClientNumEDocument stays null.
            var data = new ActiveOrderParameters(signalId, action, action, currentFIPrice, buySell, quantity)
            {
                NumEDocument = numEDocument,
                CurrentStopPrice = currentStopPrice,
                StopDelta = stopDelta,
            };
            return data;
        }
    }
}
