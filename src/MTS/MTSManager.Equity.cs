using Core;

namespace MTS
{
    /// <summary>
    /// The equity charts of the robots (FormType.EquityChart): one GUI.EquityDataAggregator serves
    /// as their data source and data visualization. This part of MTSManager lives in the GUI
    /// because that class does.
    /// </summary>
    public partial class MTSManager
    {
        private GUI.EquityDataAggregator equityDataAggregator;

        private GUI.EquityDataAggregator EquityDataAggregator => equityDataAggregator ?? (equityDataAggregator = new GUI.EquityDataAggregator());

        public IDataAggregator Aggregator => EquityDataAggregator;

        public IDataVisualization DataVisualization => EquityDataAggregator;
    }
}
