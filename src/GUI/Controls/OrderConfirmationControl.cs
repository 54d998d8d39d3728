using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SELRABEX.Common.Helpers;

namespace GUI.Controls
{
    /// <summary>
    /// Confirmation panel of an order price change: the old price, the new price in an editor that
    /// steps by the instrument's price step, and OK / Cancel. The host decides what OK and Cancel do
    /// through DoOk and DoClose.
    /// </summary>
    public class OrderConfirmationControl : XtraUserControl
    {
        public Action DoOk;
        public Action DoClose;

        internal LabelControl lOldPrice;
        internal LabelControl lNewPrice;
        internal LabelControl lOldPriceValue;
        internal ADSpinEdit EPrice2;
        internal SimpleButton buttonOk;
        internal SimpleButton buttonCancel;

        public OrderConfirmationControl()
        {
            InitializeComponent();
            buttonOk.Click += (s, e) => DoOk?.Invoke();
            buttonCancel.Click += (s, e) => DoClose?.Invoke();
        }

        /// <summary>
        /// The editor steps by the price step and shows as many decimals as the step has.
        /// </summary>
        public void SetPriceStep(double stepPrice)
        {
            if (stepPrice <= 0)
                return;
            EPrice2.Properties.Increment = (decimal)stepPrice;
            EPrice2.DecimalPlaces = Math.Max(0, ADUtils.GetDecimals(stepPrice));
        }

        /// <summary>
        /// Shows the old price and puts the new one, rounded to the step, in the editor.
        /// </summary>
        public void Init(double oldPrice, double newPrice, double stepPrice)
        {
            string format = "F" + EPrice2.DecimalPlaces;
            lOldPriceValue.Text = oldPrice.ToString(format);
            double price = stepPrice > 0 ? ADUtils.Round(newPrice, stepPrice) : newPrice;
            EPrice2.Minimum = 0;
            EPrice2.Maximum = decimal.MaxValue;
            EPrice2.Value = (decimal)price;
        }

        private void InitializeComponent()
        {
            lOldPrice = new LabelControl { Text = "Старая цена", Location = new Point(8, 10), Size = new Size(80, 13) };
            lOldPriceValue = new LabelControl { Location = new Point(115, 10), Size = new Size(85, 13) };
            lNewPrice = new LabelControl { Text = "Новая цена", Location = new Point(8, 40), Size = new Size(80, 13) };
            EPrice2 = new ADSpinEdit { Location = new Point(115, 37), Size = new Size(85, 20), NeedSelectAll = true };
            EPrice2.Properties.IsFloatValue = true;
            buttonOk = new SimpleButton { Text = "OK", Location = new Point(24, 80), Size = new Size(75, 23) };
            buttonCancel = new SimpleButton { Text = "Отмена", Location = new Point(110, 80), Size = new Size(75, 23) };
            SuspendLayout();
            Controls.AddRange(new Control[] { lOldPrice, lOldPriceValue, lNewPrice, EPrice2, buttonOk, buttonCancel });
            Name = "OrderConfirmationControl";
            Size = new Size(206, 120);
            ResumeLayout(false);
        }
    }
}
