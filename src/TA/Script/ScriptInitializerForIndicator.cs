/*
 * Specializes the initializer for indicators. It reports the Indicator kind, exposes Name as
 * IndicatorName, records horizontal levels and a price-study flag, and builds plain AdsInput
 * entries. Its processing hooks cast the object to IScriptedIndicator and call Initialize or
 * Evaluate before returning the base result. A derived indicator must therefore implement that
 * interface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SELRABEX.Common.DataStructures;

namespace TA.Script
{
    public class ScriptInitializerForIndicator : ScriptInitializer
    {
        public string IndicatorName { get { return Name; } set { Name = value; } }
        public bool PriceStudy { get; set; }

        public List<AdsLevel> Levels = new List<AdsLevel>();

        public override ScriptedCodeType ScriptedCodeType
        {
            get { return ScriptedCodeType.Indicator; }
        }

        /// <summary>
        /// The Inputs value is narrowed through sbyte before it becomes a DataPointsEnum, so the
        /// two enums must share numeric values within that range. The security code is resolved
        /// through ScriptsManager.Instance.DataStorageAccess, which is set only by
        /// ScriptsManager.Initialize.
        /// </summary>
        protected override void AddInput(string name, Inputs type, int timeframe = 1, bool trading = true, string code = "")
        {
            AllInputs.Add(new AdsInput
            {
                Name = name,
                Type = (DataPointsEnum)(sbyte)type,
                Timeframe = timeframe,
                IsForTrading = trading,
                VirtualSecurity = ScriptsManager.Instance.DataStorageAccess.GetIdfiBySecurityCode(code).ToString()
            });
        }

        /// <summary>
        /// Shorthand for a solid line of width 1.
        /// </summary>
        public void AddLevel(double value, Color color, string owner="")
        {
            Levels.Add(new AdsLevel(value, color, LineStyles.Solid, 1) { Owner = owner });
        }

        public void AddLevel(double value, Color color, LineStyles style, int width, string owner = "")
        {
            Levels.Add(new AdsLevel(value, color, style, width) { Owner = owner });
        }

        public override bool ProcessEvaluation()
        {
            (this as IScriptedIndicator).Evaluate();
            return base.ProcessEvaluation();
        }

        public override bool ProcessInitialization()
        {
            (this as IScriptedIndicator).Initialize();
            return base.ProcessInitialization();
        }
    }
}
