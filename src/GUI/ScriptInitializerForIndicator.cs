/*
 * Indicator version of the script initializer: IndicatorName reads and writes the shared Name,
 * AddLevel records horizontal levels, and both overrides call the script's Initialize or Evaluate
 * through IScriptedIndicator before returning true, so the concrete class must implement that
 * interface or the null cast result throws.
 */
using System;
using System.Collections.Generic;
using TA.Script;

namespace GUI
{
    public class ScriptInitializerForIndicator : ScriptInitializer
    {
        public String IndicatorName
        {
            get { return Name; }
            set { Name = value; }
        }
        public bool PriceStudy { get; set; }

        public List<AdsLevel> Levels = new List<AdsLevel>();

        public void AddLevel(double value, System.Drawing.Color color, string owner = "")
        {
            // Short form: a solid line of width 1.
            Levels.Add(new AdsLevel(value, color, LineStyles.Solid, 1){ Owner = owner});
        }

        public void AddLevel(double value, System.Drawing.Color color, LineStyles style, int width, string owner = "")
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
