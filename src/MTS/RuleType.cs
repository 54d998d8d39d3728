/*
 * Two rule kind enums: RuleType members take 0 and 1 implicitly, while TimeManagementRuleType sets
 * its values explicitly.
 */
namespace MTS
{
    /// <summary>
    /// Тип стоп-правила
    /// </summary>
    public enum RuleType
    {
        MaxDrawDown,
        LossTradesSequence
    }

    public enum TimeManagementRuleType
    {
        WorkPeriod = 0,
        ClosePosition = 1,
    }
}
