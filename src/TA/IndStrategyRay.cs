/*
 * Draws a straight line through two anchors, each given as a time in seconds and a value, extended
 * from the start anchor to the last bar of the series. Evaluate maps each anchor time to a series
 * index, falling back to a nearby bar when the exact key is missing. It then writes a linear value
 * for every bar from the start index onward and returns the last stored value. Parameters 0 to 3
 * are start time, start value, end time and end value; the table overload delegates to the ref
 * overload on the StrategyRay list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndStrategyRay : IndicatorBase
    {
        public const string AlgoName = "StrategyRay";
        public const string AlgoDescr = "Strategy Ray";

        /// <summary>
        /// Anchor time in seconds, held as a double and cast to long for key lookup and date
        /// conversion.
        /// </summary>
        protected double StartTime;

        protected double StartValue;

        protected double EndTime;

        protected double EndValue;

        public IndStrategyRay(params object[] parameters)
            : base(parameters)
        {
            Algorithm = AlgoName;
            Description = AlgoDescr;
            ParentAxis = true;
            DefaultSeries = AlgoName;
        }

        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);
            ChangeParameters(parameters);
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            StartTime = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN);
            StartValue = AdsFuncParameter.ExtractDouble(parameters[1], double.NaN);
            EndTime = AdsFuncParameter.ExtractDouble(parameters[2], double.NaN);
            EndValue = AdsFuncParameter.ExtractDouble(parameters[3], double.NaN);
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            switch (index)
            {
                case 0:
                    StartTime = AdsFuncParameter.ExtractDouble(value, double.NaN);
                    break;
                case 1:
                    StartValue = AdsFuncParameter.ExtractDouble(value, double.NaN);
                    break;
                case 2:
                    EndTime = AdsFuncParameter.ExtractDouble(value, double.NaN);
                    break;
                case 3:
                    EndValue = AdsFuncParameter.ExtractDouble(value, double.NaN);
                    break;
                default:
                    break;
            }
        }

        public override double Evaluate(ref SortedList<long, double> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all)
        {
            // Exact key matches are tried first; IndexOfKey gives -1 when a key is absent.
            int start = series.IndexOfKey((long)StartTime);
            int end = series.IndexOfKey((long)EndTime);

            if (start == -1 || end == -1)
            {
                // The fallback needs the last two bars. With fewer bars, an unmatched anchor makes
                // the method return 0.0.
                if (series.Count >= 2)
                {
                    var pair = series.Skip(series.Count - 2).Take(2);
                    var before = DataPoint.DateTimeFromSeconds(pair.First().Key);
                    var after = DataPoint.DateTimeFromSeconds(pair.Last().Key);
                    // secondary is true when both of the last two bars fall exactly at midnight,
                    // meaning the series is keyed at whole days.
                    bool secondary = (before.TimeOfDay == TimeSpan.Zero && after.TimeOfDay == TimeSpan.Zero);

                    var d_startDate = DataPoint.DateTimeFromSeconds((long)StartTime);
                    var d_endDate = DataPoint.DateTimeFromSeconds((long)EndTime);

                    if (start == -1)
                    {
                        // A midnight anchor on bars that are not all at midnight snaps forward to
                        // the first later bar, but only if that bar is less than three days away.
                        // Any other anchor snaps back to the last earlier bar.
                        if (d_startDate.TimeOfDay == TimeSpan.Zero && !secondary)
                        {
                            var closestTimeIndex = series.Keys.FirstOrDefault((seriesKey) => seriesKey > (long)StartTime);
                            // FirstOrDefault yields 0 when no key qualifies, so 0 is treated as
                            // not found.
                            if (closestTimeIndex != 0)
                            {
                                var dfdf = DataPoint.DateTimeFromSeconds(closestTimeIndex);
                                if ((dfdf - d_startDate).TotalDays < 3)
                                {
                                    start = series.IndexOfKey(closestTimeIndex);
                                }
                            }
                        }
                        else
                        {
                            // No distance limit applies when snapping back. An anchor before the
                            // first bar stays unmatched.
                            var closestTimeIndex = series.Keys.LastOrDefault((seriesKey) => seriesKey < (long)StartTime);
                            if (closestTimeIndex != 0)
                            {
                                start = series.IndexOfKey(closestTimeIndex);
                            }
                        }
                    }
                    // The end anchor follows the same rules as the start anchor.
                    if (end == -1)
                    {
                        if (d_endDate.TimeOfDay == TimeSpan.Zero && !secondary)
                        {
                            var closestTimeIndex = series.Keys.FirstOrDefault((seriesKey) => seriesKey > (long)EndTime);
                            if (closestTimeIndex != 0)
                            {
                                var dfdf = DataPoint.DateTimeFromSeconds(closestTimeIndex);
                                if ((dfdf - d_endDate).TotalDays < 3)
                                {
                                    end = series.IndexOfKey(closestTimeIndex);
                                }
                            }
                        }
                        else
                        {
                            var closestTimeIndex = series.Keys.LastOrDefault((seriesKey) => seriesKey < (long)EndTime);
                            if (closestTimeIndex != 0)
                            {
                                end = series.IndexOfKey(closestTimeIndex);
                            }
                        }
                    }
                }
            }

            if (start == -1 || end == -1)
            {
                return 0.0;
            }

            // Slope per bar index, not per second. Example: start 100 at index 10 and end 120 at
            // index 15 give 4 per bar, so index 20 gets 140. If both anchors map to the same
            // index, the division yields infinity or NaN.
            var dY = (EndValue - StartValue) / (end - start);

            // The ray runs past the end anchor to the last bar. Points already present are
            // overwritten.
            for (var i = start; i < series.Count; i++)
            {
                var valY = (StartValue + dY * (i - start));

                values[series.Keys[i]] = valY;
            }

            // Returns the value with the greatest key in the list. This is the last bar written
            // unless the list already held keys beyond the series.
            return values.Values.Last();
        }

        public override double Evaluate(SortedList<string, SortedList<long, double> > values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount,
            string where)
        {
            // Indexes by AlgoName, so InitSeries must have created that list before this call.
            var points = values[AlgoName];

            return Evaluate(ref points, series, pointsType, all);
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add(AlgoName, new SortedList<long, double>());
            drawing.Add(AlgoName, new AdsSeriesDrawing(true, SeriesStyle.Hidden, Color.Yellow));
        }

    }
}
