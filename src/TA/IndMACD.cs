/*
 * Computes MACD. Two IndEMA instances produce fast and slow averages of the input; Line is their
 * difference, SignalLine is an exponential average of Line, and Histogram is Line minus
 * SignalLine. Parameters are positional (0 the fast period, 1 the slow period, 2 the signal
 * period), and the constructor, ChangeParameters and SetRealParameter route them the same way.
 * InitSeries must create the three named series before Evaluate, which fills them once and skips
 * further work while Line already holds points.
 */
namespace TA
{
    using ChartEngines.Interfaces;
    using SELRABEX.Common.DataStructures;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using TA.Script;

    public class IndMACD : IndicatorBase
    {
        protected double _signalPeriod;
        public static readonly string SeriesHistogram = "Histogram";
        public static readonly string SeriesLine = "Line";
        public static readonly string SeriesSignalLine = "SignalLine";

        protected IndEMA FastEMA;
        /// <summary>
        /// KCSignal and KESignal are the signal smoothing weight 2/(N+1) and its complement 1 minus
        /// that weight, both derived from the signal period.
        /// </summary>
        protected double KCSignal;
        protected double KESignal;
        protected IndEMA SlowEMA;
        protected System.Collections.Generic.SortedList<long, double> pointsFast;
        protected System.Collections.Generic.SortedList<long, double> pointsSlow;

        public IndMACD(params object[] parameters) : base(parameters)
        {
            // The constructor needs at least three parameters; each EMA gets a one-element
            // parameter array holding its own period.
            this.FastEMA = new IndEMA(new object[] { parameters[0] });
            this.pointsFast = new System.Collections.Generic.SortedList<long, double>();
            this.SlowEMA = new IndEMA(new object[] { parameters[1] });
            this.pointsSlow = new System.Collections.Generic.SortedList<long, double>();
            // Assigning through the property also computes the smoothing weights and sets
            // Algorithm, Description and DefaultSeries.
            this.SignalPeriod = AdsFuncParameter.ExtractDouble(parameters[2], double.NaN, true);
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            this.FastEMA.ChangeParameters(new object[] { parameters[0] });
            this.SlowEMA.ChangeParameters(new object[] { parameters[1] });
            this.SignalPeriod = AdsFuncParameter.ExtractDouble(parameters[2], double.NaN, true);
        }
        public override double Evaluate(System.Collections.Generic.SortedList<string, System.Collections.Generic.SortedList<long, double>> values, System.Collections.Generic.SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            // New lists are created on each call, so the EMA results are not mixed with those of
            // an earlier evaluation.
            this.pointsFast = new System.Collections.Generic.SortedList<long, double>();
            this.pointsSlow = new System.Collections.Generic.SortedList<long, double>();
            Stopwatch sw=new Stopwatch();
            sw.Start();
            // values must already contain Line, SignalLine and Histogram from InitSeries, or the
            // lookup throws KeyNotFoundException.
            if (values["Line"].Count == 0)
            {
                this.FastEMA.Evaluate(ref this.pointsFast, series, pointsType, all);
                this.SlowEMA.Evaluate(ref this.pointsSlow, series, pointsType, all);
                SortedList<long, double> line = values["Line"];
                SortedList<long, double> signalLine = values["SignalLine"];
                SortedList<long, double> histogram = values["Histogram"];
                // The first point is seeded with a MACD and signal of 0 rather than the EMA
                // difference, and series must not be empty at this point.
                long key = series.Keys[0];
                double macd = 0.0;
                double signal = 0.0;
                line.Add(key, macd);
                signalLine.Add(key, signal);
                histogram.Add(key, macd - signal);
                try
                {
                    for (int i = 1; i < series.Count; i++)
                    {
                        // The EMA outputs are read by position, which assumes they hold one value
                        // per input point in the same order as series.
                        double fast = this.pointsFast.Values[i];
                        double slow = this.pointsSlow.Values[i];
                        key = series.Keys[i];
                        macd = fast - slow;
                        // Example with a signal period of 9: KCSignal is 0.2 and KESignal is 0.8,
                        // so from a signal of 0, a MACD of 1.0 gives a signal of 0.2 and a
                        // histogram of 0.8.
                        signal = (this.KESignal * signal) + (this.KCSignal * macd);
                        line.Add(key, macd);
                        signalLine.Add(key, signal);
                        histogram.Add(key, macd - signal);
                    }
                }
                catch (Exception exception)
                {
                    // An exception here, such as an EMA list shorter than series, ends the loop
                    // and is swallowed, leaving the series filled up to that point.
                    string message = exception.Message;
                }
            }
            sw.Stop();
            return 0.0;
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("Line", new SortedList<long, double>());
            points.Add("SignalLine", new SortedList<long, double>());
            points.Add("Histogram", new SortedList<long, double>());
            drawing.Add("Line", new AdsSeriesDrawing(false, SeriesStyle.Line, new object[] { Color.Yellow }));
            drawing.Add("SignalLine", new AdsSeriesDrawing(false, SeriesStyle.Line, new object[] { Color.Yellow }));
            drawing.Add("Histogram", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] { Color.Yellow }));
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            // Indices 0 and 1 each set the only parameter of the matching EMA, and index 2
            // recomputes the signal weights; any other index changes only the base copy.
            switch (index)
            {
                case 0:
                    this.FastEMA.SetRealParameter(0, value);
                    break;

                case 1:
                    this.SlowEMA.SetRealParameter(0, value);
                    break;

                case 2:
                    this.SignalPeriod = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
                    break;
            }
        }

        protected double SignalPeriod
        {
            get
            {
                return this._signalPeriod;
            }
            set
            {
                this.SetSignalPeriod(value);
            }
        }

        private void SetSignalPeriod(double value)
        {
            this._signalPeriod = value;
            // If the period is NaN, as with the double.NaN default handed to ExtractDouble, both
            // weights become NaN and so does every signal value.
            this.KCSignal = 2.0 / (this._signalPeriod + 1.0);
            this.KESignal = 1.0 - this.KCSignal;
            // These labels are rewritten on every change of the signal period, not only at
            // construction.
            this.Algorithm = "MACD";
            this.Description = "Moving average convergence/divergence";
            this.DefaultSeries = SeriesHistogram;
        }
    }
}
