/*
 * Computes an average directional index from OHLCV bars in one pass. It fills the ADX, PosDI and
 * NegDI series, which InitSeries must add first or the indexers below throw KeyNotFoundException.
 * Directional moves and true range are smoothed exponentially, turned into two directional
 * indicators, and the normalised spread between them is smoothed again into ADX. The pass runs
 * only while the ADX series is empty, so later calls change nothing, and Evaluate always returns
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndADX : IndicatorBase
    {
        /// <summary>
        /// Smoothing length in bars, taken from parameter index 0; SetParameters, SetRealParameter
        /// and ChangeParameters each re-read it after their base call.
        /// </summary>
        protected double Period;

        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);
            Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            if (index == 0)
            {
                Period = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
            }
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
        }

        public IndADX(params object[] parameters) : base(parameters)
        {
            InputType = DataPointsEnum.Ohlcv;
            Algorithm = "ADX";
            Description = "Average directional movement index";
            DefaultSeries = "ADX";
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series,
            DataPointsEnum pointsType, bool all, string where)
        {
            var valuesCount = values.Count;
            var adxValues = values["ADX"];
            var adxPlus = values["PosDI"];
            var adxMinus = values["NegDI"];
            var ohlcv = new OhlcvDataPointEntity[series.Count];
            var listATR = new List<double>();
            var plusDM = 0.0;
            var minusDM = 0.0;
            var val = 0.0;
            var posDI = 0.0;
            var negDI = 0.0;
            var tr = 0.0;
            var trSmooth = 0.0;
            var posDMSmooth = 0.0;
            var negDMSmooth = 0.0;
            var tr_temp = 0.0;
            var posDMSmooth_temp = 0.0;
            var negDMSmooth_temp = 0.0;
            var curr = 0.0;
            var listADX = new List<double>();
            // For Period 14, k = 2 / 15 ≈ 0.133 and k1 ≈ 0.867, so each new figure moves a
            // smoothed value about 13% of the way toward itself.
            var k = 2.0 / (Period + 1);
            var k1 = 1 - k;
            // The copy targets a typed array, so every element of series has to be an
            // OhlcvDataPointEntity or the copy throws.
            series.CopyTo(ohlcv, 0);

            // The test needs more bars than Period; a NaN Period fails it and nothing is computed.
            if (adxValues.Count == 0 && Period < ohlcv.Length)
            {
                adxValues.Clear();
                adxPlus.Clear();
                adxMinus.Clear();
                try
                {
                    tr_temp = 0;
                    posDMSmooth_temp = 0;
                    negDMSmooth_temp = 0;

                    for (var i = 1; i < ohlcv.Length; i++)
                    {
                        var prevHigh = ohlcv[i - 1].High;
                        var high = ohlcv[i].High;
                        var prevLow = ohlcv[i - 1].Low;
                        var low = ohlcv[i].Low;
                        var prevClose = ohlcv[i - 1].Close;
                        var upMove = high - prevHigh;
                        plusDM = upMove > 0 ? upMove : 0;
                        var downMove = low - prevLow;
                        minusDM = downMove < 0 ? -downMove : 0;

                        // Only the larger of the two moves survives; on a tie both become 0, so
                        // that bar adds no directional movement.
                        if (plusDM == minusDM)
                        {
                            plusDM = minusDM = 0;
                        }
                        if (plusDM > minusDM)
                        {
                            minusDM = 0;
                        }
                        else
                        {
                            plusDM = 0;
                        }
                        //--- calculations
                        val = Math.Max(
                            Math.Max(Math.Abs(high - low), Math.Abs(high - prevClose)),
                            Math.Abs(low - prevClose));
                        // The first bar pair seeds the three smoothed values with raw figures, and
                        // each later bar blends in k of the new figure. tr holds smoothed +DM,
                        // posDMSmooth holds smoothed -DM and negDMSmooth holds smoothed true
                        // range.
                        if (i == 1)
                        {
                            tr = plusDM;
                            posDMSmooth = minusDM;
                            negDMSmooth = val;
                        }
                        else
                        {
                            tr = k1 * tr_temp + k * plusDM;
                            posDMSmooth = k1 * posDMSmooth_temp + k * minusDM;
                            negDMSmooth = k1 * negDMSmooth_temp + k * val;
                        }
                        tr_temp = tr;
                        posDMSmooth_temp = posDMSmooth;
                        negDMSmooth_temp = negDMSmooth;
                        // From bar Period on, each DI is 100 times its smoothed movement divided
                        // by the smoothed true range. A duplicate Identity makes SortedList.Add
                        // throw, which ends the pass.
                        if (i >= Period)
                        {
                            posDI = 100 * (tr / negDMSmooth);
                            adxPlus.Add(ohlcv[i].Identity, posDI);
                            negDI = 100 * (posDMSmooth / negDMSmooth);
                            adxMinus.Add(ohlcv[i].Identity, negDI);

                            // The first DX value seeds the ADX average, and later DX values are
                            // blended into the last stored value with the same k.
                            if (adxPlus.Count == 1)
                            {
                                curr = 100 * Math.Abs(posDI - negDI) / (posDI + negDI);
                            }
                            else
                            {
                                curr = k1*listADX[(int) (listADX.Count - 1)] +
                                       k*(100*Math.Abs(posDI - negDI)/(posDI + negDI));
                            }
                            listADX.Add(curr);
                            // ADX is written only once Period DI values exist. With Period 14, DI
                            // starts at i = 14 and the first ADX value lands at i = 27, so at
                            // least 28 bars are needed.
                            if (adxPlus.Count >= Period)
                            {
                                adxValues.Add(ohlcv[i].Identity, curr);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception ends the pass without being rethrown, and the series keep
                    // whatever was added before it.
                    var eMessage = e.Message;
                }
            }
            return 0;
        }

        /// <summary>
        /// Only ADX is drawn with true as its first argument and a Yellow color. A second call
        /// throws, because SortedList.Add rejects keys that already exist.
        /// </summary>
        public override void InitSeries(SortedList<string, SortedList<long, double>> points,
            SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("ADX", new SortedList<long, double>());
            points.Add("PosDI", new SortedList<long, double>());
            points.Add("NegDI", new SortedList<long, double>());
            drawing.Add("ADX", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
            drawing.Add("PosDI", new AdsSeriesDrawing(false, SeriesStyle.Line, new object[0]));
            drawing.Add("NegDI", new AdsSeriesDrawing(false, SeriesStyle.Line, new object[0]));
        }
    }
}
