/*
 * Keeps shared, reference-counted chart objects and routes feed events into them. Small charts sit
 * in a map from time frame to instrument id; Subscribe and UnSubscribe manage them, and their
 * point and recalculation events are relayed through this manager's own events. Order-book charts
 * sit in a three-level map keyed by instrument id, frame time and minimum volume, and are fed by
 * order-book updates and normal market trades. The singleton constructor attaches every feed
 * handler and starts a background loop that lets each order-book chart check its timer about once
 * per second.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.DataAggregation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core
{
    public class SmallChartManager
    {
        /// <summary>
        /// The singleton is built with the shared aggregator on first use of the class, so feed
        /// handlers and the background loop start at that moment and stay active afterwards.
        /// </summary>
        private static readonly SmallChartManager instance = new SmallChartManager(DataAggregator.Instance);
        public static SmallChartManager Instance
        {
            get { return SmallChartManager.instance; }
        }

        private SmallChartManager(IDataAggregator aggregator)
        {
            this.Aggregator = aggregator;

            ChartHistoryManager.Instance.DataRecieved += Instance_DataRecieved;
            ConnectionManager.Instance.ConnectionStatusChanged += Instance_ConnectionStatusChanged;

            QuotesManager.Instance.OnQuotesUpdated += new Action<FinInfoEntity>(Instance_OnQuotesUpdated);
            QueueManager.Instance.OnQueueUpdatedInternal += Instance_OnQueueUpdatedInternal;
            MarketTradesManager.Instance.OnMarketTrades += Instance_OnMarketTrades;

            // The loop never returns, so this task keeps running for as long as the process lives.
            Task.Factory.StartNew(QueueChartThread);
        }

        /// <summary>
        /// Derives one best-bid/best-ask pair per order-book update and pushes it to every chart of
        /// that instrument, across all frame times and volumes.
        /// </summary>
        void Instance_OnQueueUpdatedInternal(OrderBookClient queue)
        {
            ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int, QueueChart>> byVolume;
            // Instruments with no subscribed order-book chart are skipped before any price scan.
            if (QueueCharts.TryGetValue(queue.IdFI, out byVolume))
            {

                double maximum = double.MinValue;
                double minimum = double.MaxValue;
                // Aggregated QueueLines are preferred; the raw Data list is scanned only when
                // QueueLines is empty.
                if (queue.QueueLines.Count > 0)
                {
                    foreach (var std in queue.QueueLines)
                    {
                        if (std.Value.SellQty > 0 && minimum > std.Value.Price)
                            minimum = std.Value.Price;

                        if (std.Value.BuyQty > 0 && maximum < std.Value.Price)
                            maximum = std.Value.Price;
                    }
                }
                else
                {
                    foreach (var std in queue.Data)
                    {
                        if (std.SellQty > 0 && minimum > std.Price)
                            minimum = std.Price;

                        if (std.BuyQty > 0 && maximum < std.Price)
                            maximum = std.Price;
                    }
                }

                foreach (var timesTypes in byVolume)
                {
                    foreach (var charts in timesTypes.Value)
                    {
                        charts.Value.BidAskUpdated(maximum, minimum);
                    }
                }
            }
        }

        /// <summary>
        /// Only normal trades reach the order-book charts, and each one goes to every chart of the
        /// instrument regardless of frame time or volume threshold.
        /// </summary>
        void Instance_OnMarketTrades(AllTradeEntity MarketTrade)
        {
            if (MarketTrade.IdTradeType != TradeType.Normal)
                return;

            ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int, QueueChart>> byVolume;
            if (QueueCharts.TryGetValue(MarketTrade.IdFI, out byVolume))
            {
                foreach(var timesTypes in byVolume)
                {
                    foreach (var charts in timesTypes.Value)
                    {
                        charts.Value.OnTrade(MarketTrade);
                    }
                }
            }
        }
        
        /// <summary>
        /// Each pass sleeps one second and then lets every order-book chart check its frame timer.
        /// An exception aborts the rest of that pass and is logged, and the next pass follows after
        /// the sleep. Only an exception escaping the inner handler, or a thread abort, ends the
        /// loop.
        /// </summary>
        private void QueueChartThread()
        {
            try
            {
                while (true)
                {
                    int nextDelay = 1000;
                    try
                    {
                        System.Threading.Thread.Sleep(nextDelay);
                        nextDelay = 1000;
                        foreach (var securityCharts in QueueCharts)
                        {
                            foreach (var timeCharts in securityCharts.Value)
                            {
                                foreach (var volumeCharts in timeCharts.Value)
                                {
                                    volumeCharts.Value.CheckForTimer();
                                    if (volumeCharts.Value.NextFrameMaximumTime < nextDelay)
                                        nextDelay = volumeCharts.Value.NextFrameMaximumTime;
                                }
                            }
                        }
                    }
                    catch (Exception exc1)
                    {
                        LogFileManager.AddError("QueueChartThread internal exception", exc1);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception exc2)
            {
                LogFileManager.AddError("QueueChartThread exception", exc2);
            }
        }

        /// <summary>
        /// A quote update goes to the instrument's chart in every time frame that has one;
        /// instruments with no chart are ignored.
        /// </summary>
        private void Instance_OnQuotesUpdated(FinInfoEntity update)
        {
            SmallChart chart;
            foreach (var kvp in SubscribedInstruments)
            {
                if (kvp.Value.TryGetValue(update.IdFI, out chart))
                    chart.OnFinInfoUpdate(update);
            }
        }

        /// <summary>
        /// Re-reads the stored quote for each listed instrument and pushes it to every matching
        /// chart; instruments without a stored quote are skipped.
        /// </summary>
        private void Instance_OnQuotesUpdatedDelayed(List<int> Securities)
        {
            foreach (var Sec in Securities)
            {
                SmallChart chart;
                foreach (var kvp in SubscribedInstruments)
                {
                    if (kvp.Value.TryGetValue(Sec, out chart))
                    {
                        ExchangeQuoteClient quote;
                        if (QuotesManager.Instance.TryGetValue(Sec, out quote))
                            chart.OnFinInfoUpdate(quote);
                    }
                }
            }
        }

        /// <summary>
        /// History replies are matched on both instrument id and request id, so a reply to another
        /// request for the same instrument is dropped. After a chart takes the data, a repaint is
        /// forced for that instrument.
        /// </summary>
        private void Instance_DataRecieved(ChartData data, int where)
        {
            SmallChart chart;
            foreach (var kvp in SubscribedInstruments)
            {
                if (kvp.Value.TryGetValue(data.IdFI, out chart) && chart.RequestID == data.RequestId)
                {
                    chart.OnChartUpdate(data);
                    QuotesManager.Instance.ForceRepaint(data.IdFI);
                }
            }
        }

        /// <summary>
        /// When the Plaza2 front end reports Connected, every subscribed small chart requests its
        /// history again, so charts refill after a reconnect.
        /// </summary>
        private void Instance_ConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            if (type == FrontEndType.Plaza2 && status == ConnectionStatus.Connected)
            {
                foreach (var kvp in SubscribedInstruments)
                {
                    foreach (var kvp2 in kvp.Value)
                    {
                        kvp2.Value.RequestChart();
                    }
                }
            }
        }

        public event SmallChartPointAdded OnPointAdded;
        public event SmallChartRecalculated OnChartRecalculated;
        
        /// <summary>
        /// Maps time frame to a map of instrument id to chart; the manager adds entries only in
        /// Subscribe and removes them only in UnSubscribe.
        /// </summary>
        public ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int, SmallChart>> SubscribedInstruments = new ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int, SmallChart>>();
        private IDataAggregator Aggregator { get; set; }
        /// <summary>
        /// A missing time frame or chart shows up as null from the indexer. A repeated id raises
        /// the existing chart's subscriber count. A new chart is wired to the relay handlers and
        /// requests its history at once. An exception is logged and skips the remaining ids.
        /// </summary>
        public void Subscribe(int timeFrame, IEnumerable<int> idFIs)
        {
            try
            {
                ConcurrentDictionaryEx<int, SmallChart> collection = SubscribedInstruments[timeFrame];
                if (collection == null)
                {
                    collection = new ConcurrentDictionaryEx<int, SmallChart>();
                    SubscribedInstruments[timeFrame] = collection;
                }

                foreach (var idFI in idFIs)
                {
                    SmallChart smallChart = collection[idFI];
                    if (smallChart == null)
                    {
                        smallChart = new SmallChart(idFI, timeFrame, this.Aggregator);
                        collection[idFI] = smallChart;
                        smallChart.OnPointAdded += smallChart_OnPointAdded;
                        smallChart.OnChartRecalculated += smallChart_OnChartRecalculated;

                        smallChart.RequestChart();
                    }
                    else
                    {
                        smallChart.SubscribersCount++;
                    }
                }
            }
            catch (Exception exc)
            {
                LogFileManager.AddError("SmallChart.Subscribe exception", exc);
            }
        }

        /// <summary>
        /// Each listed chart's count is lowered; at zero the chart leaves the map, its history
        /// request is ended and its events are unhooked. Unknown time frames and ids are skipped,
        /// and an emptied time-frame map stays in place.
        /// </summary>
        public void UnSubscribe(int timeFrame, IEnumerable<int> idFIs)
        {
            try
            {
                ConcurrentDictionaryEx<int, SmallChart> collection = SubscribedInstruments[timeFrame];
                if (collection == null)
                    return;

                foreach (var idFI in idFIs)
                {
                    SmallChart chart = null;
                    if (collection.TryGetValue(idFI, out chart))
                    {
                        chart.SubscribersCount -= 1;
                        if (chart.SubscribersCount == 0)
                        {
                            collection.Remove(idFI);
                            chart.TerminateChartRequest();
                            chart.OnPointAdded -= smallChart_OnPointAdded;
                            chart.OnChartRecalculated -= smallChart_OnChartRecalculated;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LogFileManager.AddError("SmallChart.UnSubscribe exception", exc);
            }
        }

        /// <summary>
        /// Relays a chart's event to this manager's listeners and does nothing when none are
        /// attached.
        /// </summary>
        private void smallChart_OnChartRecalculated(int timeFrame, int idFI)
        {
            if (OnChartRecalculated != null)
                OnChartRecalculated.Invoke(timeFrame, idFI);
        }

        private void smallChart_OnPointAdded(int timeFrame, int idFI, long pointTime)
        {
            if (OnPointAdded != null)
                OnPointAdded.Invoke(timeFrame, idFI, pointTime);
        }

        /// <summary>
        /// One QueueChart is shared by all subscribers that ask for the same instrument, frame time
        /// and volume.
        /// </summary>
        private readonly ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int /*Frame Time*/, ConcurrentDictionaryEx<int/*Volume*/, QueueChart>>> QueueCharts = new ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int, QueueChart>>>();

        /// <summary>
        /// Missing levels are created with GetOrAdd, so repeated calls with the same arguments, for
        /// example (7, 500, 10) twice, return one chart whose Subscribers count is raised once per
        /// call.
        /// </summary>
        public QueueChart SubscribeQueueChart(int idIF, int nextFrameMaximumTime, int minimumVolume)
        {
            var byIdFI = QueueCharts.GetOrAdd(idIF, newVal => new ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int, QueueChart>>());
            var byType = byIdFI.GetOrAdd(nextFrameMaximumTime, newVal => new ConcurrentDictionaryEx<int, QueueChart>());
            var result = byType.GetOrAdd(minimumVolume, newVal => new QueueChart(idIF, nextFrameMaximumTime, minimumVolume));
            result.Subscribers++;
            return result;
        }
        /// <summary>
        /// Each call must pair with one earlier SubscribeQueueChart. At zero the chart is removed
        /// and empty maps are pruned upward, so an instrument with no charts drops out of
        /// QueueCharts and stops receiving order-book and trade work.
        /// </summary>
        public void UnscubscribeQueueChart(QueueChart chart)
        {
            chart.Subscribers--;
            if (chart.Subscribers == 0)
            {
                ConcurrentDictionaryEx<int, ConcurrentDictionaryEx<int, QueueChart>> byIdFi;
                if (QueueCharts.TryGetValue(chart.IdFI, out byIdFi))
                {
                    ConcurrentDictionaryEx<int, QueueChart> byTime;
                    if(byIdFi.TryGetValue(chart.NextFrameMaximumTime, out byTime))
                    {
                        byTime.Remove(chart.MinimumVolume);
                        if (byTime.Count == 0)
                        {
                            byIdFi.Remove(chart.NextFrameMaximumTime);
                        }
                    }
                    if (byIdFi.Count == 0)
                    {
                        QueueCharts.Remove(chart.IdFI);
                    }
                }
            }
        }
    }
}
