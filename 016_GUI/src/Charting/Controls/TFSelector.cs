using System;
using System.Windows.Forms;

namespace GUI.Charting.Controls
{
    /// <summary>
    /// Селектор таймфрейма для выпадающего окошка (источники данных мастера стратегии): кнопки
    /// таймфреймов FrameSelector; нажатие кнопки сообщает ValueChanged, TimeFrame — выбранный
    /// таймфрейм.
    /// </summary>
    public class TFSelector : FrameSelector
    {
        public event EventHandler ValueChanged;

        public TFSelector()
        {
            // FrameSelector подписался на нажатия раньше, так что TimeFrame здесь уже новый.
            this.SubscribeButtons(this);
        }

        private void SubscribeButtons(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is DevExpress.XtraEditors.CheckButton)
                {
                    control.Click += this.TimeFrameButton_Click;
                }
                else
                {
                    this.SubscribeButtons(control);
                }
            }
        }

        private void TimeFrameButton_Click(object sender, EventArgs e)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, EventArgs.Empty);
            }
        }
    }
}
