/*
 * Runs the built-in indicators over a fixed series of eight closes, one minute apart, and compares
 * every output with values worked out by hand. Single-series indicators write into one SortedList
 * passed by reference. Multi-series ones first register their series with InitSeries and are then
 * filled by name through Evaluate. Floating results are compared with the Tolerance comparer
 * rather than exactly.
 */
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.TA
{
	/// <summary>
	/// The built-in indicators over eight closes, against values worked out by hand.
	/// </summary>
	public class IndicatorTests
	{
		/// <summary>
		/// The changes between closes are +1, +1, -1, +2, +1, -1, +2.
		/// </summary>
		private static readonly double[] Closes = { 10, 11, 12, 11, 13, 14, 13, 15 };

		/// <summary>
		/// Keys start at 1000 and step by 60 seconds, so bar i has key 1000 + 60i; bar 2 is 1120
		/// and bar 7 is 1420.
		/// </summary>
		private static SortedList<long, double> Bars()
		{
			var series = new SortedList<long, double>();
			for (int i = 0; i < Closes.Length; i++)
				series.Add(1000 + 60 * i, Closes[i]);
			return series;
		}

		private static SortedList<string, SortedList<long, double>> Evaluate(IndicatorBase indicator)
		{
			var values = new SortedList<string, SortedList<long, double>>();
			indicator.InitSeries(values, new SortedList<string, AdsSeriesDrawing>());
			indicator.Evaluate(values, Bars(), default(DataPointsEnum), true, 0, "test");
			return values;
		}

		[Fact]
		public void SmaIsTheMeanOfTheLastPeriodCloses()
		{
			var values = new SortedList<long, double>();
			new IndSMA(3).Evaluate(ref values, Bars(), default(DataPointsEnum), true);

			// First at the third bar: (10+11+12)/3; then (11+12+11)/3, (12+11+13)/3, ...
			Assert.Equal(new long[] { 1120, 1180, 1240, 1300, 1360, 1420 }, values.Keys.ToArray());
			Assert.Equal(new[] { 11, 34 / 3.0, 12, 38 / 3.0, 40 / 3.0, 14 }, values.Values.ToArray(), new Tolerance(1e-9));
		}

		[Fact]
		public void EmaStartsAtTheFirstCloseAndWeighsEachNewClose()
		{
			var values = new SortedList<long, double>();
			new IndEMA(3).Evaluate(ref values, Bars(), default(DataPointsEnum), true);

			// k = 2/(3+1) = 0.5: 10, (10+11)/2 = 10.5, (10.5+12)/2 = 11.25, (11.25+11)/2 = 11.125, ...
			Assert.Equal(new[] { 10, 10.5, 11.25, 11.125, 12.0625, 13.03125, 13.015625, 14.0078125 }, values.Values.ToArray(), new Tolerance(1e-9));
		}

		[Fact]
		public void RsiSmoothsGainsAndLossesFromZero()
		{
			var values = new SortedList<long, double>();
			new IndRSI(3).Evaluate(ref values, Bars(), default(DataPointsEnum), true);

			// Changes from the second bar: +1, -1, +2, +1, -1, +2. Gains 1/3, 2/9, 22/27 ...; losses
			// 0, 1/3, 2/9 ...; no loss yet gives 0; bar 4: 100 - 100/(1 + (2/9)/(1/3)) = 40.
			Assert.Equal(new[] { 0, 40, 550 / 7.0, 85.5421686746988, 57.48987854251012, 550 / 7.0 }, values.Values.ToArray(), new Tolerance(1e-9));
		}

		[Fact]
		public void MacdIsFastEmaMinusSlowEmaWithItsSignalLine()
		{
			var values = Evaluate(new IndMACD(3, 5, 2));

			// EMA(3) - EMA(5): bar 2: 10.5 - (10 + 1/3) = 1/6; signal k = 2/3 seeded at 0: 1/9.
			Assert.Equal(new[] { 0, 1 / 6.0, 0.3611111111111107, 0.19907407407407263, 0.4452160493827151, 0.6197273662551428, 0.4079432441700952, 0.6026913294467295 },
				values[IndMACD.SeriesLine].Values.ToArray(), new Tolerance(1e-9));
			Assert.Equal(new[] { 0, 1 / 9.0, 0.2777777777777774, 0.22530864197530756, 0.37191358024691257, 0.537122770919066, 0.4510030864197522, 0.5521285817710704 },
				values[IndMACD.SeriesSignalLine].Values.ToArray(), new Tolerance(1e-9));
			// The histogram is the line minus the signal; at bar 1 that is 1/6 - 1/9 = 1/18.
			Assert.Equal(1 / 6.0 - 1 / 9.0, values[IndMACD.SeriesHistogram].Values[1], 9);
		}

		[Fact]
		public void BollingerBandsLieTwoDeviationsAroundTheMean()
		{
			// Period 3 and two deviations; the first value comes at bar 3 (key 1180), one bar
			// later than SMA(3) starts.
			var values = Evaluate(new IndBollinger(3, 2));

			// From the fourth bar: window 11, 12, 11 has mean 34/3 and population variance 2/9.
			Assert.Equal(new long[] { 1180, 1240, 1300, 1360, 1420 }, values["Middle"].Keys.ToArray());
			Assert.Equal(34 / 3.0, values["Middle"].Values[0], 9);
			// Lower band: 34/3 - 2·sqrt(2/9) ≈ 11.333 - 0.943 ≈ 10.390.
			Assert.Equal(34 / 3.0 - 2 * System.Math.Sqrt(2 / 9.0), values["Lower"].Values[0], 9);
			Assert.Equal(34 / 3.0 + 2 * System.Math.Sqrt(2 / 9.0), values["Upper"].Values[0], 9);
			// Window 12, 11, 13: mean 12, variance 2/3.
			Assert.Equal(12 + 2 * System.Math.Sqrt(2 / 3.0), values["Upper"].Values[1], 9);
		}

		[Fact]
		public void AwesomeOscillatorWithTheSlowPeriodFirstKeepsBothWindowsOnePeriodLong()
		{
			// High and low one either side of the close, so each midpoint is the close.
			var bars = Closes.Select((c, i) => (DataPoint)new OhlcvDataPointEntity(new System.DateTime(2024, 1, 1).AddMinutes(i), c, 100, 0, 0, 1000 + 60 * i) { High = c + 1, Low = c - 1 }).ToList();
			var values = new SortedList<string, SortedList<long, double>>();
			// The slow period is given first (3, 2); the expected values take a 3-bar mean minus a
			// 2-bar mean, with the second value 36/3 - 24/2 = 0.
			var ao = new IndAwesomeOscillator(3, 2);
			ao.InitSeries(values, new SortedList<string, AdsSeriesDrawing>());
			// This call passes the OHLCV bars themselves with DataPointsEnum.Ohlcv instead of a
			// close series.
			ao.Evaluate(values, bars, DataPointsEnum.Ohlcv, true, "test");

			// From the fourth bar: (11+12+11)/3 - (12+11)/2, (12+11+13)/3 - (11+13)/2, ...
			Assert.Equal(new[] { 34 / 3.0 - 11.5, 0, 38 / 3.0 - 13.5, 40 / 3.0 - 13.5, 14 - 14 }, values["AO"].Values.ToArray(), new Tolerance(1e-9));
		}

		[Fact]
		public void StrategyRayCanBeEvaluatedAgainOnTheSameSeries()
		{
			var values = new SortedList<string, SortedList<long, double>>();
			// The ray runs through (1000, 10) and (1060, 11), one point up per 60 seconds, so bar
			// i gets 10 + i.
			var ray = new IndStrategyRay(1000.0, 10.0, 1060.0, 11.0);
			ray.InitSeries(values, new SortedList<string, AdsSeriesDrawing>());
			ray.Evaluate(values, Bars(), default(DataPointsEnum), true, 0, "test");

			// A chart refresh evaluates the ray again over the points it already holds.
			Assert.Equal(17, ray.Evaluate(values, Bars(), default(DataPointsEnum), true, 0, "test"));
			// Exactly eight values after two runs shows that the second run did not add a second
			// set of points.
			Assert.Equal(new double[] { 10, 11, 12, 13, 14, 15, 16, 17 }, values[IndStrategyRay.AlgoName].Values.ToArray());
		}

		/// <summary>
		/// Element comparer for sequence assertions: two values within epsilon count as equal.
		/// </summary>
		private sealed class Tolerance : IEqualityComparer<double>
		{
			private readonly double _epsilon;

			public Tolerance(double epsilon)
			{
				_epsilon = epsilon;
			}

			public bool Equals(double x, double y)
			{
				return System.Math.Abs(x - y) <= _epsilon;
			}

			public int GetHashCode(double obj)
			{
				// A constant hash keeps values that lie within tolerance from being told apart by
				// hash before Equals runs.
				return 0;
			}
		}
	}
}
