/*
 * Gives scripts a bar-relative view of computed indicator series. Values are stored per series
 * name and keyed by bar time in seconds. A bar offset counted back from CurrentIndex is turned
 * into a time through the times list. Reads return NaN for anything missing, while writes only
 * overwrite existing points and throw otherwise. The string indexer returns another view over the
 * same storage with a different default series. The test subclass keeps Dictionary copies and
 * precomputed seconds for its lookups, and its writes update both stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
namespace TA.Script
{
    public class IndicatorResult : IInputSeries
    {
        #region Fields

        #region Public

        /// <summary>
        /// Name of the series used by the int and double indexers, by the conversion to double and
        /// by ToString; Name returns it.
        /// </summary>
        public string Default;
        #endregion

        #region Protected

        /// <summary>
        /// Maps each series name to its points, and each inner list maps a bar time in seconds to a
        /// value. The string indexer passes this same instance to every view it creates.
        /// </summary>
        protected SortedList<string, SortedList<long, double>> calculatedPoints;
        /// <summary>
        /// Bar times by position. IndexIsCorrect checks a position against this count, and GetValue
        /// and SetValue convert the chosen entry to seconds to find a point.
        /// </summary>
        protected IList<DateTime> times;
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Position in times of the bar treated as offset 0.
        /// </summary>
        public int CurrentIndex { get; set; }

        public string Name => Default;
        #endregion

        public IndicatorResult(string def, SortedList<string, SortedList<long, double>> points, IList<DateTime> times, int index, IConditionable input)
        {
            Default = def;
            calculatedPoints = points;
            this.times = times;
            CurrentIndex = index;
            InputSeries = input;
        }

        /// <summary>
        /// Reads the default series at the current bar, offset 0.
        /// </summary>
        public static implicit operator double(IndicatorResult value)
        {
            return value.GetValue(value.Default);
        }


        #region Indexers

        public double this[int index]
        {
            get => GetValue(Default, index);
            set => SetValue(Default, value, index);
        }

        /// <summary>
        /// The double is cast to int, which drops the fraction toward zero, so 1.9 reads offset 1.
        /// </summary>
        public double this[double index]
        {
            get => GetValue(Default, (int)index);
            set => SetValue(Default, value, (int)index);
        }

        public bool IndexIsCorrect(int index)
        {
            return index < times.Count && index >= 0;
        }
        #endregion
        

        #region Get/Set

        public virtual double GetValue(string series, int index = 0)
        {
            var value = double.NaN;
            // The sign of index is dropped, so 3 and -3 both mean three bars back; with
            // CurrentIndex 10 either gives position 7.
            var i = CurrentIndex - Math.Abs(index);

            if (IndexIsCorrect(i))
            {
                var time = DataPoint.SecondsFromDateTime(times[i]);
                // A missing series and a bar time with no point both give NaN; without this, a
                // failed TryGetValue would leave value at 0.
                if (!calculatedPoints.TryGetValue(series, out SortedList<long, double> s) || !s.TryGetValue(time, out value))
                    value = double.NaN;
            }

            return value;
        }

        /// <summary>
        /// Only replaces a value already present at that bar time and never adds a point. Every
        /// failing case throws ArgumentOutOfRangeException, so any call that returns gives true.
        /// </summary>
        public virtual bool SetValue(string series, double value, int index = 0)
        {
            var retVal = false;
            var i = CurrentIndex - Math.Abs(index);

            if (IndexIsCorrect(i))
            {
                var time = DataPoint.SecondsFromDateTime(times[i]);

                if (calculatedPoints.TryGetValue(series, out SortedList<long, double> s))
                {
                    if (s.ContainsKey(time))
                    {
                        s[time] = value;
                        retVal = true;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("Time", string.Format("Недопустимое значение индекса {0} для ряда: {1}", index, series));
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("SeriesName", string.Format("Недопустимое значение имени ряда: {0}", series));
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("Index", string.Format("Недопустимое значение индекса: {0}", index));
            }
            return retVal;
        }
        #endregion

        #region Additional

        /// <summary>
        /// The new view shares calculatedPoints, times and CurrentIndex by reference, so writes
        /// through it change the same series; only the default name differs.
        /// </summary>
        public virtual IndicatorResult this[string stream] => new IndicatorResult(stream, calculatedPoints, times, CurrentIndex, InputSeries);

        public List<SimplePoint> GetLastValues(string stream, int count)
        {
            List<SimplePoint> res = null;

            if (calculatedPoints.TryGetValue(stream, out var series))
            {
                // SortedList enumerates in key order, so this keeps the latest count times; for
                // example, 5 points with count 2 skips 3 and returns the last 2. An unknown stream
                // gives null rather than an empty list.
                res = series.Skip(Math.Max(0, series.Count() - count)).Select(p => new SimplePoint { X = p.Key, Y = p.Value }).ToList();
            }
            return res;
        }

        #endregion

        public IConditionable InputSeries { get; set; }

        public override string ToString()
        {
            string retVal = InputSeries.GetAsConditionPart(null);
            // The default series name is appended after a dot only when one is set; otherwise the
            // input's condition text is returned alone.
            if (!string.IsNullOrEmpty(Default))
                retVal = String.Join(".", retVal, Default);
            return retVal;
        }
    }


    public class IndicatorResultTest : IndicatorResult
    {
        #region Не Recalc версия
        // Для увеличения производительности при тестировании:
        // 1. заменяем DataPoint.SecondsFromDateTime(times[i]) на IList<long>
        // 2. значения дублируются в Dictionary

        readonly Dictionary<string, Dictionary<long, double>> calculatedPointsDic;
        /// <summary>
        /// Every entry of times converted to seconds once, in the same order, so position i yields
        /// the same key the base class computes on each call.
        /// </summary>
        readonly IList<long> timesLong;

        public IndicatorResultTest(string def, SortedList<string, SortedList<long, double>> points, IList<DateTime> times, int index, IConditionable input) :
            base(def, points, times, index, input)
        {
            // Each series is copied into its own Dictionary, and GetValue reads only these copies.
            // They match calculatedPoints only for writes made through this class's SetValue.
            calculatedPointsDic = new Dictionary<string, Dictionary<long, double>>();
            foreach (string k in points.Keys)
                calculatedPointsDic.Add(k, new Dictionary<long, double>(points[k]));

            timesLong = new List<long>();
            foreach (DateTime t in times)
                timesLong.Add(DataPoint.SecondsFromDateTime(t));
        }

        public IndicatorResultTest(string def, SortedList<string, SortedList<long, double>> points, IList<DateTime> times, int index, IConditionable input, Dictionary<string, Dictionary<long, double>> calculatedPointsDic, IList<long> timesLong) :
            base(def, points, times, index, input)
        {
            // Reuses caches built by another instance instead of copying again; the string indexer
            // passes them so all its views share one set.
            this.calculatedPointsDic = calculatedPointsDic;
            this.timesLong = timesLong;
        }

        public override double GetValue(string series, int index = 0)
        {
            // Unlike the base class, an unknown series returns NaN before the bar position is
            // checked.
            if (!calculatedPointsDic.ContainsKey(series)) return double.NaN;

            var i = CurrentIndex - Math.Abs(index);

            if (IndexIsCorrect(i))
            {
                var time = timesLong[i];
                if (calculatedPointsDic[series].ContainsKey(time))
                    return calculatedPointsDic[series][time];
            }

            return double.NaN;
        }

        public override bool SetValue(string series, double value, int index = 0)
        {
            var retVal = false;
            var i = CurrentIndex - Math.Abs(index);

            if (IndexIsCorrect(i))
            {
                var time = timesLong[i];

                if (calculatedPoints.TryGetValue(series, out SortedList<long, double> s))
                {
                    if (s.ContainsKey(time))
                    {
                        s[time] = value;
                        // Both stores are written so that later reads from the Dictionary copy see
                        // the new value.
                        calculatedPointsDic[series][time] = value;
                        retVal = true;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("Time", string.Format("Недопустимое значение индекса {0} для ряда: {1}", index, series));
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("SeriesName", string.Format("Недопустимое значение имени ряда: {0}", series));
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("Index", string.Format("Недопустимое значение индекса: {0}", index));
            }
            return retVal;
        }

        public override IndicatorResult this[string stream] => new IndicatorResultTest(stream, calculatedPoints, times, CurrentIndex, InputSeries, calculatedPointsDic, timesLong);
    }

    #endregion

}
