/*
 * Immutable set of arguments for building a worker: the strategy name, the signal count in the
 * database and the starting working state.
 */
using TA.Script;

namespace MTS.WorkerHelper
{
    public class WorkerConstructorParams
    {
        /// <summary>
        /// Название стратегии
        /// </summary>
        public string StrategyName { get; private set; }
        /// <summary>
        /// Количество сигналов в БД
        /// </summary>
        public int SignalsCountDb { get; private set; }
        /// <summary>
        /// Состояние воркера, по умолчанию - Working
        /// </summary>
        public WorkingStates WorkingState { get; private set; }

        /// <summary>
        /// Same as the three-argument form with a count of 0 and the Working state.
        /// </summary>
        public WorkerConstructorParams(string strategyName)
        {
            StrategyName = strategyName;
            SignalsCountDb = 0;
            WorkingState = WorkingStates.Working;
        }

        public WorkerConstructorParams(string strategyName, int signalsCountDb, WorkingStates workingState)
        {
            StrategyName = strategyName;
            SignalsCountDb = signalsCountDb;
            WorkingState = workingState;
        }

        /// <summary>
        /// Shared instance with an empty name, a zero count and the Working state.
        /// </summary>
        public static readonly WorkerConstructorParams Empty = new WorkerConstructorParams("", 0, WorkingStates.Working);

    }
}
