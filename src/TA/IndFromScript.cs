/*
 * Adapts a user script, held as a ScriptedIndicator, to the IndicatorBase interface. Construction
 * and SetParameters copy the script's parameter values into Parameters, and parameter changes are
 * pushed back into the script. InitSeries creates one output list per script series; Evaluate then
 * resets the script, feeds it the input and runs it so that it writes into those lists. Algorithm
 * and Description are read from the script, and ClearPoints breaks the links between the script,
 * its series and this object.
 */
namespace TA
{
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;
    using ChartEngines.Interfaces;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using TA.Script;

    public class IndFromScript : IndicatorBase
    {
        private ScriptedIndicator Indicator;

        public IndFromScript(IScriptedCode code) : base(new object[] { code })
        {
            // The cast throws InvalidCastException if code is not a ScriptedIndicator.
            this.Indicator = (ScriptedIndicator) code;
            List<AdsFuncParameter> parameters = this.Indicator.GetParameters();
            // With no script parameters, Parameters keeps whatever the base constructor set from
            // the code argument.
            if (parameters.Count > 0)
            {
                this.Parameters = new object[parameters.Count];
                for (int i = 0; i < parameters.Count; i++)
                {
                    this.Parameters[i] = parameters[i].Value;
                }
            }
            // The input kind comes from the script's own input declaration.
            base.InputType = this.Indicator.Input.Type;
        }

        /// <summary>
        /// Очистка ресурсов занятых индикатором.
        /// </summary>
        public override void ClearPoints()
        {
            // The script is marked as cleared before its series are dropped. Afterwards Indicator
            // is null, so any later member that reads it throws, and Evaluate only logs the
            // resulting error.
            this.Indicator.WasCleared = true;
            base.ClearPoints();
            foreach (KeyValuePair<string, XSeries> pair in this.Indicator.Series)
            {
                // Each series loses its points and its owner reference, so the series, the script
                // and this object no longer refer to one another.
                pair.Value.Points = null;
                pair.Value.Owner = null;
            }
            this.Indicator.Series = null;
            this.Indicator = null;
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            try
            {
                    // The script is cleared and fed again on every call, so each evaluation works
                    // from the full input rather than continuing from the last one. Results go
                    // into values, and the return value is always 0.0.
                    this.Indicator.Clear();
                    this.Indicator.InitInput(series);
                    this.Indicator.Execute(values, true, "Evaluate.1 at " + where);
            }
            catch (Exception exception)
            {
                // Any failure in the script is logged with the caller's location tag and
                // swallowed, leaving values as far as the script had filled them.
                LogFileManager.AddError("ScriptIndicator.Evaluate.1", exception, "error");
                string message = exception.Message;
            }
            return 0.0;
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series, DataPointsEnum pointsType, bool all, string where)
        {
            try
            {
                    // Same sequence as the other overload, except that the input is a list of data
                    // points rather than a keyed series.
                    this.Indicator.Clear();
                    this.Indicator.InitInput(series);
                    this.Indicator.Execute(values, true, "Evaluate.2 at " + where);
            }
            catch (Exception exception)
            {
                LogFileManager.AddError("ScriptIndicator.Evaluate.2", exception, "error");
                string message = exception.Message;
            }
            return 0.0;
        }

        public void Prepare(List<string> streams)
        {
            this.Indicator.Prepare();
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            foreach (KeyValuePair<string, XSeries> pair in this.Indicator.Series)
            {
                // Every script series gets an output list under its own name, but only visible
                // ones get a drawing entry; Add throws if points already holds that name.
                points.Add(pair.Key, new SortedList<long, double>());
                if (pair.Value.Visible)
                {
                    drawing.Add(pair.Key, new AdsSeriesDrawing(true, (SeriesStyle)pair.Value.Style, new object[] { pair.Value.Color }));
                }
            }
        }

        public override IndicatorLocated IsIdentical(string algorithm, object[] parameters)
        {
            // Removes the users namespace prefix and its dot from the algorithm name, so a fully
            // qualified script name can match the plain name this class reports.
            return base.IsIdentical(algorithm.Replace(ScriptedCode.UsersNamespace + ".", ""), parameters);
        }

        public override void SetParameters(params object[] parameters)
        {
            // parameters[0] replaces the wrapped script; if it is not a ScriptedIndicator, the
            // as-cast yields null and the next line throws.
            this.Indicator = parameters[0] as ScriptedIndicator;
            List<AdsFuncParameter> scriptParameters = this.Indicator.GetParameters();
            if (scriptParameters.Count > 0)
            {
                this.Parameters = new object[scriptParameters.Count];
                for (int i = 0; i < scriptParameters.Count; i++)
                {
                    this.Parameters[i] = scriptParameters[i].Value;
                }
            }
        }

        /// <summary>
        /// Назначение значения для параметра индикатора.
        /// </summary>
        /// <param name="index">Номер параметра.</param>
        /// <param name="reset">Надо ли применять новое значение параметра для дальнейших расчетов в индикаторе.</param>
        /// <param name="value">Новое значение параметра.</param>
        public void SetRealParameterWithReset(int index, bool reset, object value)
        {
            // The base copy is always updated, but the script only sees the new value when reset
            // is true, so callers can change the stored value without affecting later
            // calculations.
            base.SetRealParameter(index, value);
            if (reset)
            {
                this.Indicator.SetParameter(index, value);
            }
        }

        public override void SetRealParameter(int index, object value)
        {
            // The override always forwards the value to the script as well.
            this.SetRealParameterWithReset(index, true, value);
        }

        public ScriptedIndicator _Indicator
        {
            get
            {
                return this.Indicator;
            }
        }

        public override string Algorithm
        {
            get
            {
                // The setter stores into the base, but the getter always returns the script's
                // name, so an assigned value is never read back here.
                return ClassName;
            }
            set
            {
                base.Algorithm = value;
            }
        }

        public string ClassName
        {
            get
            {
                return Indicator.IndicatorName;
            }
        }

        public override string Description
        {
            get
            {
                // As with Algorithm, the getter always reads the script's description and ignores
                // what the setter stored.
                return this.Indicator.Description;
            }
            set
            {
                base.Description = value;
            }
        }
    }
}
