/*
 * Holds the XML-serializable shapes of a saved report. It provides a string-typed copy of a global
 * variable, a timestamped message, and the container that bundles worker settings, signals, open
 * and closed trades, global variables and messages.
 */
using System;
using System.Collections.Generic;
using TA.Script;
using MTS.Saving;
using SELRABEX.Common.DataStructures;

namespace MTS.Saving.Reports
{
    public class ReportAdsPropertyStr
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public ReportAdsPropertyStr()
        {
        }

        public ReportAdsPropertyStr(AdsPropertyStr propertyStr)
        {
            Name = propertyStr.Name;
            // Type.ToString gives the full name without the assembly. GetGlobalVar turns it back
            // with Type.GetType, which returns null for names it cannot resolve from that string
            // alone.
            Type = propertyStr.Type.ToString();
            ValueStr = propertyStr.ValueStr;
            MTSID = propertyStr.MTSID;
        }

        public string Name { get; set; }
        public string Type { get; set; }
        public string ValueStr { get; set; }
        public int MTSID { get; set; }

        public AdsPropertyStr GetGlobalVar()
        {
            var global = new AdsPropertyStr();
            global.Name = Name;
            global.Type = System.Type.GetType(Type);
            global.ValueStr = ValueStr;
            global.MTSID = MTSID;
            return global;
        }
    }

    public class ReportMessage
    {
        public DateTime DateTime { get; set; }
        public string Message { get; set; }

        public ReportMessage()
        {

        }
    }

    /// <summary>
    /// Root object of a report file; every list is written and read as one XML element.
    /// </summary>
    public class ReportSaveClass
    {
        public WorkerSaveObject Worker { get; set; }

        public List<SignalSaveClass> Signals { get; set; }

        public List<TradeSaveClass> OpenTrades { get; set; }

        public List<TradeSaveClass> CloseTrades { get; set; }
        
        public List<ReportAdsPropertyStr> GlobalVars { get; set; }
        
        public List<ReportMessage> Messages { get; set; }
    }

}
