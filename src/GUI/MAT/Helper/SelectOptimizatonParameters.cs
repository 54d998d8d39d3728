/*
 * Holds one row of the optimization-parameter grid: either a fixed Value or, when Selected, a
 * Minimum-to-Maximum range with a Step.
 */
using System;
using System.ComponentModel;
using SELRABEX.Common.Helpers;

namespace GUI.MAT.Helper
{
    public class SelectOptimizatonParameters
    {
        public string Name
        {
            get;
            set;
        }
        public double? Minimum
        {
            get;
            set;
        }
        public double? Maximum
        {
            get;
            set;
        }
        public double? Step { get; set; }
        public double? Value { get; set; }

        public bool Selected
        {
            get;
            set;
        }

        public decimal Increment
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Maps a grid column field name to the matching nullable property. Names other than
        /// Minimum, Maximum, Step and Value change nothing, and any exception is logged rather than
        /// rethrown.
        /// </summary>
        public void SetValue(string name, double? value)

        {
            try
            {
                switch (name)
                {
                    case "Minimum":
                        this.Minimum = value;
                        break;
                    case "Maximum":
                        this.Maximum = value;
                        break;
                    case "Step":
                        this.Step = value;
                        break;
                    case "Value":
                        this.Value = value;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("SelectOptimizatonParameters", ex);
            }
        }
    }
}
