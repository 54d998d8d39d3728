using System;
using TA;

namespace MTS
{
    #region Public interfaces
    /// <summary>
    /// A stop rule checks server time and price against a worker report and can serialize itself to
    /// a RuleSaveObject.
    /// </summary>
    public interface IStopRule
    {
        /// <summary>
        /// Rule type
        /// </summary>
        RuleType RuleType { get; }
        /// <summary>
        /// Check the rule
        /// </summary>
        /// <param name="serverDateTime">Time, when the signal is generated</param>
        /// <param name="price">Symbol's last price</param>
        /// <param name="workerReport"></param>
        /// <returns>StopRuleAction depending on the result</returns>
        StopRuleAction CheckRule(DateTime serverDateTime, double price, IWorkerReport workerReport);
        /// <summary>
        /// Check if the time is suitable
        /// </summary>
        /// <param name="serverDateTime">server time</param>
        bool TimeOk(DateTime serverDateTime);
        /// <summary>
        /// Serialize into RuleSaveObject
        /// </summary>
        RuleSaveObject Serialize();

        /// <summary>
        /// Returns the rule as an array of strings, matching the string arrays IParametersOfMTS
        /// lists for the grid.
        /// </summary>
        string[] RuleNameDescription();

        /// <summary>
        /// Reads the rule's current value from the worker report as text.
        /// </summary>
        string GetCurrentValue(IWorkerReport workerReport);
    }
    #endregion
}
