/*
 * Preferences panel for price-change display: rise and fall colors, row highlighting with a
 * brightness percent, a change indicator and colored change columns. LoadSettings and
 * StoreSettings cast form.control to IControlWithPriceChangeIndicator, so a control without it
 * makes the cast throw InvalidCastException. The check-box handlers enable or disable the
 * dependent editors.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
    public partial class PriceChangeModule : XtraUserControl, IPreferencesModule
    {
        public PriceChangeModule()
        {
            InitializeComponent();
        }

        public virtual void LoadSettings(BaseForm form)
        {
            IControlWithPriceChangeIndicator f = (IControlWithPriceChangeIndicator)form.control;
            colorEditBuyColor.Color = f.BuyColor;
            colorEditSellColor.Color = f.SellColor;
            checkEditHighlightRow.Checked = f.HighlightRow;
            UseColorsForChangeColumns.Checked = f.UseColorsForChangeColumns;
            // The stored transparency is a fraction and the spin edit shows a percent, so 0.2
            // shows as 20. The int cast truncates, so 0.125 shows as 12. The designer limits the
            // editor to 5–50.
            adSpinEdit1.Value = (int)(f.HighlightTransparency * 100);
            DrawChangeIcon.Checked = f.DrawChangeIcon;
        }

        public virtual void StoreSettings(BaseForm form)
        {
            IControlWithPriceChangeIndicator f = (IControlWithPriceChangeIndicator)form.control;
            f.BuyColor = colorEditBuyColor.Color;
            f.SellColor = colorEditSellColor.Color;
            f.HighlightRow = checkEditHighlightRow.Checked;
            // Converts back, so 20 is stored as 0.2.
            f.HighlightTransparency = (double) adSpinEdit1.Value/100;
            f.UseColorsForChangeColumns = UseColorsForChangeColumns.Checked;
            f.DrawChangeIcon = DrawChangeIcon.Checked;
        }

        private void checkEditHighlightRow_CheckedChanged(object sender, EventArgs e)
        {
            adSpinEdit1.Enabled = checkEditHighlightRow.Checked;
            labelControl66.Enabled = checkEditHighlightRow.Checked;
        }

        public Control GetControl()
        {
            return this;
        }

        private void UseColorsForChangeColumns_CheckedChanged(object sender, EventArgs e)
        {
            // Both the indicator and change-column boxes use this handler, so the color pickers
            // stay enabled while either box is checked.
            var changeColors = DrawChangeIcon.Checked || UseColorsForChangeColumns.Checked;
            colorEditBuyColor.Enabled = changeColors;
            colorEditSellColor.Enabled = changeColors;
            colorEditBuyColorLabel.Enabled = changeColors;
            colorEditSellColorLabel.Enabled = changeColors;
        }
    }
}
