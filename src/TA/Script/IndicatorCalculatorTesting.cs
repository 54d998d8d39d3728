/*
 * Supplies indicator series to scripted strategy code during testing, backed by the indicator
 * definitions held in a ScriptedCode instance. Each named indicator method builds a text key from
 * the indicator name, the input's recorded name and its parameter values, hashes it, and passes
 * everything to STD_Indicator3. STD_Indicator3 returns the cached result for a known key.
 * Otherwise it finds or registers a matching definition, computes it on first registration and
 * wraps its calculated points. Cached results follow the script's current index, which is
 * refreshed on each cache hit, and ClearCalledIndicators drops the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;



namespace TA.Script
{
    public class IndicatorCalculatorTesting : IIndicatorCalculator
    {
        /// <summary>
        /// Source of indicator definitions, bar times and the current index; every result created
        /// here reads from it.
        /// </summary>
        ScriptedCode code;

        /// <summary>
        /// Results already handed out, keyed by the call's key. Entries are added only together
        /// with resultsCacheKeys, and ClearCalledIndicators drops both at once.
        /// </summary>
        private Dictionary<int, IndicatorResultTest> resultsCache = new Dictionary<int, IndicatorResultTest>();
        /// <summary>
        /// Mirrors the keys of resultsCache and is the set checked for a hit in STD_Indicator3.
        /// </summary>
        private HashSet<int> resultsCacheKeys = new HashSet<int>();
        /// <summary>
        /// Maps an input's hash code to the name it had when first used. Later calls reuse that
        /// stored name in key strings, and ClearCalledIndicators does not reset it.
        /// </summary>
        private Dictionary<int, string> inputNames=new Dictionary<int,string>();

        public IndicatorCalculatorTesting(ScriptedCode code)
        {
            this.code = code;
        }

        /// <summary>
        /// Starts with empty result caches, so the next call for any key builds a fresh result.
        /// Definitions already registered in code stay, so they are found rather than added again.
        /// </summary>
        public void ClearCalledIndicators()
        {

            this.resultsCache = new Dictionary<int, IndicatorResultTest>();
            this.resultsCacheKeys = new HashSet<int>();
        }

        /// <summary>
        /// Returns the result for a key, building it at most once per key between clears. On a miss
        /// it looks for a definition whose indicator is identical to algorithm and parameters and
        /// whose input stream name equals input.ToString(), and registers and computes one when
        /// none exists.
        /// </summary>
        public IndicatorResult STD_Indicator3(string algorithm, IInputSeries input, int key, params object[] parameters)
        {
            if (resultsCacheKeys.Contains(key))
            {
                IndicatorResultTest cached = resultsCache[key];
                // A hit returns the same object as earlier calls, so moving its CurrentIndex to
                // the script's present index also changes it for every holder of that reference.
                cached.CurrentIndex = code.CurrentIndex;
                return cached;
            }

            // When the input is itself an indicator result, its Default series name is passed on
            // registration; a plain input passes an empty string.
            string defSeria = string.Empty;
            IndicatorResult ir;
            if ((ir = input as IndicatorResult) != null)
                defSeria = ir.Default;

            List<AdsIndicatorDefinition> defs = code.Indicators.Where(x => x.Indicator.IsIdentical(algorithm, parameters) == IndicatorLocated.Equal 
                && x.InputStream.Name == input.ToString()).ToList();
            if (defs.Count == 0)
            {
                // Registers the definition with parameter count checking, then repeats the same
                // query to fetch it and runs its full calculation once. Definitions found by the
                // first query are used as they are, without recomputing.
                code.AddIndicatorWithCheckParametersCount(algorithm, input.ToString(), true, defSeria, parameters);
                defs = code.Indicators.Where(x => x.Indicator.IsIdentical(algorithm, parameters) == IndicatorLocated.Equal && x.InputStream.Name == input.ToString()).ToList();
                code.DoAllCalculationOfIndicator(defs[0]);
            }

            // When several definitions match, the first one in code.Indicators is used.
            AdsIndicatorDefinition definition = defs[0];
            IndicatorResultTest result = null;

            // The first key of CalculatedPoints is passed as the result's start, so the definition
            // must hold at least one calculated point; First throws on an empty collection.
            result = new IndicatorResultTest(definition.CalculatedPoints.Keys.First(),
                definition.CalculatedPoints, code.Times, code.CurrentIndex, definition);

            // The key was absent from resultsCacheKeys above, so this Add meets no duplicate and
            // both collections stay in step.
            resultsCache.Add(key, result);
            resultsCacheKeys.Add(key);

            return result;
        }

        /// <summary>
        /// Runs a user-defined indicator. parameters[0] must be the input series, and the cast
        /// throws otherwise; the rest are the indicator's own parameters.
        /// </summary>
        public IndicatorResult CustomIndicator(string name, params object[] parameters)
        {
            IInputSeries input = (IInputSeries)parameters[0];

            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            // The algorithm name is qualified with the users namespace, so a user indicator named
            // X is looked up as UsersNamespace.X.
            string fullName = ScriptedCode.UsersNamespace + "." + name;

            // Each remaining parameter is turned to text by AdsFuncParameter.ConvertToString and
            // joined with '|', so the key changes whenever the converted text of any parameter
            // changes.
            string parStr = String.Join("|", parameters.Skip(1).Select(p => AdsFuncParameter.ConvertToString(p)));

            // The key string is name, input name and parameter text joined with '|'. Only the
            // parameters after the input go to the definition lookup.
            return STD_Indicator3(fullName, input, (String.Join("|", fullName, inputNames[inputKey], parStr)).GetHashCode(), parameters.Skip(1).ToArray());
        }

        /// <summary>
        /// For an input first seen as 'Close' with period 14, the key string is 'ADX|Close|14', and
        /// its hash is the cache key. Each named wrapper below follows this pattern with its own
        /// name and parameter values.
        /// </summary>
        public IndicatorResult ADX(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            // The input's hash code identifies it, and its ToString is recorded only the first
            // time that hash is seen.
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("ADX", input, (String.Join("|", "ADX", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult ATR(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("ATR", input, (String.Join("|", "ATR", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult AO(IInputSeries input, AdsFuncParameter period1, AdsFuncParameter period2, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("AO", input, (String.Join("|", "AO", inputNames[inputKey], period1.Value.ToString(), period2.Value.ToString())).GetHashCode(), period1, period2);
        }

        public IndicatorResult BB(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("BB", input, (String.Join("|", "BB", inputNames[inputKey], period.Value.ToString(), deviation.Value.ToString())).GetHashCode(), period, deviation);
        }

        /// <summary>
        /// Uses 'BB' as both the algorithm name and the key prefix, so BOLLINGER and BB calls with
        /// equal input and parameters return the same cached result.
        /// </summary>
        public IndicatorResult BOLLINGER(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("BB", input, (String.Join("|", "BB", inputNames[inputKey], period.Value.ToString(), deviation.Value.ToString())).GetHashCode(), period, deviation);
        }

        public IndicatorResult CCI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("CCI", input, (String.Join("|", "CCI", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult EMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("EMA", input, (String.Join("|", "EMA", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult ENVELOPES(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("ENVELOPES", input, (String.Join("|", "ENVELOPES", inputNames[inputKey], period.Value.ToString(), deviation.Value.ToString())).GetHashCode(), period, deviation);
        }

        /// <summary>
        /// The three periods enter the key in the order fast, slow, signal, e.g.
        /// 'MACD|Close|12|26|9', so swapping two values gives a different key.
        /// </summary>
        public IndicatorResult MACD(IInputSeries input, AdsFuncParameter fast, AdsFuncParameter slow, AdsFuncParameter signal, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("MACD", input, (String.Join("|", "MACD", inputNames[inputKey], fast.Value.ToString(), slow.Value.ToString(), signal.Value.ToString())).GetHashCode(), fast, slow, signal);
        }

        public IndicatorResult MFI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("MFI", input, (String.Join("|", "MFI", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult MOMENTUM(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("MOMENTUM", input, (String.Join("|", "MOMENTUM", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult PSAR(IInputSeries input, AdsFuncParameter step, AdsFuncParameter max, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("PSAR", input, (String.Join("|", "PSAR", inputNames[inputKey], step.Value.ToString(), max.Value.ToString())).GetHashCode(), step, max);
        }

        public IndicatorResult ROC(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("ROC", input, (String.Join("|", "ROC", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult RSI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("RSI", input, (String.Join("|", "RSI", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult SMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("SMA", input, (String.Join("|", "SMA", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        public IndicatorResult SO(IInputSeries input, AdsFuncParameter k, AdsFuncParameter d, AdsFuncParameter signal, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("SO", input, (String.Join("|", "SO", inputNames[inputKey], k.Value.ToString(), d.Value.ToString(), signal.Value.ToString())).GetHashCode(), k, d, signal);
        }

        public IndicatorResult WMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("WMA", input, (String.Join("|", "WMA", inputNames[inputKey], period.Value.ToString())).GetHashCode(), period);
        }

        /// <summary>
        /// Takes no parameters, so the key is only 'Volume' plus the input name, and at most one
        /// result per input name is cached. The algorithm name passed is 'Volume', not upper case.
        /// </summary>
        public IndicatorResult VOLUME(IInputSeries input, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("Volume", input, (String.Join("|", "Volume", inputNames[inputKey])).GetHashCode());
        }

        /// <summary>
        /// Same shape as VOLUME, with 'OPEN_INTEREST' as both the algorithm name and the key
        /// prefix.
        /// </summary>
        public IndicatorResult OPEN_INTEREST(IInputSeries input, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("OPEN_INTEREST", input, (String.Join("|", "OPEN_INTEREST", inputNames[inputKey])).GetHashCode());
        }

        /// <summary>
        /// Passes index straight through as the cache key instead of a hashed key string. Any two
        /// Lib or LibPeriod calls with the same index therefore share one cached result, whatever
        /// the type or input.
        /// </summary>
        public IndicatorResult Lib(string type, IInputSeries input, int index = 0)
        {
            return STD_Indicator3(type, input, index);
        }

        /// <summary>
        /// As in Lib, index is the cache key, and the period is forwarded as the only indicator
        /// parameter.
        /// </summary>
        public IndicatorResult LibPeriod(string type, IInputSeries input, int index, AdsFuncParameter period)
        {
            return STD_Indicator3(type, input, index, period);
        }

        /// <summary>
        /// Only the level value distinguishes keys for one input, e.g. 'StrategyLevel|Close|100'.
        /// </summary>
        public IndicatorResult StrategyLevel(IInputSeries input, AdsFuncParameter level, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("StrategyLevel", input, (String.Join("|", "StrategyLevel", inputNames[inputKey], level.Value.ToString())).GetHashCode(), level);
        }

        /// <summary>
        /// All four ray points enter the key in the order start time, start value, end time, end
        /// value. They are also the parameter list matched against definitions.
        /// </summary>
        public IndicatorResult StrategyRay(IInputSeries input, AdsFuncParameter startTime, AdsFuncParameter startValue, AdsFuncParameter endTime, AdsFuncParameter endValue, int index = 0)
        {
            int inputKey = input.GetHashCode();
            if (!inputNames.ContainsKey(inputKey))
            {
                inputNames.Add(inputKey, input.ToString());
            }

            return STD_Indicator3("StrategyRay", input, (String.Join("|", "StrategyRay", inputNames[inputKey], startTime.Value.ToString(),
                startValue.Value.ToString(), endTime.Value.ToString(), endValue.Value.ToString())).GetHashCode(),
                startTime, startValue, endTime, endValue);
        }


    }
}
