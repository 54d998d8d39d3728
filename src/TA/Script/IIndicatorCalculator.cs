/*
 * Contract for computing chart indicators by name. Each method takes an input series, the
 * indicator's settings as AdsFuncParameter values and a bar index, and returns an IndicatorResult.
 */
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;

namespace TA.Script
{
    public interface IIndicatorCalculator
    {
        void ClearCalledIndicators();

        /// <summary>
        /// Looks up an indicator by name; the number and kinds of parameters are not checked by
        /// this signature.
        /// </summary>
        IndicatorResult CustomIndicator(string name, params object[] parameters);

        /// <summary>
        /// In most methods the index defaults to 0 when it is not given.
        /// </summary>
        IndicatorResult ADX(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult ATR(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult AO(IInputSeries input, AdsFuncParameter period1, AdsFuncParameter period2, int index = 0);
        IndicatorResult BB(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0);
        IndicatorResult BOLLINGER(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0);
        IndicatorResult CCI(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult EMA(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult ENVELOPES(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation, int index = 0);
        IndicatorResult MACD(IInputSeries input, AdsFuncParameter fast, AdsFuncParameter slow, AdsFuncParameter signal, int index = 0);
        IndicatorResult MFI(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult MOMENTUM(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult PSAR(IInputSeries input, AdsFuncParameter step, AdsFuncParameter max, int index = 0);
        IndicatorResult ROC(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult RSI(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult SMA(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult SO(IInputSeries input, AdsFuncParameter k, AdsFuncParameter d, AdsFuncParameter signal, int index = 0);
        IndicatorResult WMA(IInputSeries input, AdsFuncParameter period, int index = 0);
        IndicatorResult VOLUME(IInputSeries input, int index = 0);
        IndicatorResult OPEN_INTEREST(IInputSeries input, int index = 0);
        /// <summary>
        /// Picks a library indicator by its type string and takes no settings; LibPeriod adds a
        /// period but must be given an index.
        /// </summary>
        IndicatorResult Lib(string type, IInputSeries input, int index = 0);
        IndicatorResult LibPeriod(string type, IInputSeries input, int index, AdsFuncParameter period);
        /// <summary>
        /// Unlike most methods here, StrategyLevel and StrategyRay have no default index.
        /// </summary>
        IndicatorResult StrategyLevel(IInputSeries input, AdsFuncParameter level, int index);

        /// <summary>
        /// Takes a ray's start and end, each as a time and a value.
        /// </summary>
        IndicatorResult StrategyRay(IInputSeries input, AdsFuncParameter startTime, AdsFuncParameter startValue, AdsFuncParameter endTime, AdsFuncParameter endValue, int index);

    }
}
