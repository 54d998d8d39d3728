/*
 * Turns a requested position change into SignalPoint objects, which subclasses return from Process
 * with an order type and lifetime attached. Subclasses call EnterLong, EnterShort, CloseLong and
 * CloseShort. The enter helpers size the trade against the limits from the injected getMaxLong and
 * getMaxShort delegates. The close helpers size it against workerReport.CurrentPosition. Each
 * helper that builds a SignalPoint draws a new id through the wrapped getFreeSignalId, which also
 * updates LastSignalID, so an id is used up even when the signal point is rejected; outside test
 * mode, signals with a positive size are logged through the worker and get a text comment from
 * SetSignalText.
 */
using System;
using System.Collections.Generic;

namespace MTS.WorkerHelper
{
    /// <summary>
    /// Subclasses choose in Process which helpers to call and in what order. EnumOrderType and
    /// OrderDirection report the side of the whole action.
    /// </summary>
    public abstract class ActionPositionBase
    {
        protected readonly Func<int> getFreeSignalId;
        protected readonly IWorkerReport workerReport;
        /// <summary>
        /// Both limit delegates get the order price and workerReport.TradingSecurity.
        /// GetShortOperSize takes the short limit as an absolute value, so its sign does not
        /// matter.
        /// </summary>
        private readonly Func<double, TA.Script.AdsSecurity, int> getMaxLong;
        private readonly Func<double, TA.Script.AdsSecurity, int> getMaxShort;
        protected readonly TA.Script.IWorker worker;
        protected readonly IParametersOfMTS workerParameters;

        public ActionPositionBase(Func<int> getFreeSignalId ,
                                   IWorkerReport workerReport ,
                                   TA.Script.IWorker worker, 
                                   IParametersOfMTS workerParameters,
                                   Func<double, TA.Script.AdsSecurity, int> getMaxLong,
                                   Func<double, TA.Script.AdsSecurity, int> getMaxShort)
        {
            // Wraps the supplied id source so that each id a helper draws is also stored in
            // LastSignalID. The lambda runs only when a helper calls it, not during construction.
            this.getFreeSignalId = () =>
            {
                int result = getFreeSignalId();
                LastSignalID = result;
                return result;
            };
            this.workerReport = workerReport;
            this.worker = worker;
            this.workerParameters = workerParameters;
            this.getMaxLong = getMaxLong;
            this.getMaxShort = getMaxShort;
            // -1 means no id has been drawn through this instance yet.
            LastSignalID = -1;
        }
        
        /// <summary>
        /// After Process, holds the id of the last SignalPoint built. In the enter subclasses this
        /// is the entry, because it is built after any close.
        /// </summary>
        public int LastSignalID { get; private set; }

        public abstract List<ObjectWithBoolAndOrderType<SignalPoint>> Process(SignalOrderPairPostpone postponedOrder, double orderPriceWithCorrection);

        public abstract TA.Script.enumOrderType EnumOrderType { get; }
        public abstract SELRABEX.Common.DataStructures.OrderDirection OrderDirection { get; }

        /// <summary>
        /// Sizes a buy with GetLongOperSize, writes that size back through operSize and always
        /// returns a SignalPoint. position is the holding the size is checked against, and some
        /// callers pass 0 here instead of the live position.
        /// </summary>
        protected SignalPoint EnterLong(double signalPrice, double orderPrice, int quantity, ref int operSize, TA.Script.AvailableActions signal, DateTime time, int position, double priceStep, string textPrefix = null)
        {
            SignalPoint sp = null;
            var actionType = TA.Script.enumOrderType.Buy;
            // The incoming operSize is ignored, because GetLongOperSize overwrites it in every
            // branch.
            operSize = GetLongOperSize(orderPrice, quantity, operSize, position);
            // A new id is drawn here even if the signal point is rejected on the next line.
            sp = new SignalPoint(getFreeSignalId(), workerReport, actionType, signal, signalPrice, operSize, position, "EnterLong")
            {
                DateTime = time,
                Identity = SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(time),
                OrderPrice = orderPrice,
            };

            // A rejected signal point is still returned, and callers that discard it do so by
            // checking operSize.
            if (operSize == 0 || orderPrice == 0) sp.Rejected();

            // A textPrefix, if given, starts the message; ActionPositionChangeCurrent uses this to
            // mark its own signals.
            string text = string.IsNullOrWhiteSpace(textPrefix) ? string.Empty : textPrefix;
            // The log entry and the signal comment are written only for a positive size outside
            // test mode. Rejected signals and test runs get no comment text here.
            if (operSize > 0 && !workerReport.IsTest)
            {
                // quantity 0 means fill up to the limit, so the message also quotes
                // workerParameters.MaxLong, while the size itself came from the getMaxLong
                // delegate.
                if (quantity == 0) text += string.Format("Открытие длинной позиции на {0}шт (до максимального количества {1}шт). {2} {3}",
                                                          operSize, workerParameters.MaxLong, sp.ActionType, orderPrice);
                else text += string.Format("Открытие длинной позиции на {0}шт. {1} {2}",
                                            operSize, sp.ActionType, orderPrice);
                worker.Log(text, SELRABEX.Common.DataStructures.RobotMessageCategory.System, SELRABEX.Common.DataStructures.RobotMessageInitiator.Robot);
                SetSignalText(sp, text);
            }
            return sp;
        }

        /// <summary>
        /// Builds the final comment from the strategy name, signal id, symbol and message, and
        /// stores it on the signal point.
        /// </summary>
        private void SetSignalText(SignalPoint signalPoint, string text)
        {
            // для формирования записи в БД
            // при тестировании в атоматическом режиме, когда пошагово выполняются сделки, текст сигнала не успевает записаться
            text = string.Format("{0} Сигнал {1}. {2} {3}", workerReport.StrategyName, signalPoint.SignalID, workerReport.SymbolObject, text);
            signalPoint.SignalTextComment = text;
        }

        /// <summary>
        /// Returns the number of units to buy, 0 or more. A positive quantity is all or nothing: it
        /// comes back whole if position + quantity stays within maxLong, otherwise 0, with no
        /// partial size. A quantity of 0 or less asks for the room left below maxLong. Example with
        /// maxLong 10: position 3 and quantity 5 give 5; position 3 and quantity 8 give 0; position
        /// 3 and quantity 0 give 7; position 12 and quantity 0 give 0.
        /// </summary>
        protected int GetLongOperSize(double orderPrice, int quantity, int operSize, int position)
        {
            int maxLong = getMaxLong(orderPrice, workerReport.TradingSecurity);// всегда положительное, при расчете размера короткой позиции нужен знак минус
            if (quantity > 0)
            {
                if (position + quantity > maxLong)
                {
                    operSize = 0;
                }
                else
                {
                    operSize = quantity;
                }
            }
            else
            {
                if (maxLong - position > 0)
                {
                    operSize = maxLong - position;
                }
                else
                {
                    operSize = 0;
                }
            }
            return operSize;
        }

        /// <summary>
        /// Mirror of EnterLong for a sell, sized by GetShortOperSize, with the same id, rejection,
        /// logging and text rules. operSize comes back as a positive count of units to sell.
        /// </summary>
        protected SignalPoint EnterShort(double signalPrice, double orderPrice, int quantity, ref int operSize, TA.Script.AvailableActions signal, DateTime time, int position, double priceStep, string textPrefix = null)
        {
            SignalPoint sp = null;
            var actionType = TA.Script.enumOrderType.Sell;
            operSize = GetShortOperSize(orderPrice, quantity, operSize, position);
            sp = new SignalPoint(getFreeSignalId(), workerReport, actionType, signal, signalPrice, operSize, position, "EnterShort")
            {
                DateTime = time,
                Identity = SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(time),
                OrderPrice = orderPrice
            };

            if (operSize == 0 || orderPrice == 0) sp.Rejected();

            string text = string.IsNullOrWhiteSpace(textPrefix) ? string.Empty : textPrefix;
            if (operSize > 0 && !workerReport.IsTest)
            {
                // For quantity 0 the message quotes workerParameters.MinShort, while the size came
                // from the getMaxShort delegate.
                if (quantity == 0) text += string.Format("Открытие короткой позиции на {0}шт (до минимального количества {1}шт). {2} {3}",
                                                          operSize, workerParameters.MinShort, sp.ActionType, orderPrice);
                else text += string.Format("Открытие короткой позиции на {0}шт. {1} {2}", operSize, sp.ActionType, orderPrice);
                worker.Log(text, SELRABEX.Common.DataStructures.RobotMessageCategory.System, SELRABEX.Common.DataStructures.RobotMessageInitiator.Robot);
                SetSignalText(sp, text);
            }
            return sp;
        }

        /// <summary>
        /// position is signed and negative when short; the result is a positive count of units to
        /// sell, or 0. With a short limit of 10, minShort is -10. Position -3 and quantity 5 reach
        /// -8, inside the limit, so the result is 5. Quantity 8 would reach -11, so the result is
        /// 0. Quantity 0 gives -minShort + position = 10 - 3 = 7. Position -12 with quantity 0
        /// gives 0, because minShort - position is 2, which is not below 0.
        /// </summary>
        protected int GetShortOperSize(double orderPrice, int quantity, int operSize, int position)
        {
            int minShort = -Math.Abs(getMaxShort(orderPrice, workerReport.TradingSecurity));// всегда отрицательное, при рассчете размера длинной позиции знак не нужен
            if (quantity > 0)
            {
                if (position - quantity < minShort)
                {
                    operSize = 0;
                }
                else
                {
                    operSize = quantity;
                }
            }
            else
            {
                if (minShort - position < 0)
                {
                    operSize = -minShort + position;
                }
                else
                {
                    operSize = 0;
                }
            }
            return operSize;
        }

        /// <summary>
        /// Sizes a sell that reduces a long holding, reading the holding from
        /// workerReport.CurrentPosition rather than from the caller. With writeSignal false, no id
        /// is drawn and null is returned, but operSize is still set through ref.
        /// </summary>
        protected SignalPoint CloseLong(double signalPrice, double orderPrice, int quantity, ref int operSize, TA.Script.AvailableActions signal, DateTime time, double priceStep, bool writeSignal, string textPrefix = null)
        {
            SignalPoint sp = null;
            var actionType = TA.Script.enumOrderType.Sell;

            int position = workerReport.CurrentPosition;
            double price = signalPrice;
            // For signals in SignalPoint.SlippageActions, the order price replaces the signal
            // price in the sizing guard and in the stored OrderPrice.
            if (SignalPoint.SlippageActions.Contains(signal)) price = orderPrice;
            // When the price is 0 or less, operSize keeps the value the caller passed in.
            if (price > 0)
            {
                if (quantity > 0)
                {
                    // A quantity larger than the holding gives 0 instead of a partial close: with
                    // position 5, quantity 7 gives 0 and quantity 3 gives 3. quantity 0 closes the
                    // whole position.
                    if (position - quantity < 0) operSize = 0;
                    else operSize = quantity;
                }
                else operSize = position;
            }
            if (writeSignal)
            {
                sp = new SignalPoint(getFreeSignalId(), workerReport, actionType, signal, signalPrice, operSize, position, "CloseLong")
                {
                    DateTime = time,
                    Identity = SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(time),
                    OrderPrice = price,
                };

                if (operSize == 0 || price == 0) sp.Rejected();
            }
            
            string text = string.IsNullOrWhiteSpace(textPrefix) ? string.Empty : textPrefix;
            if (sp != null && operSize > 0 && !workerReport.IsTest)
            {
                // The " (LMT)" suffix with action and price is added only when the signal point's
                // ActionType equals SellExitLMT. For quantity 0 the message carries no count.
                string typeText = sp.ActionType == TA.Script.AvailableActions.SellExitLMT ? string.Format(" (LMT). {0} {1}", sp.ActionType, price) : string.Empty;
                if (quantity == 0) text += string.Format("Закрытие длинной позиции{0}", typeText);
                else text += string.Format("Закрытие длинной позиции на {0}шт{1}", quantity, typeText);
                worker.Log(text, SELRABEX.Common.DataStructures.RobotMessageCategory.System, SELRABEX.Common.DataStructures.RobotMessageInitiator.Robot);
                SetSignalText(sp, text);
            }
            return sp;
        }

        /// <summary>
        /// Mirror of CloseLong for buying back a short holding. Because position is negative there,
        /// -position is the full size.
        /// </summary>
        protected SignalPoint CloseShort(double signalPrice, double orderPrice, int quantity, ref int operSize, TA.Script.AvailableActions signal, DateTime time, double priceStep, bool writeSignal, string textPrefix = null)
        {
            SignalPoint sp = null;
            var actionType = TA.Script.enumOrderType.Buy;

            int position = workerReport.CurrentPosition;
            double price = signalPrice;
            if (SignalPoint.SlippageActions.Contains(signal)) price = orderPrice;
            if (price > 0)
            {
                if (quantity > 0)
                {
                    // If position + quantity went above 0 the holding would turn long, so the size
                    // drops to 0 instead. With position -5: quantity 3 gives 3, quantity 7 gives
                    // 0, quantity 0 gives 5.
                    if (position + quantity > 0) operSize = 0;
                    else operSize = quantity;
                }
                else operSize = -position;
            }
            
            if (writeSignal)
            {
                sp = new SignalPoint(getFreeSignalId(), workerReport, actionType, signal, signalPrice, operSize, position, "CloseShort")
                {
                    DateTime = time,
                    Identity = SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(time),
                    OrderPrice = price,
                };

                if (operSize == 0 || price == 0) sp.Rejected();
            }

            string text = string.IsNullOrWhiteSpace(textPrefix) ? string.Empty : textPrefix;
            if (sp != null && operSize > 0 && !workerReport.IsTest)
            {
                string typeText = sp.ActionType == TA.Script.AvailableActions.BuyExitLMT ? string.Format(" (LMT). {0} {1}", sp.ActionType, price) : string.Empty;
                if (quantity == 0) text += string.Format("Закрытие короткой позиции{0}", typeText);
                else text += string.Format("Закрытие короткой позиции на {0}шт{1}", quantity, typeText);
                worker.Log(text, SELRABEX.Common.DataStructures.RobotMessageCategory.System, SELRABEX.Common.DataStructures.RobotMessageInitiator.Robot);
                SetSignalText(sp, text);
            }
            return sp;
        }

        /// <summary>
        /// Limit when workerParameters.UseCloseLMT is set, Market otherwise.
        /// </summary>
        protected SELRABEX.Common.DataStructures.OrderType GetCloseOrederType(TA.Script.AvailableActions postponedOrderAction)
        {
            SELRABEX.Common.DataStructures.OrderType orderType = SELRABEX.Common.DataStructures.OrderType.Market;
            if (workerParameters.UseCloseLMT)
            {
                orderType = SELRABEX.Common.DataStructures.OrderType.Limit;
            }
            return orderType;
        }

        /// <summary>
        /// Starts at Stop for actions in SignalPoint.EnterStopActions and at Limit for all others.
        /// With UseEnterMKT set, any action in SignalPoint.SlippageActions becomes Market, and this
        /// overrides Stop too.
        /// </summary>
        protected SELRABEX.Common.DataStructures.OrderType GetEnterOrederType(TA.Script.AvailableActions postponedOrderAction)
        {
            SELRABEX.Common.DataStructures.OrderType orderType = SignalPoint.EnterStopActions.Contains(postponedOrderAction) ? SELRABEX.Common.DataStructures.OrderType.Stop : SELRABEX.Common.DataStructures.OrderType.Limit;
            if (workerParameters.UseEnterMKT &&
               SignalPoint.SlippageActions.Contains(postponedOrderAction))
            {
                orderType = SELRABEX.Common.DataStructures.OrderType.Market;
            }
            return orderType;
        }

    }
}
