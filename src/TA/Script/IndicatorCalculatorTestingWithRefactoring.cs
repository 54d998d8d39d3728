/*
 * Computes indicator results for scripted code and caches each one under an integer key. The typed
 * indicator methods pass a fixed algorithm name to CallStdIndicator. That method builds the key
 * from the name, the input and the parameters, and hands off to STD_Indicator3. STD_Indicator3
 * returns a cached result when the stored definition still matches. Otherwise it finds a matching
 * definition in code.Indicators, or registers and fully calculates a new one, and caches the
 * result it wraps around that definition. ClearCalledIndicators resets the caches and also resets
 * the calculators of nested script-backed indicators.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TA.Script
{

    public class IndicatorCalculatorTestingWithRefactoring : IIndicatorCalculator
    {
        private readonly ScriptedCode code;
        /// <summary>
        /// Result per key; written only by STD_Indicator3, always together with resultsCacheKeys
        /// and resultsCacheDefs.
        /// </summary>
        private Dictionary<int, IndicatorResultTest> resultsCache = new Dictionary<int, IndicatorResultTest>();
        /// <summary>
        /// Keys present in the cache; STD_Indicator3 checks membership here before indexing the two
        /// dictionaries, so all three collections must be kept in step.
        /// </summary>
        private HashSet<int> resultsCacheKeys = new HashSet<int>();
        /// <summary>
        /// Definition behind each cached result, used to confirm that a key belongs to the
        /// requested algorithm, parameters and input.
        /// </summary>
        private Dictionary<int, AdsIndicatorDefinition> resultsCacheDefs = new Dictionary<int, AdsIndicatorDefinition>();
        /// <summary>
        /// Maps an input object's GetHashCode to the hash of its ToString text, recorded the first
        /// time that input is seen and reused afterwards; ClearCalledIndicators does not reset it.
        /// </summary>
        private readonly Dictionary<int, int> inputNames = new Dictionary<int, int>();


        public IndicatorCalculatorTestingWithRefactoring(ScriptedCode code)
        {
            this.code = code;
        }

        /// <summary>
        /// Replaces the three caches with fresh empty collections, then walks the definitions so
        /// that nested script-backed indicators clear their own caches too.
        /// </summary>
        public void ClearCalledIndicators()
        {
            resultsCache = new Dictionary<int, IndicatorResultTest>();
            resultsCacheKeys = new HashSet<int>();
            resultsCacheDefs = new Dictionary<int, AdsIndicatorDefinition>();
            // With no code or no definitions there is nothing nested to clear, but the caches
            // above have already been reset.
            if (code == null || code.Indicators == null)
            {
                return;
            }
            foreach (var def in code.Indicators)
            {
                // Only IndFromScript indicators with a non-null _Indicator carry a nested
                // calculator; all other definitions are skipped.
                if (def.Indicator is IndFromScript)
                {
                    var ind = def.Indicator as IndFromScript;
                    if (ind._Indicator != null)
                    {
                        ind._Indicator.ClearCalledIndicators();
                    }
                }
            }
        }

        /// <summary>
        /// Общий метод расчета значения индикатора
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="input"></param>
        /// <param name="key"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public IndicatorResult STD_Indicator3(string algorithm, IInputSeries input, int key, params object[] parameters)
        {
            // A key alone is not trusted, because different requests can hash to the same int. A
            // hit also needs the stored definition to match the algorithm, the parameters and the
            // input name. On a hit the same result object is returned, and only its CurrentIndex
            // is moved to the input's current position.
            if (resultsCacheKeys.Contains(key) &&
                resultsCacheDefs[key].Indicator.IsIdentical(algorithm, parameters) == IndicatorLocated.Equal &&
                resultsCacheDefs[key].InputStream.Name == input.ToString())
            {
                var resCacheRes = resultsCache[key];
                resCacheRes.CurrentIndex = code.GetCurrentIndex(input.Name);
                return resCacheRes;
            }
            // The default stays empty unless the input is itself an IndicatorResult, as with an
            // indicator of an indicator; its Default is then passed on when a new definition is
            // registered.
            string defaultValue = string.Empty;
            IndicatorResult indicatorInput = input as IndicatorResult;
            if (indicatorInput != null)
            {
                defaultValue = indicatorInput.Default;
            }
            // Uses the same matching test as the cache check: an Equal IsIdentical result and the
            // same input name.
            List<AdsIndicatorDefinition> defList = code.Indicators
                .Where(x => (x.Indicator.IsIdentical(algorithm, parameters) == IndicatorLocated.Equal) &&
                            (x.InputStream.Name == input.ToString())).ToList();

            // A new definition is registered and the search is repeated. defList[0] is read
            // without a check, so registration must produce a definition that this search finds.
            if (defList.Count == 0)
            {
                code.AddIndicatorWithCheckParametersCount(algorithm, input.ToString(), true, defaultValue, parameters);
                defList = code.Indicators
                    .Where(x => (x.Indicator.IsIdentical(algorithm, parameters) == IndicatorLocated.Equal) &&
                                (x.InputStream.Name == input.ToString())).ToList();
                // A newly added script-backed indicator is switched to test calculation before its
                // full calculation runs. Definitions that already existed are used as they are,
                // without recalculation.
                var curInd = defList[0].Indicator as IndFromScript;
                if (curInd != null)
                {
                    curInd._Indicator.SwitchToTestCalculation();
                }
                code.DoAllCalculationOfIndicator(defList[0]);

            }
            // When several definitions match, the first one is used.
            var def = defList[0];
            var result = default(IndicatorResultTest);
            // The first key of CalculatedPoints becomes the start point; Keys.First throws when
            // the definition has no calculated points.
            result = new IndicatorResultTest(
                def.CalculatedPoints.Keys.First(),
                def.CalculatedPoints,
                code.GetTimes(input.Name),
                code.GetCurrentIndex(input.Name),
                def);

            // A key that belongs to another definition is overwritten with this result.
            resultsCache[key] = result;
            // The definition is stored so that later hits can be checked against it.
            resultsCacheDefs[key] = def;
            // Adding a key that is already present leaves the set unchanged.
            resultsCacheKeys.Add(key);
            return result;
        }
        #region IIndicatorCalculator Members

        /// <summary>
        /// parameters[0] must be the input series and the remaining entries are the indicator
        /// parameters. The name is prefixed with ScriptedCode.UsersNamespace and a dot.
        /// </summary>
        public IndicatorResult CustomIndicator(string name, params object[] parameters)
        {
            string fullName = ScriptedCode.UsersNamespace + "." + name;
            return CallStdIndicator(parameters[0] as IInputSeries, 0, fullName, parameters.Skip(1).ToArray());
        }

        /// <summary>
        /// Общий метод расчета значения индикатора
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="name"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected IndicatorResult CallStdIndicator(IInputSeries input, int index, string name, params object[] parameters)
        {
            // The key is a 17/23 rolling hash over the name, the input's ToString hash and each
            // parameter hash, with int overflow wrapping in the default unchecked context. For
            // example, if those hashes were 1, 2 and 3: 17*23=391, +1=392; 392*23=9016, +2=9018;
            // 9018*23=207414, +3=207417.
            int hashCodeInp = input.GetHashCode();
            if (!inputNames.ContainsKey(hashCodeInp))
            {
                inputNames.Add(hashCodeInp, input.ToString().GetHashCode());
            }
            int key = 17;
            key = (key * 23) + name.GetHashCode();
            key = (key * 23) + inputNames[hashCodeInp];
            foreach (var param in parameters)
            {
                // For an AdsFuncParameter the hash of its Value is used, so separate parameter
                // objects with equal values give the same key. Any other argument uses its own
                // GetHashCode.
                var parameter = param as AdsFuncParameter;
                if (parameter != null)
                {
                    key = (key * 23) + parameter.Value.GetHashCode();
                }
                else
                {
                    key = (key * 23) + param.GetHashCode();
                }
            }


            // The original parameter objects, not their values, are passed on for the IsIdentical
            // comparison.
            return STD_Indicator3(name, input, key, parameters);
        }

        /// <summary>
        /// Each typed method passes a fixed algorithm name and its parameters in order. Changing
        /// that order changes both the key and the definition match.
        /// </summary>
        public IndicatorResult ADX(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "ADX", period);
        }

        public IndicatorResult ATR(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "ATR", period);
        }

        public IndicatorResult AO(IInputSeries input, AdsFuncParameter period1, AdsFuncParameter period2, int index = 0)
        {
            return CallStdIndicator(input, index, "AO", period1, period2);
        }

        public IndicatorResult BB(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            return CallStdIndicator(input, index, "BB", period, deviation);
        }

        /// <summary>
        /// Uses the name "BB", so BOLLINGER and BB share cached results and definitions for the
        /// same input and parameters.
        /// </summary>
        public IndicatorResult BOLLINGER(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            return CallStdIndicator(input, index, "BB", period, deviation);
        }

        public IndicatorResult CCI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "CCI", period);
        }

        public IndicatorResult EMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "EMA", period);
        }

        public IndicatorResult ENVELOPES(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0)
        {
            return CallStdIndicator(input, index, "ENVELOPES", period, deviation);
        }

        public IndicatorResult MACD(IInputSeries input, AdsFuncParameter fast, AdsFuncParameter slow, AdsFuncParameter signal, int index = 0)
        {
            return CallStdIndicator(input, index, "MACD", fast, slow, signal);
        }

        public IndicatorResult MFI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "MFI", period);
        }

        public IndicatorResult MOMENTUM(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "MOMENTUM", period);
        }

        public IndicatorResult PSAR(IInputSeries input, AdsFuncParameter step, AdsFuncParameter max, int index = 0)
        {
            return CallStdIndicator(input, index, "PSAR", step, max);
        }

        // Rate of change (скорость изменения)
        public IndicatorResult ROC(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "ROC", period);
        }

        // Relative strength index (относительная скорость выполнения)
        public IndicatorResult RSI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "RSI", period);
        }

        // Simple moving average (простое сглаживание)
        public IndicatorResult SMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "SMA", period);
        }

        // Stochastic oscillator
        public IndicatorResult SO(IInputSeries input, AdsFuncParameter k, AdsFuncParameter d, AdsFuncParameter signal, int index = 0)
        {
            return CallStdIndicator(input, index, "SO", k, d, signal);
        }

        // Weighted closes (средневзвешенная цена закрытия)
        public IndicatorResult WMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return CallStdIndicator(input, index, "WMA", period);
        }

        /// <summary>
        /// No parameters are passed, so the key depends only on the name "Volume" and the input.
        /// </summary>
        public IndicatorResult VOLUME(IInputSeries input, int index = 0)
        {
            return CallStdIndicator(input, index, "Volume");
        }

        public IndicatorResult OPEN_INTEREST(IInputSeries input, int index = 0)
        {
            return CallStdIndicator(input, index, "OPEN_INTEREST");
        }

        /// <summary>
        /// The caller supplies the algorithm name, and Lib and LibPeriod then follow the same
        /// caching path as the fixed names.
        /// </summary>
        public IndicatorResult Lib(string type, IInputSeries input, int index = 0)
        {
            return CallStdIndicator(input, index, type);
        }

        public IndicatorResult LibPeriod(string type, IInputSeries input, int index, AdsFuncParameter period)
        {
            return CallStdIndicator(input, index, type, period);
        }

        public IndicatorResult StrategyLevel(IInputSeries input, AdsFuncParameter level, int index = 0)
        {
            return CallStdIndicator(input, index, "StrategyLevel", level);
        }

        /// <summary>
        /// The four points of the ray enter the key and the match in the order startTime,
        /// startValue, endTime, endValue.
        /// </summary>
        public IndicatorResult StrategyRay(IInputSeries input, AdsFuncParameter startTime, AdsFuncParameter startValue, AdsFuncParameter endTime, AdsFuncParameter endValue, int index = 0)
        {
            return CallStdIndicator(input, index, "StrategyRay", startTime, startValue, endTime, endValue);
        }

        #endregion
    }
}
