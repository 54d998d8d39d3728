using Core;

namespace GUI
{
    /// <summary>
    /// Торговый стакан (DOM): the queue of one instrument without the histogram and the market
    /// mood.
    /// </summary>
    public class QueueControlSimple : QueueControl
    {
        public QueueControlSimple(BaseForm parent, IDataAggregator aggregator)
            : base(parent, aggregator)
        {
            Type = FormType.QueueSimple;
            ShowBuySellHistogram = false;
            TradesCount = 0;
        }

        /// <summary>
        /// No market mood here, so no page of its settings.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new PreferencesItem[0];
        }
    }
}
