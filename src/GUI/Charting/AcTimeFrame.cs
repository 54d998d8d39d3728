using Core;

namespace GUI.Charting
{
    /// <summary>
    /// A time frame (minutes; negative: seconds) shown by its name (M1, H1, ...).
    /// </summary>
    public class AcTimeFrame
    {
        public AcTimeFrame(int timeframe)
        {
            Timeframe = timeframe;
        }

        public int Timeframe { get; private set; }

        public override string ToString()
        {
            return Timeframe.ToTimeframeName();
        }
    }
}
