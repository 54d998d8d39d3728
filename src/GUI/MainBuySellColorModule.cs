/*
 * Preferences panel with two color pickers that edit one color pair on the form's control: buy and
 * sell colors by default, or profit and loss colors when built with profitLoss true. LoadSettings
 * copies the chosen pair into the pickers and StoreSettings writes them back. The flag is fixed at
 * construction, so both methods always touch the same pair.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
    public partial class MainBuySellColorModule : XtraUserControl, IPreferencesModule
    {
        private bool _profitLoss;
        public MainBuySellColorModule(bool profitLoss = false)
        {
            InitializeComponent();
            _profitLoss = profitLoss;
            // Only the label texts change in profit/loss mode; the upper picker then maps to
            // profit and the lower one to loss.
            if (profitLoss)
            {
                BuyText = "Прибыль";
                SellText = "Убыток";
            }
        }

        public string BuyText
        {
            get { return lBuy.Text; }
            set { lBuy.Text = value; }
        }

        public string SellText
        {
            get { return lSell.Text; }
            set { lSell.Text = value; }
        }

        public void LoadSettings(BaseForm form)
        {
            colorEditOperationsBuy.Color = _profitLoss ? form.control.MainProfitColor : form.control.MainBuyColor;
            colorEditOperationsSell.Color = _profitLoss ? form.control.MainLossColor : form.control.MainSellColor;
        }

        public void StoreSettings(BaseForm form)
        {
            if (_profitLoss)
            {
                form.control.MainProfitColor = colorEditOperationsBuy.Color;
                form.control.MainLossColor = colorEditOperationsSell.Color;
                return;
            }
            form.control.MainBuyColor = colorEditOperationsBuy.Color;
            form.control.MainSellColor = colorEditOperationsSell.Color;
        }


        public Control GetControl()
        {
            return this;
        }
    }
}
