/*
 * Forwards each named indicator method to STD_Indicator2 with an algorithm name and its settings.
 * STD_Indicator2 looks first in a per-instance two-level cache, then in the script's Indicators
 * list, and adds and fully calculates a new indicator only when neither has a match. It then wraps
 * the definition in an IndicatorResult tied to the input's timeline and current bar. The cache and
 * the ScriptedCode given at construction are the only shared state, so repeated calls with the
 * same input and values return the same definition object until ClearCalledIndicators runs.
 */
using System.Collections.Generic;
using System.Linq;

namespace TA.Script
{ 
    /// <summary>
    /// Resolves indicator calls from script code to shared AdsIndicatorDefinition instances,
    /// creating and fully calculating each one on first use.
    /// </summary>
    public class IndicatorCalculatorStandart: IIndicatorCalculator 
    {
        /// <summary>
        /// The script whose Indicators list, timelines and current bar indexes are read and
        /// extended by every lookup.
        /// </summary>
        private ScriptedCode code;

        /// <summary>
        /// Cache keyed by algorithm name, then by the input and parameters key.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, AdsIndicatorDefinition>> CalledIndicators = new Dictionary<string, Dictionary<string, AdsIndicatorDefinition>>();

        /// <summary>
        /// Stores the script without checking it; the cache starts empty, so a null script fails on
        /// the first STD_Indicator2 call when it reaches this.code.Indicators.
        /// </summary>
        public IndicatorCalculatorStandart(ScriptedCode code)
        {
            this.code = code;
        }

        /// <summary>
        /// Only the cache is emptied. Definitions already added to the script stay there, so the
        /// next call finds them through the Indicators query and does not add or recalculate them.
        /// </summary>
        public void ClearCalledIndicators()
        {
            this.CalledIndicators.Clear();
        }

        /// <summary>
        /// Creates the inner dictionary the first time an algorithm is seen; a second indicator
        /// under the same algorithm and key replaces the earlier entry.
        /// </summary>
        private void AddCalledIndicators(AdsIndicatorDefinition indDef, string algorithm, string key)
        {
            if (!this.CalledIndicators.ContainsKey(algorithm))
            {
                this.CalledIndicators[algorithm] = new Dictionary<string, AdsIndicatorDefinition>();
            }

            this.CalledIndicators[algorithm][key] = indDef;
        }

        /// <summary>
        /// Returns null when the algorithm has no entry, and also when the key is missing, since
        /// TryGetValue leaves rslt at null.
        /// </summary>
        protected AdsIndicatorDefinition CheckIfCalled(string algorithm, string key)
        {
            AdsIndicatorDefinition rslt;
            Dictionary<string, AdsIndicatorDefinition> couple;
            if (this.CalledIndicators.TryGetValue(algorithm, out couple))
            { 
                couple.TryGetValue(key, out rslt);
                return rslt;
            }

            return null;
        }

        /// <summary>
        /// Resolution order is cache, then the script's list, then add and calculate. For
        /// SMA(close, 14) the algorithm is "SMA" and the key comes from close's name and the value
        /// 14, so a later SMA(close, 14) hits the cache.
        /// </summary>
        public IndicatorResult STD_Indicator2(string algorithm, IInputSeries input, int index, params object[] parameters)
        {
            IndicatorResult res = null;
            // The key joins the input name and parameter values, so the same indicator on another
            // input or with other settings gets its own entry.
            var key = IndicatorBase.InputAndParametersToString(input.ToString(), parameters);
            // When the input is itself an indicator result, its default stream name is handed to
            // the new indicator; for a plain series it stays empty.
            var defaultStream = string.Empty;
            var resultInput = input as IndicatorResult;
            if (resultInput != null)
            {
                defaultStream = resultInput.Default;
            }

            var foundInd = this.CheckIfCalled(algorithm, key);
            if (foundInd == null)
            {
                // Checks the code's own indicator list before adding, so an indicator already
                // declared in the script is reused rather than duplicated.
                var inds = this.code.Indicators.Where(x => (x.Indicator.IsIdentical(algorithm, parameters) == IndicatorLocated.Equal) && (x.InputStream.Name == input.ToString())).ToList();
                if (inds.Count == 0)
                {
                    this.code.AddIndicatorWithCheckParametersCount(algorithm, input.ToString(), true, defaultStream, parameters);
                    // The same query runs again because the add does not return the new entry, and
                    // the result has to come from the script's list.
                    inds = this.code.Indicators.Where(x => (x.Indicator.IsIdentical(algorithm, parameters) == IndicatorLocated.Equal) && (x.InputStream.Name == input.ToString())).ToList();
                    // A newly added indicator is calculated over the whole history at once, before
                    // its first result is read.
                    this.code.DoAllCalculationOfIndicator(inds[0]);
                }

                // Assumes the add above produced a match; if it did not, inds[0] throws.
                foundInd = inds[0];
                // Only a definition found or created here enters the cache, so later calls with
                // this key skip the script query.
                this.AddCalledIndicators(foundInd, algorithm, key);
            }

            if (foundInd != null)
            {
                // The input's Name picks the timeline and current bar, while the cache key and the
                // script query use input.ToString().
                string order = input.Name;
                // The result exposes the first calculated stream as the default, along with the
                // timeline and current bar of the input.
                res = new IndicatorResult(
                    foundInd.CalculatedPoints.Keys.First(), 
                    foundInd.CalculatedPoints, 
                    this.code.GetTimes(order), 
                    this.code.GetCurrentIndex(order),
                    foundInd);
            }

            return res;
        }

        /// <summary>
        /// An empty parameters array or a first element that is not an IInputSeries throws before
        /// any lookup. For CustomIndicator("MyInd", close, 5) the algorithm becomes UsersNamespace
        /// + ".MyInd" with settings [5].
        /// </summary>
        public IndicatorResult CustomIndicator(string name, params object[] parameters)
        {
            // The first parameter must be the input series; the rest are the indicator settings.
            // The algorithm name is prefixed with the user namespace.
            return STD_Indicator2(
                ScriptedCode.UsersNamespace + "." + name, 
                (IInputSeries)parameters[0], 
                0, 
                parameters.Skip(1).Select(p => p).ToArray());
        }

        /// <summary>
        /// Each wrapper passes its settings in declared order, and that order feeds the cache key
        /// and the script match, so the same values in another order resolve to a different
        /// indicator.
        /// </summary>
        public IndicatorResult ADX(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("ADX", input, index, period);
        }

        public IndicatorResult ATR(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("ATR", input, index, period);
        }

        public IndicatorResult AO(IInputSeries input, AdsFuncParameter period1, AdsFuncParameter period2, int index = 0)
        {
            return STD_Indicator2("AO", input, index, period1, period2);
        }

        public IndicatorResult BB(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            return STD_Indicator2("BB", input, index, period, deviation);
        }

        /// <summary>
        /// Alias of BB that uses the same calculation and the same cache entry.
        /// </summary>
        public IndicatorResult BOLLINGER(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            return STD_Indicator2("BB", input, index, period, deviation);
        }

        public IndicatorResult CCI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("CCI", input, index, period);
        }

        public IndicatorResult EMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("EMA", input, index, period);
        }

        public IndicatorResult ENVELOPES(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            return STD_Indicator2("ENVELOPES", input, index, period, deviation);
        }

        public IndicatorResult MACD(IInputSeries input, AdsFuncParameter fast, AdsFuncParameter slow, AdsFuncParameter signal, int index = 0)
        {
            return STD_Indicator2("MACD", input, index, fast, slow, signal);
        }

        public IndicatorResult MFI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("MFI", input, index, period);
        }

        public IndicatorResult MOMENTUM(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("MOMENTUM", input, index, period);
        }

        public IndicatorResult PSAR(IInputSeries input, AdsFuncParameter step, AdsFuncParameter max, int index = 0)
        {
            return STD_Indicator2("PSAR", input, index, step, max);
        }

        public IndicatorResult ROC(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("ROC", input, index, period);
        }

        public IndicatorResult RSI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("RSI", input, index, period);
        }

        public IndicatorResult SMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("SMA", input, index, period);
        }

        public IndicatorResult SO(IInputSeries input, AdsFuncParameter k, AdsFuncParameter d, AdsFuncParameter signal, int index = 0)
        {
            return STD_Indicator2("SO", input, index, k, d, signal);
        }

        public IndicatorResult WMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return STD_Indicator2("WMA", input, index, period);
        }

        /// <summary>
        /// Passes no settings, so the cache key depends only on the input, and every call on one
        /// input shares a single entry.
        /// </summary>
        public IndicatorResult VOLUME(IInputSeries input, int index = 0)
        {
            return STD_Indicator2("Volume", input, index);
        }

        public IndicatorResult OPEN_INTEREST(IInputSeries input, int index = 0)
        {
            return STD_Indicator2("OPEN_INTEREST", input, index);
        }

        /// <summary>
        /// Lets the caller supply the algorithm name directly; LibPeriod takes index before period
        /// because the required period cannot follow an optional argument.
        /// </summary>
        public IndicatorResult Lib(string type, IInputSeries input, int index = 0)
        {
            return STD_Indicator2(type, input, index);
        }

        public IndicatorResult LibPeriod(string type, IInputSeries input, int index, AdsFuncParameter period)
        {
            return STD_Indicator2(type, input, index, period);
        }

        public IndicatorResult StrategyLevel(IInputSeries input, AdsFuncParameter level, int index = 0)
        {
            return STD_Indicator2("StrategyLevel", input, index, level);
        }

        /// <summary>
        /// Unlike the other wrappers, index has no default here, so callers must always pass it.
        /// </summary>
        public IndicatorResult StrategyRay(IInputSeries input, AdsFuncParameter startTime, AdsFuncParameter startValue, AdsFuncParameter endTime, AdsFuncParameter endValue, int index)
        {
            return STD_Indicator2("StrategyRay", input, index, startTime, startValue, endTime, endValue);
        }
    }
}
