/*
 * Builds a chart window on a BaseForm over the shared DataAggregator.Instance and checks what it
 * draws. After the form's Filter is set to an instrument id, GetMaster returns that instrument's
 * 5-minute bar series. A toolbar action adds an RSI or SMA indicator on the master, and deleting
 * the indicator through the chart engine must remove its series and points. Each test uses its own
 * instrument id so bars from other tests stay out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.DataAggregation;
using DormeVio.Tests.Core;
using SELRABEX.Common.DataStructures;
using Xunit;
using BaseForm = global::GUI.BaseForm;
using ChartingControl = global::GUI.Charting.ChartingControl;
using Filter = global::GUI.Filter;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The chart window draws the bars its aggregator holds for the window's instrument, and the
    /// indicators its toolbar adds on them.
    /// </summary>
    public class ChartingScreensTests
    {
        private const int IdFi = 991201;

        public ChartingScreensTests()
        {
            CoreSetup.Prepare();
        }

        /// <summary>
        /// Each trade is one unit at 10:00 plus the given minutes, so minute i*5 lands in the i-th
        /// 5-minute bar.
        /// </summary>
        private static AllTradeEntity Trade(int minute, double price, long tradeNo, int idFi = IdFi)
        {
            return new AllTradeEntity { IdFI = idFi, TradeTime = new DateTime(2024, 3, 4, 10, 0, 0).AddMinutes(minute), Price = price, Qty = 1, TradeNo = tradeNo, BuySell = OrderDirection.Buy };
        }

        // The chart of an instrument shows its bars of the chart's period, oldest first.
        [Fact]
        public void Chart_shows_the_bars_of_its_instrument()
        {
            var aggregator = DataAggregator.Instance;
            aggregator.SubscribeToAggregate(IdFi, 5, DataPointsEnum.OHLCV);
            // Trades at minutes 0, 6 and 12 fall into the 10:00, 10:05 and 10:10 bars, one trade
            // each. The closes therefore read 100, 104 and 99, and the second bar is stamped
            // 10:05.
            aggregator.AddTrade(Trade(0, 100, 1));
            aggregator.AddTrade(Trade(6, 104, 2));
            aggregator.AddTrade(Trade(12, 99, 3));

            var form = new BaseForm();
            var chart = new ChartingControl(form, aggregator, null);
            form.Filter = new Filter(IdFi);

            var master = chart.GetMaster();
            Assert.NotNull(master);
            Assert.Equal(IdFi, master.IdFI);
            var drawn = new SortedList<long, DataPoint>();
            chart.GetDrawingPoints(master.SystemId, drawn);
            Assert.Equal(new[] { 100d, 104d, 99d }, drawn.Values.Cast<OhlcvDataPointEntity>().Select(b => b.Close));
            Assert.Equal(new DateTime(2024, 3, 4, 10, 5, 0), drawn.Values[1].DateTime);
        }

        // An indicator of the toolbar (RSI) is computed on the master's bars and drawn on the last one.
        [Fact]
        public void Toolbar_indicator_is_drawn_on_the_bars()
        {
            const int idFi = IdFi + 1;
            var aggregator = DataAggregator.Instance;
            aggregator.SubscribeToAggregate(idFi, 5, DataPointsEnum.OHLCV);
            // Sixteen bars, one every 5 minutes from 10:00, put the last bar at 10:00 + 75 minutes
            // = 11:15. The prices go up and down (100, 101, 104, 99, ...), so RSI sees both gains
            // and losses.
            for (int i = 0; i < 16; i++)
                aggregator.AddTrade(Trade(i * 5, 100 + (i % 3) * 2 - (i % 2), 100 + i, idFi));

            var form = new BaseForm();
            var chart = new ChartingControl(form, aggregator, null);
            form.Filter = new Filter(idFi);
            var master = chart.GetMaster();

            // Inside the namespace DormeVio.Tests.GUI the name GUI would bind to the test
            // namespace, so global:: is used to reach the application's GUI types.
            var indicator = chart.Action4Indicator(new global::GUI.ToolBarActionAndData(global::GUI.ToolBarAction.IndRSI, null, global::GUI.AdSubMenus.asmUnused), master)
                as global::GUI.Charting.ComplexIndicator;

            Assert.IsType<global::GUI.Charting.ciRSI>(indicator);
            ChartEngines.Interfaces.IAcValue first, last;
            Assert.True(chart.ChartEngine.TryGetFirstAndLastPoints4Series(indicator.GetAllSeries().First.Value, out first, out last));
            Assert.Equal(new DateTime(2024, 3, 4, 11, 15, 0), last.Time);
            // RSI lies between 0 and 100 whatever the prices are, so only its range is checked.
            Assert.InRange(last.ValueAsDouble, 0.0, 100.0);
        }

        // The toolbar's SMA draws the mean of the last 14 closes (its default period) on the last bar.
        [Fact]
        public void Toolbar_sma_averages_the_closes()
        {
            const int idFi = IdFi + 2;
            var aggregator = DataAggregator.Instance;
            aggregator.SubscribeToAggregate(idFi, 5, DataPointsEnum.OHLCV);
            // This uses the same price pattern as the RSI test. With 16 closes and a 14-bar SMA,
            // the last point averages closes 2 through 15, hence Skip(2).
            var closes = Enumerable.Range(0, 16).Select(i => 100d + (i % 3) * 2 - (i % 2)).ToArray();
            for (int i = 0; i < closes.Length; i++)
                aggregator.AddTrade(Trade(i * 5, closes[i], 200 + i, idFi));

            var form = new BaseForm();
            var chart = new ChartingControl(form, aggregator, null);
            form.Filter = new Filter(idFi);
            var indicator = chart.Action4Indicator(new global::GUI.ToolBarActionAndData(global::GUI.ToolBarAction.IndSMA, null, global::GUI.AdSubMenus.asmUnused), chart.GetMaster())
                as global::GUI.Charting.ComplexIndicator;

            Assert.IsType<global::GUI.Charting.ciSMA>(indicator);
            ChartEngines.Interfaces.IAcValue first, last;
            Assert.True(chart.ChartEngine.TryGetFirstAndLastPoints4Series(indicator.GetAllSeries().First.Value, out first, out last));
            Assert.Equal(new DateTime(2024, 3, 4, 11, 15, 0), last.Time);
            // The comparison allows 9 decimal places for floating-point rounding in the average.
            Assert.Equal(closes.Skip(2).Average(), last.ValueAsDouble, 9);
        }

        // An indicator deleted through the chart's engine leaves the chart's indicators, its series and their points
        // the engine, and its own panel (RSI's) the chart.
        [Fact]
        public void Deleted_indicator_leaves_the_chart()
        {
            const int idFi = IdFi + 3;
            var aggregator = DataAggregator.Instance;
            aggregator.SubscribeToAggregate(idFi, 5, DataPointsEnum.OHLCV);
            for (int i = 0; i < 16; i++)
                aggregator.AddTrade(Trade(i * 5, 100 + i % 3, 300 + i, idFi));
            var form = new BaseForm();
            var chart = new ChartingControl(form, aggregator, null);
            form.Filter = new Filter(idFi);
            // The panel count is taken before RSI is added, and the test expects deletion to bring
            // it back, so RSI's own panel must go too.
            var panels = chart.ChartEngine.ChartPanels.Count;
            var indicator = (global::GUI.Charting.ComplexIndicator)chart.Action4Indicator(new global::GUI.ToolBarActionAndData(global::GUI.ToolBarAction.IndRSI, null, global::GUI.AdSubMenus.asmUnused), chart.GetMaster());
            // Series ids are captured before deletion so the engine can be checked for leftovers
            // afterwards.
            var ids = indicator.GetAllSeries().ToList();

            Assert.True(chart.ChartEngine.DeleteObject(indicator, false));
            Assert.DoesNotContain(indicator, chart.AllIndicators);
            // An id counts as left behind if it is still in Series or still has first and last
            // points.
            Assert.DoesNotContain(ids, id => chart.ChartEngine.Series.ContainsKey(id) || chart.ChartEngine.TryGetFirstAndLastPoints4Series(id, out _, out _));
            Assert.Equal(panels, chart.ChartEngine.ChartPanels.Count);
        }
    }
}
