using System;

namespace GUI.Charting.Controls
{
    /// <summary>
    /// Селектор таймфрейма для выпадающего окошка (источники данных мастера стратегии): кнопки
    /// таймфреймов FrameSelector; выбор кнопки сообщает ValueChanged, TimeFrame — выбранный
    /// таймфрейм.
    /// </summary>
    public class TFSelector : FrameSelector
    {
        public event EventHandler ValueChanged;

        public TFSelector()
        {
            this.ReadyToClose = (sender, e) =>
            {
                if (this.ValueChanged != null)
                {
                    this.ValueChanged(this, EventArgs.Empty);
                }
            };
        }
    }
}
