/*
 * A preferences page that moves the display settings of a MarketTradesControl to and from its
 * editors. LoadSettings fills six color pickers, two check boxes and an interval spinner from the
 * control hosted by the given form. StoreSettings writes the same values back. GetControl hands
 * this page to the preferences host. Both methods cast form.control to MarketTradesControl, so a
 * form hosting any other control type throws InvalidCastException.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI {
    public partial class MarketTradesControlMainPreferencesModule : DevExpress.XtraEditors.XtraUserControl, IPreferencesModule {
        public MarketTradesControlMainPreferencesModule() {
            InitializeComponent();
        }

        #region IPreferencesModule Members

        public void LoadSettings(BaseForm form) {
            MarketTradesControl wind = (MarketTradesControl)form.control;
            MarketTradesBidColor.Color = wind.BidColor;
            MarketTradesAskColor.Color = wind.AskColor;
            MarketTradesBidSizeColor.Color = wind.BidSizeColor;
            MarketTradesAskSizeColor.Color = wind.AskSizeColor;
            MarketTradesTradeBuyFontColor.Color = wind.TradeBuyFontColor;
            MarketTradesTradeSellFontColor.Color = wind.TradeSellFontColor;
            ShowQuantityArrows.Checked = wind.ShowQuantityArrows;
            autoCleanQueueCheckEdit.Checked = wind.AutoCleanQueue;
            autoCleanQueueIntervalSpinEdit.Value = wind.AutoCleanQueueInterval;
        }

        public void StoreSettings(BaseForm form) {
            MarketTradesControl wind = (MarketTradesControl)form.control;
            wind.BidColor = MarketTradesBidColor.Color;
            wind.AskColor = MarketTradesAskColor.Color;
            wind.BidSizeColor = MarketTradesBidSizeColor.Color;
            wind.AskSizeColor = MarketTradesAskSizeColor.Color;
            wind.TradeBuyFontColor = MarketTradesTradeBuyFontColor.Color;
            wind.TradeSellFontColor = MarketTradesTradeSellFontColor.Color;
            wind.ShowQuantityArrows = ShowQuantityArrows.Checked;
            wind.AutoCleanQueue = autoCleanQueueCheckEdit.Checked;
            // The spinner's range, 1 through int.MaxValue as set in InitializeComponent, keeps
            // this decimal within int, and the cast drops any fractional part.
            wind.AutoCleanQueueInterval = (int) autoCleanQueueIntervalSpinEdit.Value;
        }
        public Control GetControl() {
            return this;
        }

        #endregion
    }
}
