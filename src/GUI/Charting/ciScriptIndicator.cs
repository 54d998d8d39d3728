using System;
using System.Collections.Generic;
using ChartEngines;
using ChartEngines.Interfaces;
using GUI.Charting.Controls;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;

namespace GUI.Charting
{
    /// <summary>
    /// A user's script indicator on a chart: ScriptLibrary.CreateIndicator finds its script
    /// (Script), makes the script's indicator (Indicator) and adds it as the one function. Its
    /// settings are the script's parameters.
    /// </summary>
    public class ciScriptIndicator : ComplexIndicator
    {
        public TorlafenScript Script;

        public ScriptedIndicator Indicator { get; set; }

        /// <summary>
        /// The indicator's axis starts at zero.
        /// </summary>
        public bool ZeroBased { get; set; }

        public ciScriptIndicator(AdSeriesBase baseSeries, IChart chart, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
        {
        }

        public override IndicatorsList IndicatorType
        {
            get { return IndicatorsList.FromUserScript; }
        }

        /// <summary>
        /// The type of the script's indicator, so each script has its own settings layout.
        /// </summary>
        public Type GetScriptType()
        {
            return Indicator != null ? Indicator.GetType() : GetType();
        }

        /// <summary>
        /// The script's parameters (none before the indicator is made).
        /// </summary>
        public List<AdsFuncParameter> GetFuncParameters()
        {
            return Indicator != null ? Indicator.GetParameters() : new List<AdsFuncParameter>();
        }
    }
}
