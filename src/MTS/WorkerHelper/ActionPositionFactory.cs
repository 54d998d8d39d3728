/*
 * Chooses the strategy that turns a signal action into order signals, passing the same six
 * collaborators to each strategy's constructor unchanged. Every case decides only direction and
 * entry versus exit, so market, stop, dynamic stop and limit variants of one side get the same
 * strategy class. A new instance is built on every call, so no state is shared between results.
 */
using System;

namespace MTS.WorkerHelper
{
    /// <summary>
    /// Maps a signal action to its strategy. Unsupported actions are logged as errors and give
    /// null, so callers must check the result for null.
    /// </summary>
    public class ActionPositionFactory
    {
        public static ActionPositionBase GetInstance(TA.Script.AvailableActions action ,
                                                     Func<int> getFreeSignalId,
                                                     IWorkerReport workerReport,
                                                     TA.Script.IWorker worker, 
                                                     IParametersOfMTS workerParameters,
                                                     Func<double, TA.Script.AdsSecurity, int> getMaxLong,
                                                     Func<double, TA.Script.AdsSecurity, int> getMaxShort)
        {
            switch (action)
            {
                case TA.Script.AvailableActions.Buy:
                case TA.Script.AvailableActions.BuyStopDynamic:
                case TA.Script.AvailableActions.EnterLongLimit:
                case TA.Script.AvailableActions.BuyStop: return new ActionPositionEnterLong(getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort);
                // Exit names are from the order side: a sell-side exit reduces a long position, so
                // it goes to the long-close strategy.
                case TA.Script.AvailableActions.SellExit:
                case TA.Script.AvailableActions.SellExitLMT: return new ActionPositionCloseLong(getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort);
                    
                case TA.Script.AvailableActions.Sell:
                case TA.Script.AvailableActions.SellStopDynamic: 
                case TA.Script.AvailableActions.EnterShortLimit:
                case TA.Script.AvailableActions.SellStop: return new ActionPositionEnterShort(getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort);
                    
                // Likewise a buy-side exit covers a short position.
                case TA.Script.AvailableActions.BuyExit:
                case TA.Script.AvailableActions.BuyExitLMT: return new ActionPositionCloseShort(getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort);

                // ClosePosition reads CurrentPosition when it is constructed, so the instance must
                // be created right before use.
                case TA.Script.AvailableActions.ClosePosition: return new ActionPositionClosePosition(getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort);

                // This also catches ChangeCurrentPosition and Initialize, whose strategies need
                // position arguments that this signature does not carry, so they must be
                // constructed directly.
                default:
                    worker.Log(string.Format("ActionPositionFactory. Not supported {0}", action),
                        SELRABEX.Common.DataStructures.RobotMessageCategory.Error, 
                        SELRABEX.Common.DataStructures.RobotMessageInitiator.Robot);
                    return null;
            }
        }
    }
}
