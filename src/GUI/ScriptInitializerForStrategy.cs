/*
 * Strategy version of the script initializer: StrategyName aliases the shared Name, and plain
 * properties carry strategy settings such as limits, working mode and time step. Initialization
 * calls the script's Initialize and each evaluation calls OnUpdate through IScriptedStrategy, so
 * the concrete class must implement that interface; both then return the base result, true.
 */
using TA.Script;

namespace GUI
{
    public class ScriptInitializerForStrategy : ScriptInitializer
    {
        public string StrategyName { get { return Name; } set { Name = value; } }
        public bool UseClosedBar
        {
            get; set;
        }
        public int TimeStepSeconds
        {
            get; set;
        }
        public string DefaultSecurity
        {
            get; set;
        }
        public int LongLimit
        {
            get; set;
        }
        public int ShortLimit
        {
            get; set;
        }
        public LimitsControl FixedLimitType
        {
            get; set;
        }
        public WorkingModes WorkingMode
        {
            get; set;
        }

        public override bool ProcessEvaluation()
        {
            (this as IScriptedStrategy).OnUpdate();
            return base.ProcessEvaluation();
        }

        public override bool ProcessInitialization()
        {
            (this as IScriptedStrategy).Initialize();
            return base.ProcessInitialization();
        }
    }
}
