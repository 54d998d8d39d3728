/*
 * Specializes the initializer for strategies. It reports the Strategy kind, exposes Name as
 * StrategyName, and records inputs as AdsStrategyInput entries in the shared AllInputs list. The
 * auto-properties hold strategy settings for callers to read; nothing here interprets them.
 * Initialization and evaluation call IScriptedStrategy.Initialize and OnUpdate on this object
 * before returning the base result. A derived strategy must therefore implement that interface.
 */
using System;
using SELRABEX.Common.DataStructures;

namespace TA.Script
{
    public class ScriptInitializerForStrategy : ScriptInitializer
    {
        public string StrategyName { get { return Name; } set { Name = value; } }

        public override ScriptedCodeType ScriptedCodeType
        {
            get { return ScriptedCodeType.Strategy; }
        }

        /// <summary>
        /// Converts the input the same way as the indicator version, including the sbyte narrowing
        /// and the lookup through ScriptsManager.Instance.DataStorageAccess. The element added here
        /// is an AdsStrategyInput.
        /// </summary>
        protected override void AddInput(string name, Inputs type, int timeframe = 1, bool trading=true, string code = "")
        {
            AllInputs.Add(new AdsStrategyInput {
                Name = name,
                Type = (DataPointsEnum)(sbyte)type,
                Timeframe = timeframe, 
                IsForTrading = trading, 
                VirtualSecurity = ScriptsManager.Instance.DataStorageAccess.GetIdfiBySecurityCode(code).ToString() 
            });
        }

        public bool UseClosedBar { get; set; }
        public bool UseEnterMKT { get; set; }
        public bool UseCloseLMT { get; set; }
        public bool OneSignalOnBar { get; set; }
        public bool ClearQueueOnCancelFilled { get; set; }
        public int LiveBarTimeout { get; set; }
        public int TimeStepSeconds { get; set; }
        public string DefaultSecurity { get; set; }
        public int LongLimit { get; set; }
        public int ShortLimit { get; set; }
        public LimitsControl FixedLimitType { get; set; }
        public WorkingModes WorkingMode { get; set; }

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
