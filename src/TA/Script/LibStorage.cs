/*
 * Exposes library indicators as methods. Each one forwards to the wrapped calculator's Lib call
 * with a fixed "LIB." key, the input series and the index, while STD goes through LibPeriod and
 * also passes a period.
 */
namespace TA.Script
{
    public class LibStorage
    {
        IIndicatorCalculator _code;

        public  LibStorage(IIndicatorCalculator code)
        {
            _code = code;
        }
        public TA.Script.IndicatorResult TP(IInputSeries input, int index = 0)
        {
            return _code.Lib("LIB.TP", input, index);
        }

        public TA.Script.IndicatorResult MID(IInputSeries input, int index = 0)
        {
            return _code.Lib("LIB.MID", input, index);
        }

        public TA.Script.IndicatorResult TR(IInputSeries input, int index = 0)
        {
            return _code.Lib("LIB.TR", input, index);
        }

        /// <summary>
        /// The calculator receives the index before the period, the reverse of this method's
        /// parameter order.
        /// </summary>
        public TA.Script.IndicatorResult STD(IInputSeries input, AdsFuncParameter period, int index = 0)
            {
                return  _code.LibPeriod("LIB.STD", input, index, period);
            }
        }
}
