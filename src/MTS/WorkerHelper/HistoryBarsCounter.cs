/*
 * Works out how many history bars to load: the largest parameter value times its multiplier, kept
 * between 400 and 2000 bars.
 */
using TA.Script;

namespace MTS.WorkerHelper {

    public class HistoryBarsCounter {

        const int MinimumBarsCount = 400;
        const int MaximumBarsCount = 2000;

        public static int GetHistoryBarsCount(FuncParametersCollection funcParametersCollection) {
            int barsCount = MinimumBarsCount;
            // Null or empty collections get the 400-bar minimum.
            if (funcParametersCollection == null || funcParametersCollection.Count == 0) {
                return barsCount;
            }
            double multiplier;
            double bars;
            foreach (AdsFuncParameter parameter in funcParametersCollection) {
                multiplier = System.Math.Abs(parameter.multiplier);
                // Multipliers under 1 in magnitude count as 1.
                if (multiplier < 1) {
                    multiplier = 1;
                }
                bars = parameter.Value * multiplier;
                if (bars > MaximumBarsCount) {
                    bars = MaximumBarsCount;
                }
                if (bars > barsCount) {
                    // Truncates the scaled value; for example, value 150 with multiplier 3.5 gives
                    // 525 bars.
                    barsCount = (int)bars;
                }
            }
            return barsCount;
        }

    }

}
