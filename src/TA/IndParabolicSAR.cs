/*
 * Builds a parabolic stop-and-reverse series from OHLCV bars in one pass, storing one value per
 * bar under the PSAR key. The constructor and ChangeParameters parse Step and Maximum from the
 * text of the first two parameters. SetRealParameter uses index 0 for Step and any other index for
 * Maximum. Evaluate fills only an empty list, tracking trend direction, the acceleration factor
 * and the extreme price, and computes each bar from the last stored value. It returns 0.0, so
 * callers read the result from the points table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using SELRABEX.Common.DataStructures;
using TA.Script;
using ChartEngines.Interfaces;

namespace TA
{
    public class IndParabolicSAR : IndicatorBase
    {

        /// <summary>
        /// Acceleration increment, and also the factor after each reversal. TryParse leaves it at 0
        /// when the text does not parse, and then the step term never moves the SAR.
        /// </summary>
        protected double Step;
        /// <summary>
        /// Upper bound on the acceleration factor. The factor grows by Step only while the sum
        /// stays at or below this value.
        /// </summary>
        protected double Maximum;

        public IndParabolicSAR(params object[] parameters)
            : base(parameters)
        {
            // parameters must hold at least two entries, or indexing throws.
            double.TryParse(parameters[0].ToString(), out Step);
            double.TryParse(parameters[1].ToString(), out Maximum);
            this.InputType = DataPointsEnum.Trades | DataPointsEnum.Quotes;

            Algorithm = "PSAR";
            Description = "Parabolic SAR";
            DefaultSeries = "PSAR";
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            double.TryParse(parameters[0].ToString(), out Step);
            double.TryParse(parameters[1].ToString(), out Maximum);
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            switch (index)
            {
                case 0:
                    Step = AdsFuncParameter.ExtractDouble(value, double.NaN);
                    break;
                default:
                    Maximum = AdsFuncParameter.ExtractDouble(value, double.NaN);
                    break;
            }
        }

        public override double Evaluate(SortedList<string, SortedList<long, double> > values,
            List<DataPoint> series, DataPointsEnum pointsType, bool all, string where)
        {
            int historyCount = values.Count;
            SortedList<long, double> points = values[Algorithm];

            var priceSeries = new OhlcvDataPointEntity[series.Count];
            series.CopyTo(priceSeries);

            double sar = 0.0;
            double extreme = 0.0;
            double lowLine = 0.0;
            double highLine = 0.0;
            // Trend flag: 1 while rising, 0 while falling.
            long up = 1;
            // oldMin is the value stored when a rising trend flips down; oldMax is the value
            // stored when a falling trend flips up.
            double oldMin = 0.0;
            double oldMax = 0.0;
            double min = 0.0;
            double max = 0.0;
            double step = 0.0;

            if (points.Count == 0)
            {
                points.Clear();
                try
                {
                    for (int i = 0; i < priceSeries.Length; i++)
                    {
                        // The first three bars store each bar's Low and reset the state to a
                        // rising trend at the current High. Bars i-1 and i-2 must exist for the
                        // clamping below, so the real calculation starts at index 3.
                        if (i < 3)
                        {
                            step = Step;
                            up = 1;
                            extreme = priceSeries[i].High;
                            oldMin = priceSeries[i].High;
                            oldMax = priceSeries[i].Low;
                            points.Add(priceSeries[i].Identity, oldMax);

                        }
                        else
                        {
                            lowLine = priceSeries[i].Low;
                            highLine = priceSeries[i].High;

                            if (up == 1)
                            {
                                // Reversal check before any update: in a rising trend, a Low below
                                // the last stored SAR flips the trend to falling and stores oldMin
                                // as this bar's value.
                                if (lowLine < points.Last().Value)
                                {
                                    up = 0;
                                    step = Step;
                                    extreme = lowLine;
                                    oldMax = lowLine;
                                    points.Add(priceSeries[i].Identity, oldMin);
                                    continue;
                                }
                            }
                            if (up < 1)
                            {
                                // Mirror check for a falling trend: a High above the last stored
                                // SAR flips the trend to rising and stores oldMax.
                                if (highLine > points.Last().Value)
                                {
                                    up = 1;
                                    step = Step;
                                    extreme = highLine;
                                    oldMin = highLine;
                                    points.Add(priceSeries[i].Identity, oldMax);
                                    continue;
                                }
                            }

                            // SAR moves toward the extreme by the factor. Example: last SAR 100,
                            // extreme 110 and step 0.02 give 100 + 0.02*10 = 100.2.
                            sar = points.Last().Value;
                            sar = sar + step * (extreme - sar);

                            if (up == 1)
                            {
                                // A new high raises the factor by Step unless the sum would pass
                                // Maximum. With Step 0.02 and Maximum 0.2, the factor stops rising
                                // once another Step would exceed 0.2.
                                if ((extreme < highLine) && ((step + Step) <= Maximum))
                                {
                                    step += Step;
                                }
                                // In a rising trend the SAR may not sit above either of the two
                                // prior Lows, so it is lowered to the smaller of them.
                                min = priceSeries[i - 1].Low;
                                if (sar > min)
                                {
                                    sar = min;
                                }
                                min = priceSeries[i - 2].Low;
                                if (sar > min)
                                {
                                    sar = min;
                                }
                                // If the clamped SAR is still above this bar's Low, the trend
                                // flips here as well, storing oldMin instead of the computed SAR.
                                if (sar > lowLine)
                                {
                                    step = Step;
                                    up = 0;
                                    extreme = lowLine;
                                    oldMax = lowLine;
                                    points.Add(priceSeries[i].Identity, oldMin);
                                    continue;
                                }
                                else
                                {
                                    // Otherwise a new high becomes the extreme and also the value
                                    // stored at the next downward flip.
                                    if (extreme < highLine)
                                    {
                                        oldMin = highLine;
                                        extreme = highLine;
                                    }
                                }
                            }
                            else
                            {
                                // Falling trend: a new low raises the factor under the same
                                // Maximum limit.
                                if ((extreme > lowLine) && ((step + Step) <= Maximum))
                                {
                                    step += Step;
                                }
                                // The SAR may not sit below either of the two prior Highs, so it
                                // is raised to the larger of them.
                                max = priceSeries[i - 1].High;
                                if (sar < max)
                                {
                                    sar = max;
                                }
                                max = priceSeries[i - 2].High;
                                if (sar < max)
                                {
                                    sar = max;
                                }

                                // If the raised SAR is still below this bar's High, the trend
                                // flips to rising and stores oldMax.
                                if (sar < highLine)
                                {
                                    step = Step;
                                    up = 1;
                                    extreme = highLine;
                                    oldMin = highLine;
                                    points.Add(priceSeries[i].Identity, oldMax);
                                    continue;
                                }
                                else
                                {
                                    // Otherwise a new low becomes the extreme and the value stored
                                    // at the next upward flip.
                                    if (extreme > lowLine)
                                    {
                                        oldMax = lowLine;
                                        extreme = lowLine;
                                    }
                                }
                            }

                            // Only bars without a reversal store the computed SAR.
                            points.Add(priceSeries[i].Identity, sar);
                        }

                    }
                }
                catch (Exception e)
                {
                    string str = e.Message;
                }

            }

            return 0.0;
        } //Evaluate

        /// <summary>
        /// Must run before Evaluate, which reads values[Algorithm] and so needs the PSAR list.
        /// </summary>
        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("PSAR", new SortedList<long, double>());
            drawing.Add("PSAR", new AdsSeriesDrawing(true, SeriesStyle.Hidden, Color.Yellow));
        }
    }
}
