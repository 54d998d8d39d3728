using Core;

namespace GUI.Charting
{
    /// <summary>
    /// Таймфрейм в виде, в каком его показывают окна (M1, H1, D ...): минуты, или секунды со знаком
    /// минус, как у входов стратегий.
    /// </summary>
    public class AcTimeFrame
    {
        private readonly int timeFrame;

        public AcTimeFrame(int timeFrame)
        {
            this.timeFrame = timeFrame;
        }

        public override string ToString()
        {
            string name = this.timeFrame.ToTimeframeName();
            return string.IsNullOrEmpty(name) ? this.timeFrame.ToString() : name;
        }
    }
}
