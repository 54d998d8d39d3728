/*
 * Keeps the series a script reads from, per input name: raw points in Inputs, candles ordered by
 * Identity, and one double series per OhlcvStreams name under the key "<input>.<name>". It also
 * keeps flat Candles and Doubles lists and free-form Streams. AddInput, InitInput or InitPoints
 * must create an input's entries before AddPoint or InitCandles fill them, because those methods
 * index the dictionaries directly. GetCandles and GetDoubles read the same dictionaries, and
 * whether Candles or Doubles hold anything decides which fallback names they try.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace TA.Script
{
    public class AccessToInputs
    {
        // вводные
        public ConcurrentDictionary<string, Dictionary<long, DataPoint>> Inputs = new ConcurrentDictionary<string, Dictionary<long, DataPoint>>();

        // служебные
        private Dictionary<string, SortedList<long, double>> InputsDoubles = new Dictionary<string, SortedList<long, double>>();
        /// <summary>
        /// Candles per input keyed by Identity; unlike Inputs, a repeated Identity keeps the first
        /// point here.
        /// </summary>
        private Dictionary<string, SortedList<long, DataPoint>> InputsCandles = new Dictionary<string, SortedList<long, DataPoint>>();

        public Dictionary<string, SortedList<long, double>> Streams = new Dictionary<string, SortedList<long, double>>();

        /// <summary>
        /// AddInput sets this to the first name added while no candle series exist; the getters use
        /// it as the fallback input and as a key prefix.
        /// </summary>
        public string DefaultInput = "Input";
        public List<OhlcvDataPointEntity> Candles = new List<OhlcvDataPointEntity>();
        public List<double> Doubles = new List<double>();

        /// <summary>
        /// Every GetCandles call reuses this buffer, so the next call clears and refills a list
        /// returned earlier.
        /// </summary>
        List<DataPoint> _candles = new List<DataPoint>();

        public void AddInput(string name)
        {
            if (InputsCandles.Count == 0)
            {
                DefaultInput = name;
            }

            // Unlike InitInput, an existing input is reset here: its candle series and each of its
            // field series are replaced by empty ones, while Inputs is not touched.
            if (!InputsCandles.ContainsKey(name))
                InputsCandles.Add(name,
                    new SortedList<long, DataPoint>());
            else
                InputsCandles[name] = new SortedList<long, DataPoint>();


            foreach (var streamName in Enum.GetNames(typeof(OhlcvStreams)))
            {
                if (!InputsDoubles.ContainsKey(name + "." + streamName))
                    InputsDoubles.Add(name + "." + streamName,
                        new SortedList<long, double>());
                else
                    InputsDoubles[name + "." + streamName] = new SortedList<long, double>();
            }
        }

        public void InitInput(string inputName, DataPointsEnum type)
        {
            // Only OHLCV inputs get series; other types create nothing, and existing series are
            // kept as they are.
            if (type == DataPointsEnum.OHLCV)
            {
                if (!InputsCandles.ContainsKey(inputName))
                    InputsCandles.Add(inputName,
                        new SortedList<long, DataPoint>());

                foreach (var streamName in Enum.GetNames(typeof(OhlcvStreams)))
                {
                    if (!InputsDoubles.ContainsKey(inputName + "." + streamName))
                        InputsDoubles.Add(inputName + "." + streamName,
                            new SortedList<long, double>());
                }
            }
        }

        public void AddPoint(string inputName, OhlcvDataPointEntity ohlcv)
        {
            // Inputs[inputName] must already exist, from InitPoints, or the indexer throws
            // KeyNotFoundException; a repeated Identity replaces the stored point.
            if (!Inputs[inputName].ContainsKey(ohlcv.Identity))
            {
                Inputs[inputName].Add(ohlcv.Identity, ohlcv);
            }
            else
            {
                Inputs[inputName][ohlcv.Identity] = ohlcv;
            }

            // A repeated Identity is skipped for the candle and field series, so they keep the
            // first point, while Candles below still gets the point from every call.
            if (!InputsCandles[inputName].ContainsKey(ohlcv.Identity))
            {
                InputsCandles[inputName].Add(ohlcv.Identity, ohlcv);

                // Fills the OhlcvStreams fields, matching the series created from OhlcvStreams.
                var names = Enum.GetNames(typeof(OhlcvStreams));
                foreach (var n in names)
                {
                    InputsDoubles[inputName + "." + n].Add(ohlcv.Identity, ohlcv[n]);
                }
            }

            Candles.Add(ohlcv);
        }

        public List<DataPoint> GetCandles(string inputName, int historyCount)
        {
            _candles.Clear();

            IEnumerable<DataPoint> inputSource = null;
            if (Candles.Count > 0)
            {
                // Once candles are loaded, the named input is read, or the default input when the
                // name has no candle series.
                SortedList<long, DataPoint> loaded = null;
                if (InputsCandles.TryGetValue(inputName, out loaded) || InputsCandles.TryGetValue(DefaultInput, out loaded))
                {
                    inputSource = loaded.Values;
                }
            }
            else
            {
                SortedList<long, DataPoint> tmp = null;
                if (InputsCandles.TryGetValue(inputName, out tmp))
                {
                    inputSource = tmp.Values;
                }
            }

            if (inputSource != null)
            {
                foreach (var val in inputSource)
                {
                    _candles.Add(val);
                    // Keeps only the last historyCount candles: with 5 candles and historyCount 3,
                    // the first two are dropped as later ones arrive; zero or less keeps all. An
                    // unknown name gives an empty list.
                    if (_candles.Count > historyCount && historyCount > 0)
                    {
                        _candles.RemoveAt(0);
                    }
                }
            }

            return _candles;
        }

        public SortedList<long, double> GetDoubles(string inputName, int historyCount)
        {
            var hName = inputName;

            SortedList<long, double> ret = null;

            // Lookup order is Streams by exact name; then, when InitDoubles has loaded Doubles,
            // the name or else the "Input" series; otherwise the name as a full key, then
            // DefaultInput plus "." plus the name, so "X" with DefaultInput "Input" tries
            // "Input.X". The result is null when nothing matches, and it is the stored list
            // itself, so changes to it change this object.
            if (Streams.ContainsKey(inputName))
            {
                ret = Streams[inputName];
            }
            else if (Doubles.Count > 0)
            {
                // Looks up the requested name as a series key, else the "Input" series set by
                // InitDoubles.
                if (!InputsDoubles.TryGetValue(inputName, out ret))
                {
                    InputsDoubles.TryGetValue("Input", out ret);
                }
            }
            else
            {
                if (!InputsDoubles.TryGetValue(hName, out ret))
                {
                    hName = DefaultInput + "." + inputName;
                    InputsDoubles.TryGetValue(hName, out ret);
                }
            }
            return ret;
        }

        /// <summary>
        /// Creates an empty Inputs entry for the name when it is missing, then creates the OHLCV
        /// series through InitInput.
        /// </summary>
        public void InitPoints(string inputName, LinkedList<DataPoint> points, DataPointsEnum type, bool clear)
        {
            if (!Inputs.ContainsKey(inputName))
            {
                Inputs.TryAdd(inputName, new Dictionary<long, DataPoint>());
            }

            InitInput(inputName, type);
        }

        public void InitCandles(string inputName, LinkedList<DataPoint> points)
        {
            // Candles is one list for all inputs, so loading one input's candles drops every other
            // input's entries from it.
            Candles.Clear();


            InitInput(inputName, DataPointsEnum.OHLCV);

            InputsCandles[inputName].Clear();
            foreach (var name in Enum.GetNames(typeof(OhlcvStreams)))
            {
                InputsDoubles[inputName + "." + name].Clear();
            }

            // Every point must be an OhlcvDataPointEntity and Identity values must be unique,
            // since SortedList.Add throws ArgumentException on a repeated key.
            foreach (var point in points)
            {
                Candles.Add(point as OhlcvDataPointEntity);

                InputsCandles[inputName].Add(point.Identity, point);
                foreach (var name in Enum.GetNames(typeof(OhlcvStreams)))
                {
                    InputsDoubles[inputName + "." + name].Add(point.Identity, (point as OhlcvDataPointEntity)[name]);
                }
            }
        }

        /// <summary>
        /// Replaces the "Input" series and Doubles with a copy of points; the keys come from a
        /// SortedList, so they are unique and Add cannot fail on a duplicate.
        /// </summary>
        public void InitDoubles(SortedList<long, double> points)
        {
            if (!InputsDoubles.ContainsKey("Input"))
            {
                InputsDoubles.Add("Input", new SortedList<long, double>());
            }

            InputsDoubles["Input"].Clear();
            Doubles.Clear();

            foreach (var point in points)
            {
                Doubles.Add(point.Value);
                InputsDoubles["Input"].Add(point.Key, point.Value);
            }
        }

        public void Add2Stream(string name, DateTime time, double? val)
        {
            // Null values are ignored. Streams[name] must already exist, because nothing in this
            // class adds entries; a second value for the same second overwrites the first.
            if (val != null)
            {
                var t = DataPoint.SecondsFromDateTime(time);
                if (Streams[name].ContainsKey(t))
                {
                    Streams[name][t] = val.Value;
                }
                else
                {
                    Streams[name].Add(t, val.Value);
                }
            }
        }
    }


}
