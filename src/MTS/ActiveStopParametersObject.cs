/*
 * Holds the parameters of one stop action tied to a signal and stores them as a fixed-layout
 * binary record. The constructor fixes the signal, action, instrument price, direction and
 * quantity. NumEDocument, CurrentStopPrice and StopDelta are set afterwards. PriceAdditional
 * derives an extra price from the stop fields according to the action. Serialize and Deserialize
 * must keep the same field order and widths, or a stored record is read back misaligned.
 */
namespace MTS
{
    using System;

    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;

    using TA.Script;

    public class ActiveStopParametersObject
    {
        public ActiveStopParametersObject(
            int signalId, AvailableActions action, double currentFIPrice, OrderDirection buySell, int quantity)
        {
            this.SignalId = signalId;
            this.Action = action;
            this.CurrentFIPrice = currentFIPrice;
            this.BuySell = buySell;
            this.Quantity = quantity;
        }

        public int SignalId { get; private set; }

        public long NumEDocument { get; set; }

        public AvailableActions Action { get; private set; }

        public double CurrentFIPrice { get; private set; }

        public double CurrentStopPrice { get; set; }

        public double StopDelta { get; set; }

        public OrderDirection BuySell { get; private set; }

        public int Quantity { get; private set; }

        /// <summary>
        /// Returns a value only for the two stop-group actions, so callers must handle null for
        /// every other action.
        /// </summary>
        public double? PriceAdditional
        {
            get
            {
                if (this.Action == AvailableActions.OpenStopGroupFirst)
                {
                    // The delta is subtracted for Buy and added otherwise: with stop 100 and delta
                    // 2, Buy gives 98 and Sell gives 102.
                    return this.CurrentStopPrice + (this.StopDelta * (this.BuySell == OrderDirection.Buy ? -1 : 1));
                }

                if (this.Action == AvailableActions.ChangeStopGroupPrice)
                {
                    return this.StopDelta;
                }

                return null;
            }
        }

        /// <summary>
        /// Writes eight values in a fixed order, with Action as a 32-bit int and BuySell narrowed
        /// to a 16-bit short.
        /// </summary>
        internal void Serialize(BinaryWriterNullable writer)
        {
            writer.Write(this.SignalId);
            writer.Write(this.NumEDocument);
            writer.Write((int)this.Action);
            writer.Write(this.CurrentFIPrice);
            writer.Write(this.CurrentStopPrice);
            writer.Write(this.StopDelta);
            writer.Write((short)this.BuySell);
            writer.Write(this.Quantity);
        }

        /// <summary>
        /// Reads the values in exactly the order and widths Serialize wrote them; changing one side
        /// alone corrupts every later field.
        /// </summary>
        internal static ActiveStopParametersObject Deserialize(BinaryReaderNullable reader)
        {
            var signalId = reader.ReadInt32();
            long numEDocument = reader.ReadInt64();
            var action = (AvailableActions)reader.ReadInt32();
            var currentFIPrice = reader.ReadDouble();
            var currentStopPrice = reader.ReadDouble();
            var stopDelta = reader.ReadDouble();
            var buySell = (OrderDirection)reader.ReadInt16();
            var quantity = reader.ReadInt32();

            // The constructor takes only five values, so the three settable ones are assigned
            // through the initializer.
            var restoredOject = new ActiveStopParametersObject(signalId, action, currentFIPrice, buySell, quantity)
                                    {
                                        NumEDocument = numEDocument,
                                        CurrentStopPrice = currentStopPrice,
                                        StopDelta = stopDelta
                                    };
            return restoredOject;
        }
    }
}
