using System;
using GUI.Charting.Controls;

namespace GUI.MAT
{
    /// <summary>
    /// The time frame picker of a drop-down (the robot's data sources): the time frame buttons
    /// panel, which tells the choice through ValueChanged. The drop-down hides it, so the panel
    /// stays shown inside it.
    /// </summary>
    public class TFSelector : TimeFramesPanel
    {
        public event EventHandler ValueChanged;

        public TFSelector()
        {
            OnTimeFrameSelected += timeframe =>
            {
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            };
        }

        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(true);
        }
    }
}
