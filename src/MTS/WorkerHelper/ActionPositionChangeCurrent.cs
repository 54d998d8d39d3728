/*
 * Moves the recorded position from one signed value to another by issuing entry or close signal
 * points at a single price, each tagged with ChangeCurrentPosition as its super type. Process
 * first checks whether the two values have opposite signs. If they do, the move is split into a
 * close down to zero and then an entry up from zero; otherwise it is done in one step. Every
 * resulting signal point is wrapped with the flag true, the default OrderType and GoodTillCancel,
 * and none is filtered out by its size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MTS.WorkerHelper
{
    public class ActionPositionChangeCurrent : ActionPositionBase
    {
        /// <summary>
        /// Passed as textPrefix, so it starts the log message and comment of each signal from this
        /// class that gets logged.
        /// </summary>
        public static readonly string ChangeCurrentPositionTextPrefix = "Изменение текущей позиции: ";
        private int currentPosition;
        private int newCurrentPosition;
        private DateTime currentTime;

        public ActionPositionChangeCurrent(int currentPosition, int newCurrentPosition, DateTime currentTime ,
                                           Func<int> getFreeSignalId,
                                           IWorkerReport workerReport,
                                           TA.Script.IWorker worker,
                                           IParametersOfMTS workerParameters,
                                           Func<double, TA.Script.AdsSecurity, int> getMaxLong,
                                           Func<double, TA.Script.AdsSecurity, int> getMaxShort)
            : base (getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort)
        {
            this.currentPosition = currentPosition;
            this.newCurrentPosition = newCurrentPosition;
            this.currentTime = currentTime;
        }

        public override List<ObjectWithBoolAndOrderType<SignalPoint>> Process(SignalOrderPairPostpone postponedOrder, double price)
        {
            var result = new List<ObjectWithBoolAndOrderType<SignalPoint>>();

            // The product of the signs is negative only when one value is long and the other
            // short, as in 3 to -2. A zero at either end gives 0 and takes the one-step path.
            var sps = (Math.Sign(currentPosition) * Math.Sign(newCurrentPosition)) < 0 ? GenerateTwoSignals(price) : GenerateOneSignal(price, currentPosition, newCurrentPosition);

            foreach (var sp in sps)
            {
                result.Add(new ObjectWithBoolAndOrderType<SignalPoint>(true, sp, default(SELRABEX.Common.DataStructures.OrderType), SELRABEX.Common.DataStructures.LifeTime.GoodTillCancel));
            }

            return result;
        }

        /// <summary>
        /// Example 3 to -2: a close of 3 through CloseLong, then an entry of 2 through EnterShort,
        /// both at the same price and time.
        /// </summary>
        private List<SignalPoint> GenerateTwoSignals(double price)
        {
            var sps = new List<SignalPoint>();
            sps.AddRange(GenerateOneSignal(price, currentPosition, 0));
            sps.AddRange(GenerateOneSignal(price, 0, newCurrentPosition));
            return sps;
        }


        /// <summary>
        /// The parameters hide the fields so that GenerateTwoSignals can pass 0 as either end.
        /// operSize is the absolute change; a move that grows in magnitude becomes an entry and any
        /// other move a close. Example 5 to 2: the change is 3, and |2| is not above |5|, so
        /// CloseLong is called with quantity 3.
        /// </summary>
        private List<SignalPoint> GenerateOneSignal(double price, int currentPosition, int newCurrentPosition)
        {
            SignalPoint sp = null;
            var position = newCurrentPosition - currentPosition;
            var operSize = Math.Abs(position);

            var signalQuantity = 0;

            // Entries pass position 0, so the limit check in GetLongOperSize or GetShortOperSize
            // sees only the increase. For example, 2 to 6 asks for 4 against the full limit.
            if (Math.Abs(newCurrentPosition) > Math.Abs(currentPosition))
            {
                    // определяем позицию на количество 
                if ((currentPosition > 0) || (newCurrentPosition > 0))
                {
                    // input will be second position
                    sp = EnterLong(price, price, operSize, ref signalQuantity, TA.Script.AvailableActions.Buy, currentTime, 0, workerReport.TradingSecurity.PriceStep, ChangeCurrentPositionTextPrefix);
                }
                else if ((currentPosition < 0) || (newCurrentPosition < 0))
                { 
                    sp = EnterShort(price, price, operSize, ref signalQuantity, TA.Script.AvailableActions.Sell, currentTime, 0, workerReport.TradingSecurity.PriceStep, ChangeCurrentPositionTextPrefix);
                }
            }
            else 
            {
                // Closes are sized by CloseLong or CloseShort against
                // workerReport.CurrentPosition, not against the currentPosition argument.
                if ((currentPosition > 0) || (newCurrentPosition > 0))
                {
                    // will be second position
                    sp = CloseLong(price, price, operSize, ref signalQuantity, TA.Script.AvailableActions.SellExit, currentTime, workerReport.TradingSecurity.PriceStep, true, ChangeCurrentPositionTextPrefix);
                }
                else if ((currentPosition < 0) || (newCurrentPosition < 0))
                {
                    sp = CloseShort(price, price, operSize, ref signalQuantity, TA.Script.AvailableActions.BuyExit, currentTime, workerReport.TradingSecurity.PriceStep, true, ChangeCurrentPositionTextPrefix);
                }
            }

            // Both ends at 0 match no branch and give an empty list.
            if (sp == null)
                return new List<SignalPoint>();

            sp.ActionSuperType = TA.Script.AvailableActions.ChangeCurrentPosition;

            return new List<SignalPoint>() { sp };
        }

        public override TA.Script.enumOrderType EnumOrderType
        {
            get
            {
                // Equal values report Sell.
                return (newCurrentPosition > currentPosition) ? TA.Script.enumOrderType.Buy : TA.Script.enumOrderType.Sell;
            }
        }

        public override SELRABEX.Common.DataStructures.OrderDirection OrderDirection
        {
            get
            {
                return (newCurrentPosition > currentPosition) ? SELRABEX.Common.DataStructures.OrderDirection.Buy : SELRABEX.Common.DataStructures.OrderDirection.Sell;
            }
        }
    }
}
