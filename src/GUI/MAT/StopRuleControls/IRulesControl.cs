/*
 * Pairs GetRule and SetRule for an IStopRule, with rule type, caption and a worker report setter.
 */
using MTS;

namespace GUI.MAT.StopRuleControls
{
    public interface IRulesControl
    {
        RuleType RuleType { get; }
        string Caption { get; }
        IStopRule GetRule();
        void SetRule(IStopRule rule);
        void SetWorkerReport(IWorkerReport workerReport);
    }
}
