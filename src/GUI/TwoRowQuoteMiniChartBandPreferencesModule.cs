/*
 * Preferences panel for the line and fill colors of a mini chart. LoadSettings and StoreSettings
 * cast form.control to QuotesControlEx and copy both colors between it and the pickers. Any other
 * control type makes the cast throw InvalidCastException.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
    public partial class TwoRowQuoteMiniChartBandPreferencesModule : XtraUserControl, IPreferencesModule
    {
        public TwoRowQuoteMiniChartBandPreferencesModule()
        {
            InitializeComponent();
        }
        
        public Control GetControl()
        {
            return this;
        }

        public void LoadSettings(BaseForm form)
        {
            var f = (QuotesControlEx)form.control;
            QuotesExChartLineColor.Color = f.ChartLineColor;
            QuotesExChartRegionColor.Color = f.ChartRegionColor;
        }

        public void StoreSettings(BaseForm form)
        {
            var f = (QuotesControlEx)form.control;
            f.ChartLineColor = QuotesExChartLineColor.Color;
            f.ChartRegionColor = QuotesExChartRegionColor.Color;
        }
    }
}
