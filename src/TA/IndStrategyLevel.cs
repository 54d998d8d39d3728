/*
 * Produces a flat line at a fixed Level on the parent axis, one point per input key. The level
 * comes from the first parameter; SetParameters, and SetRealParameter for index 0, both go through
 * ChangeParameters. Both Evaluate overloads fill the list only while it is empty and return Level.
 * A later change of Level is therefore not written into points already stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndStrategyLevel : IndicatorBase
    {
        public const string AlgoName = "StrategyLevel";
        public const string AlgoDescr = "Strategy Level";

        protected double Level;

        public IndStrategyLevel(params object[] parameters)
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
            Level = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN);
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            // Passes the single value as the whole parameter array, so ChangeParameters reads it
            // as parameters[0].
            if (index == 0)
                ChangeParameters(value);
        }

        public override double Evaluate(ref SortedList<long, double> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all)
        {
            // Only an empty list is filled. Stored keys match the input series keys at the time of
            // that first call.
            if (0 == values.Count)
            {
                for (int i = 0; i < series.Count; i++)
                {
                    values.Add(series.Keys[i], Level);
                }
            }

            return Level;
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            // Indexes by AlgoName, so InitSeries must have created that list.
            var points = values[AlgoName];
            // Additions made through the ref local go into the same list object held in the table.
            return Evaluate(ref points, series, pointsType, all);
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add(AlgoName, new SortedList<long, double>());
            drawing.Add(AlgoName, new AdsSeriesDrawing(true, SeriesStyle.Hidden, Color.Yellow));
        }

    }
}
