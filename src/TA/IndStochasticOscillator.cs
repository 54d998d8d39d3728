/*
 * A stochastic oscillator indicator over OHLCV bars. Three periods, set by position through the
 * parameter array, drive a single pass in Evaluate. That pass fills three result lists keyed by
 * bar identity: raw %K, its running average, and a running average of that average. InitSeries
 * must run first, because Evaluate looks the three lists up by name and writes into them. The
 * computation runs only while the %K list is empty, and Evaluate itself always returns 0.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using ChartEngines;
using ChartEngines.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TA
{
    public sealed class IndStochasticOscillator : IndicatorBase
    {
        double PeriodK;
        double PeriodD;
        double PeriodSignal;

        public IndStochasticOscillator(params object[] parameters) : base(parameters)
        {
            InputType = DataPointsEnum.Ohclv;

            ChangeParameters(parameters);

            Algorithm = "SO";
            Description = "Stochastic oscillator";
            DefaultSeries = "Signal";
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);

            // A NaN result stands for a value that could not be read as a number, and in that case
            // the stored period keeps its previous value.
            double prm = TA.Script.AdsFuncParameter.ExtractDouble(value, double.NaN, true);

            if (double.IsNaN(prm))
                return;

            // Positions 0, 1 and 2 are the %K lookback, the %K smoothing length and the signal
            // smoothing length. Other positions go only to the base class.
            switch (index)
            {
                case 0:
                    PeriodK = prm;
                    break;

                case 1:
                    PeriodD = prm;
                    break;

                case 2:
                    PeriodSignal = prm;
                    break;

                default:
                    break;
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);

            ChangeParameters(parameters);
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);

            // The array must hold at least three entries. Unlike in SetRealParameter, a NaN here
            // is stored as it is.
            PeriodK = TA.Script.AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
            PeriodD = TA.Script.AdsFuncParameter.ExtractDouble(parameters[1], double.NaN, true);
            PeriodSignal = TA.Script.AdsFuncParameter.ExtractDouble(parameters[2], double.NaN, true);
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series, DataPointsEnum pointsType, bool all, string where)
        {
            int index = values.Count;

            // добавление промежуточных данных (какие-то общие расчеты), этих значений не будет в графишках

            double kValue = 0;
            double dValue = 0;

            SortedList<long, double> valuesK = values["K"]; // мы их добавили в функции InitSeries
            SortedList<long, double> valuesD = values["D"]; // мы их добавили в функции InitSeries
            SortedList<long, double> valuesSignal = values["Signal"]; // мы их добавили в функции InitSeries

            // Bars before the longest period get zeros in all three lists. For example, periods
            // 14, 3 and 3 leave bars 0 to 13 at zero.
            double start = Math.Max(PeriodK, Math.Max(PeriodD, PeriodSignal));

            // The lists are filled only when no %K values exist yet and there are more bars than
            // the %K period, so later calls do not recompute. Clearing the other two lists keeps
            // them aligned with %K.
            if (valuesK.Count == 0 && PeriodK < series.Count) // чтобы рассчитывалось только один раз, а не при каждом Evaluate
            {
                valuesK.Clear();
                valuesD.Clear();
                valuesSignal.Clear();

                // расчет
                for (int i = 0; i < series.Count; i++)
                {
                    if (i < start)
                    {
                        valuesK.Add(series[i].Identity, 0);
                        valuesD.Add(series[i].Identity, 0);
                        valuesSignal.Add(series[i].Identity, 0);
                    }
                    else
                    {
                        double maxHight = double.MinValue;
                        double minLow = double.MaxValue;

                        OhlcvDataPointEntity bar = series[i] as OhlcvDataPointEntity;

                        // Scans the current bar and the PeriodK - 1 bars before it. Since i is at
                        // least start, and start is at least PeriodK, the index i - j never drops
                        // below 1.
                        for (int j = 0; j < PeriodK; j++)
                        {
                            OhlcvDataPointEntity backBar = series[i - j] as OhlcvDataPointEntity;
                            maxHight = Math.Max(maxHight, backBar.High);
                            minLow = Math.Min(minLow, backBar.Low);
                        }

                        double K = 0;
                        // Example: high 110, low 100 and close 105 give K = 100 × 5 / 10 = 50. A
                        // flat range, where high equals low, is set to 100 so there is no division
                        // by zero.
                        if (!maxHight.EqualsTo(minLow))
                        {
                            K = 100 * ((bar.Close - minLow) / (maxHight - minLow));
                        }
                        else
                        {
                            K = 100;
                        }

                        long tag = bar.Identity;

                        if (i == (int)PeriodK)
                        {
                            kValue = K / PeriodD;
                            dValue = kValue / PeriodSignal;
                        }
                        else
                        {
                            // This is a running mean update: the value stored PeriodD bars back
                            // leaves the window and the new K enters, each weighted 1/PeriodD. The
                            // next line does the same for the signal, using the stored smoothed
                            // values PeriodSignal bars back.
                            kValue = kValue - ((valuesK[series[i - ((int)PeriodD)].Identity] - K) / PeriodD);
                            dValue = dValue - ((valuesD[series[i - ((int)PeriodSignal)].Identity] - kValue) / PeriodSignal);
                        }

                        // SortedList.Add throws on a repeated key, so every bar in the series
                        // needs a distinct Identity.
                        valuesK.Add(tag, K);
                        valuesD.Add(tag, kValue);
                        valuesSignal.Add(tag, dValue);
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Creates the three named lists that Evaluate relies on. Only Signal gets a drawing by
        /// default, as a yellow stair series.
        /// </summary>
        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, Script.AdsSeriesDrawing> drawing)
        {
            // это коллекции, которые она создает для своих промежуточных расчетов
            points.Add("K", new SortedList<long, double>());
            points.Add("D", new SortedList<long, double>());
            points.Add("Signal", new SortedList<long, double>());

            // по умолчанию Default рисуется серией Stair
            drawing.Add("Signal", new Script.AdsSeriesDrawing(true, SeriesStyle.Stair, Color.Yellow));
        }
    }
}
