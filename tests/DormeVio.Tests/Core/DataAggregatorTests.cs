using System;
using System.Collections.Generic;
using System.Linq;
using Core.DataAggregation;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// Market trades become candles: kept at the base period (minutes) and grouped into the
	/// period a chart asks for.
	/// </summary>
	public class DataAggregatorTests
	{
		private const int IdFi = 990001;

		public DataAggregatorTests()
		{
			CoreSetup.Prepare();
		}

		private static AllTradeEntity Trade(int minute, int second, double price, long qty, long tradeNo)
		{
			return new AllTradeEntity { IdFI = IdFi, TradeTime = new DateTime(2024, 3, 4, 10, minute, second), Price = price, Qty = qty, TradeNo = tradeNo, BuySell = OrderDirection.Buy };
		}

		[Fact]
		public void TradesBuildTheBarsOfTheChartPeriod()
		{
			var aggregator = DataAggregator.Instance;
			Assert.True(aggregator.SubscribeToAggregate(IdFi, 5, DataPointsEnum.OHLCV));

			aggregator.AddTrade(Trade(0, 10, 100, 1, 1));
			aggregator.AddTrade(Trade(1, 0, 105, 2, 2));
			aggregator.AddTrade(Trade(3, 59, 98, 3, 3));
			aggregator.AddTrade(Trade(4, 30, 101, 4, 4));
			aggregator.AddTrade(Trade(5, 0, 110, 5, 5));
			aggregator.AddTrade(Trade(7, 0, 108, 6, 6));

			var bars = aggregator.GetNLastPoints(null, IdFi, 5, DataPointsEnum.OHLCV, 10, 1, null, false).Cast<OhlcvDataPointEntity>().ToList();

			Assert.Equal(2, bars.Count);
			Assert.Equal(new DateTime(2024, 3, 4, 10, 0, 0), bars[0].DateTime);
			Assert.Equal(new[] { 100d, 105d, 98d, 101d }, new[] { bars[0].Open, bars[0].High, bars[0].Low, bars[0].Close });
			Assert.Equal(10, bars[0].Volume);
			Assert.Equal(new DateTime(2024, 3, 4, 10, 5, 0), bars[1].DateTime);
			Assert.Equal(new[] { 110d, 110d, 108d, 108d }, new[] { bars[1].Open, bars[1].High, bars[1].Low, bars[1].Close });
			Assert.Equal(11, bars[1].Volume);
		}

		[Fact]
		public void TradesOfAnUnsubscribedInstrumentMakeNoBars()
		{
			DataAggregator.Instance.AddTrade(new AllTradeEntity { IdFI = IdFi + 1, TradeTime = new DateTime(2024, 3, 4, 10, 0, 0), Price = 1, Qty = 1, TradeNo = 1 });

			Assert.Empty(DataAggregator.Instance.GetNLastPoints(null, IdFi + 1, 1, DataPointsEnum.OHLCV, 10, 1, null, false));
		}

		// A chart asking for more bars than the newest day holds gets the day before's bars too.
		[Fact]
		public void LastBarsReachBackIntoTheDayBefore()
		{
			var aggregator = DataAggregator.Instance;
			Assert.True(aggregator.SubscribeToAggregate(IdFi + 3, 1, DataPointsEnum.OHLCV));
			aggregator.AddTrade(new AllTradeEntity { IdFI = IdFi + 3, TradeTime = new DateTime(2024, 3, 4, 18, 0, 0), Price = 100, Qty = 1, TradeNo = 1, BuySell = OrderDirection.Buy });
			aggregator.AddTrade(new AllTradeEntity { IdFI = IdFi + 3, TradeTime = new DateTime(2024, 3, 5, 10, 0, 0), Price = 101, Qty = 1, TradeNo = 2, BuySell = OrderDirection.Buy });

			var bars = aggregator.GetNLastPoints(null, IdFi + 3, 1, DataPointsEnum.OHLCV, 10, 2, null, false);

			Assert.Equal(new[] { 100d, 101d }, bars.Cast<OhlcvDataPointEntity>().Select(b => b.Close));
		}

		// A backtest reads the days the archive answered with (MTSManager.GetHistoryForTest).
		[Fact]
		public void DaysFromTheArchiveAreReadForTheTestInterval()
		{
			var aggregator = DataAggregator.Instance;
			var day = new DateTime(2024, 3, 5);
			var bars = new DataPoint[] { new OhlcvDataPointEntity(day.AddHours(10), 100, 5, 0, 0, 0), new OhlcvDataPointEntity(day.AddHours(10).AddMinutes(1), 101, 7, 0, 0, 0) };

			aggregator.HistoryReceived(aggregator.HistoryId, IdFi + 2, 1, DataPointsEnum.OHLCV, day, bars, true);

			var read = aggregator.GetAllInInterval(null, IdFi + 2, 1, DataPointsEnum.OHLCV, day, day.AddDays(1));
			Assert.Equal(new[] { 100d, 101d }, read.Values.Cast<OhlcvDataPointEntity>().Select(b => b.Close));
		}

		// The archive's weekly frame starts a week on its Monday, as the terminal's weeks do.
		[Fact]
		public void WeeklyFrameAlignsAWednesdayToItsMonday()
		{
			Assert.Equal(new DateTime(2024, 3, 4), global::Core.Archive.TradeFrame.Week.AlignToBegin(new DateTime(2024, 3, 6, 10, 0, 0)));
		}

		// Two archive entries of one day whose candles interleave are both kept with all their
		// candles when the day's entries are merged.
		[Fact]
		public void ArchiveEntriesOfOneDayThatOverlapKeepAllTheirCandles()
		{
			var day = new DateTime(2024, 3, 6);
			Func<int, IADSerializable> bar = minute => new OhlcvDataPointEntity(day.AddHours(10).AddMinutes(minute), 100 + minute, 1, 0, 0, 0);
			var first = new ChartArchiveEntity { IdFi = IdFi, Date = day, Candles = new List<IADSerializable> { bar(0), bar(2) } };
			var second = new ChartArchiveEntity { IdFi = IdFi, Date = day, Candles = new List<IADSerializable> { bar(1), bar(3) } };

			var merged = global::Core.MyExtensions.MergeInDays(new List<ChartArchiveEntity> { first, second });

			Assert.Equal(4, merged.Sum(e => e.Candles.Count));
		}

		// An instrument's aggregation with no day cached yet has no last cached day.
		[Fact]
		public void AnAggregationWithoutDaysHasNoLastCachedDay()
		{
			var item = DataAggregator.Instance.GetAggregatedItem(IdFi + 4, 1, DataPointsEnum.OHLCV, true);

			Assert.Null(item.GetLastCachedDay(null));
		}

		// A day's candle file the cache can't write (a folder holds its name) reports the failure
		// to the caller instead of passing for saved.
		[Fact]
		public void ACandleFileThatCannotBeWrittenReportsTheFailure()
		{
			var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "candles-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "day"));
			var cache = new global::Core.FileCache(folder);

			Assert.ThrowsAny<SystemException>(() => cache.WriteFile(System.IO.Path.Combine(folder, "day"), new byte[] { 1 }));
		}
	}
}
