using System;
using TA;

namespace MTS
{
    /// <summary>
    /// A time rule for building a position. It checks server time, serializes to a
    /// TimeManagementRuleSaveObject and can copy itself.
    /// </summary>
    public interface ITimeManagementRule
    {
        /// <summary>
        /// Rule type
        /// </summary>
        TimeManagementRuleType TimeManagementRuleType { get; }

        /// <summary>
        /// Check if the time is suitable
        /// </summary>
        /// <param name="serverDateTime">server time</param>
        bool TimeOk(DateTime serverDateTime);

        /// <summary>
        /// Name and period are read-only text.
        /// </summary>
        string TimeManagementRuleName { get;  }
        string TimeManagementRulePeriod { get; }

        /// <summary>
        /// Serialize into RuleSaveObject
        /// </summary>
        TimeManagementRuleSaveObject Serialize();

        string[] RuleNameDescription();

        /// <summary>
        /// создает копию правила
        /// </summary>
        /// <returns></returns>
        ITimeManagementRule Clone();
    }
}
