/*
 * Gives each WorkingStates value its Russian display text. Five robot states get a fixed phrase,
 * and any other value, such as FinishOrdersForEndStoping, falls back to its enum member name.
 */
using TA.Script;

namespace MTS
{
    public static class WorkingStateExtension
    {
        public static string Description(this WorkingStates state)
        {
            switch (state)
            {
                case WorkingStates.RobotStarted:
                    return "Робот запущен";
                case WorkingStates.RobotIsWaiting:
                    return "Робот ждет";
                case WorkingStates.RobotIsPused:
                    return "Робот приостановлен";
                case WorkingStates.RobotWasStopped:
                    return "Робот остановлен";
                case WorkingStates.WorkFinished:
                    return "Работа робота завершена";

                default:
                    return state.ToString();
            }
        }
    }
}
