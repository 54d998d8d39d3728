/*
 * Turns a strategy's signals into trade records and sums them up. Signal4ReportGenerator orders
 * the first signal of each non-empty open and close trade list and records the first operation id
 * per signal key. It passes both to a pair maker, whose result wraps a dictionary of Signal4Report
 * keyed by id. Each Signal4Report charges its entry commission when created, and Finalize adds
 * exit and repo costs and the running equity. ReportDraft.Prepare reduces such a keyed set to
 * equity extremes, drawdown, per-direction statistics and ratios, with LinReg fitting a
 * least-squares line through closed-trade equity. RobotLogUpdater separately keeps a DataTable of
 * robot messages up to date under a lock.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TA;
using TA.Script;

namespace MTS
{
	/// <summary>
	/// Starts every equity figure at the start capital, and one pass of Prepare fills the remaining
	/// fields from a set of trades.
	/// </summary>
	public class ReportDraft
	{
		/// <summary>
		/// Longest gap, in whole days, between the entry times of two successive trades that each
		/// set a new equity high. Stays 0 until a second high is reached.
		/// </summary>
		public int maxEquityDays;

		public double StartCapital
		{
			get;
			private set;
		}

		/// <summary>
		/// Begins at the start capital, so if every trade leaves equity at or below it, this stays
		/// at the start capital.
		/// </summary>
		public double maxEquity;

		public double minEquity;

		public double DeltaEquity
		{
			get
			{
				return this.equity - this.StartCapital;
			}
		}

		public double equity;

		public double sumPL;

		public double sumPLAfterCommission;

		/// <summary>
		/// Stored as a non-positive amount: equity minus the highest equity so far, keeping the
		/// most negative value seen.
		/// </summary>
		public double maxDD;

		/// <summary>
		/// Peak equity at the moment maxDD was last lowered; it is the base of maxDDpercent.
		/// </summary>
		public double maxEquity4maxDD;

		public double profitFactor;

		public double recoveryFactor;

		public double yieldPercent;

		public double averageDeal;

		public double averageDealPercent;

		public double profitness;

		public double profitAveragePercent;

		/// <summary>
		/// Drawdown after the last processed trade; zero or negative.
		/// </summary>
		public double currentDrawDown;

		/// <summary>
		/// Per-direction statistics. Prepare picks the bucket by casting the sign of each trade's
		/// after-commission P/L to the direction enum. The getters below combine only the Profit
		/// and Loss buckets when asked for All.
		/// </summary>
		protected Dictionary<ReportTradesDirections, MTSTradesStat> maxes = new Dictionary<ReportTradesDirections, MTSTradesStat>{
			{
				ReportTradesDirections.Loss,
				new MTSTradesStat(-1)
			},
			{
				ReportTradesDirections.All,
				new MTSTradesStat(0)
			},
			{
				ReportTradesDirections.Profit,
				new MTSTradesStat(1)
			}
		};

		/// <summary>
		/// Exit time of the trade at which maxDD was reached; stays MinValue if equity never fell
		/// below a peak.
		/// </summary>
		public DateTime dtMaxDD = DateTime.MinValue;

		/// <summary>
		/// Negative like maxDD. For example, a peak of 1200 and equity of 1000 give maxDD -200 and
		/// -200 * 100 / 1200 = -16.67.
		/// </summary>
		public double maxDDpercent
		{
			get
			{
				if (this.maxEquity4maxDD != 0.0)
				{
					return this.maxDD * 100.0 / this.maxEquity4maxDD;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// Equity after commission of each closed trade, keyed by exit time. Prepare replaces it,
		/// and only the regression path fills it.
		/// </summary>
		public Dictionary<DateTime, double> EquityDic
		{
			get;
			private set;
		}

		/// <summary>
		/// For All, adds the Profit and Loss counts only, so a trade routed to the All bucket is
		/// left out here. TotalTrades in Prepare uses the input count instead.
		/// </summary>
		public int getTradesCount(ReportTradesDirections direction = ReportTradesDirections.All)
		{
			if (direction == ReportTradesDirections.All)
			{
				return this.maxes[ReportTradesDirections.Profit].Count + this.maxes[ReportTradesDirections.Loss].Count;
			}
			return this.maxes[direction].Count;
		}

		public double getSPL(ReportTradesDirections direction = ReportTradesDirections.All)
		{
			if (direction == ReportTradesDirections.All)
			{
				return this.maxes[ReportTradesDirections.Profit].ProfitLoss + this.maxes[ReportTradesDirections.Loss].ProfitLoss;
			}
			return this.maxes[direction].ProfitLoss;
		}

		public double getPercentSPL(ReportTradesDirections direction = ReportTradesDirections.All)
		{
			if (direction == ReportTradesDirections.All)
			{
				return this.maxes[ReportTradesDirections.Profit].ProfitLossPercent + this.maxes[ReportTradesDirections.Loss].ProfitLossPercent;
			}
			return this.maxes[direction].ProfitLossPercent;
		}

		/// <summary>
		/// For All, returns the larger of the two buckets' MaxPL values rather than a sum.
		/// </summary>
		public double getMaxSPL(ReportTradesDirections direction = ReportTradesDirections.All)
		{
			if (direction == ReportTradesDirections.All)
			{
				return Math.Max(this.maxes[ReportTradesDirections.Profit].MaxPL, this.maxes[ReportTradesDirections.Loss].MaxPL);
			}
			return this.maxes[direction].MaxPL;
		}

		public double getPercentMaxSPL(ReportTradesDirections direction = ReportTradesDirections.All)
		{
			if (direction == ReportTradesDirections.All)
			{
				return Math.Max(this.maxes[ReportTradesDirections.Profit].MaxPLPercent, this.maxes[ReportTradesDirections.Loss].MaxPLPercent);
			}
			return this.maxes[direction].MaxPLPercent;
		}

		public double getMaxSequence(ReportTradesDirections direction = ReportTradesDirections.All)
		{
			return (direction != ReportTradesDirections.All) ? this.maxes[direction].MaxConsequence : Math.Max(this.maxes[ReportTradesDirections.Profit].MaxConsequence, this.maxes[ReportTradesDirections.Loss].MaxConsequence);
		}

		/// <summary>
		/// Equity, its minimum and its maximum all begin at the start capital, so the first trade
		/// is compared against it.
		/// </summary>
		public ReportDraft(double startCapital = 0.0)
		{
			this.StartCapital = startCapital;
			this.minEquity = startCapital;
			this.maxEquity = startCapital;
			this.equity = startCapital;
		}

		/// <summary>
		/// Makes one pass in the dictionary's enumeration order, treating each trade's running
		/// EquityAfterCommission plus start capital as account equity. No field is reset first, so
		/// a second call on the same instance adds onto the first call's totals. ignoreExtraCalc
		/// writes zero regression entries and leaves EquityDic empty.
		/// </summary>
		public Dictionary<OptimizationResult.Kind, double> Prepare(IDictionary<long, Signal4Report> report, bool ignoreExtraCalc = false)
		{
			Dictionary<OptimizationResult.Kind, double> results = new Dictionary<OptimizationResult.Kind, double>();
			Signal4Report lastPeakReport = null;
			// Starting at All means the first trade's direction usually differs, so a zero-length
			// streak is offered to the All bucket.
			ReportTradesDirections previousDirection = ReportTradesDirections.All;
			int streakLength = 0;
			List<Signal4Report> reportValues = new List<Signal4Report>(report.Values);
			for (int i = 0; i < reportValues.Count; i++)
			{
				Signal4Report tradeReport = reportValues[i];
				// Finalize builds EquityAfterCommission as a running sum from zero, so adding the
				// start capital gives the account value.
				double tradeEquity = tradeReport.EquityAfterCommission + this.StartCapital;
				if (this.maxEquity < tradeEquity)
				{
					this.maxEquity = Math.Max(this.maxEquity, tradeEquity);
					if (lastPeakReport != null)
					{
						// Truncated to whole days. The first new high only records the peak,
						// because there is no earlier peak to measure from.
						this.maxEquityDays = Math.Max(this.maxEquityDays, (int)tradeReport.enterTime.Subtract(lastPeakReport.enterTime).TotalDays);
					}
					lastPeakReport = tradeReport;
				}
				this.minEquity = Math.Min(this.minEquity, tradeEquity);
				ReportTradesDirections direction = (ReportTradesDirections)Math.Sign(tradeReport.ProfitLossAfterCommission);
				// When the sign changes, the finished streak length goes to the previous bucket.
				// For example, for P, P, L the Profit bucket is given 2 when the third trade
				// arrives.
				if (previousDirection != direction)
				{
					this.maxes[previousDirection].SetMaxConsequence(streakLength);
					streakLength = 0;
				}
				previousDirection = direction;
				this.maxes[direction].SetMaxProfit(tradeReport.ProfitLossAfterCommission, tradeReport.ProfitLossPercentAfterCommission);
				this.maxes[direction].ProfitLoss += tradeReport.ProfitLossAfterCommission;
				this.maxes[direction].ProfitLossPercent += tradeReport.ProfitLossPercentAfterCommission;
				this.maxes[direction].Count++;
				streakLength++;
				this.sumPL += tradeReport.ProfitLoss;
				this.sumPLAfterCommission += tradeReport.ProfitLossAfterCommission;
				// Zero or negative, because maxEquity was just raised to at least tradeEquity.
				this.currentDrawDown = tradeEquity - this.maxEquity;
				if (this.maxDD > this.currentDrawDown)
				{
					this.maxDD = this.currentDrawDown;
					this.dtMaxDD = tradeReport.exitTime;
					this.maxEquity4maxDD = this.maxEquity;
				}
				this.equity = tradeEquity;
			}
			// Closes the last streak, which the loop never ends by itself.
			this.maxes[previousDirection].SetMaxConsequence(streakLength);
			this.EquityDic = new Dictionary<DateTime, double>();
			if (ignoreExtraCalc)
			{
				this.FillEmptyRegression(results);
			}
			else
			{
				this.FillRegression(results, reportValues);
			}
			// Absolute gross profit divided by gross loss, or 0 when there is no loss. For
			// example, 300 / -150 gives 2.
			this.profitFactor = ((this.maxes[ReportTradesDirections.Loss].ProfitLoss != 0.0) ? Math.Abs(this.maxes[ReportTradesDirections.Profit].ProfitLoss / this.maxes[ReportTradesDirections.Loss].ProfitLoss) : 0.0);
			// Absolute net P/L after commission divided by maxDD. For example, 400 / -200 gives 2;
			// it is 0 when there was no drawdown.
			this.recoveryFactor = ((this.maxDD != 0.0) ? Math.Abs(this.sumPLAfterCommission / this.maxDD) : 0.0);
			// Net P/L as a percent of the start capital, or 0 unless the start capital is
			// positive.
			this.yieldPercent = ((!(this.StartCapital > 0.0)) ? 0.0 : (this.sumPLAfterCommission / this.StartCapital * 100.0));
			int countedTrades = this.maxes[ReportTradesDirections.Profit].Count + this.maxes[ReportTradesDirections.Loss].Count;
			this.averageDeal = ((countedTrades > 0) ? ((this.maxes[ReportTradesDirections.Profit].ProfitLoss + this.maxes[ReportTradesDirections.Loss].ProfitLoss) / countedTrades) : 0.0);
			this.averageDealPercent = ((countedTrades > 0) ? ((this.maxes[ReportTradesDirections.Profit].ProfitLossPercent + this.maxes[ReportTradesDirections.Loss].ProfitLossPercent) / countedTrades) : 0.0);
			this.profitAveragePercent = ((this.getTradesCount(ReportTradesDirections.Profit) == 0) ? 0.0 : (this.getPercentSPL(ReportTradesDirections.Profit) / this.getTradesCount(ReportTradesDirections.Profit)));
			// Average win divided by the absolute average loss. For example, 3 wins totalling 300
			// and 2 losses totalling -100 give 100 / 50 = 2. When either side is empty the field
			// keeps its earlier value, which is 0 on a fresh instance.
			if (this.maxes[ReportTradesDirections.Profit].Count > 0 && this.maxes[ReportTradesDirections.Loss].Count > 0)
			{
				double averageProfit = this.maxes[ReportTradesDirections.Profit].ProfitLoss / this.maxes[ReportTradesDirections.Profit].Count;
				double averageLoss = this.maxes[ReportTradesDirections.Loss].ProfitLoss / this.maxes[ReportTradesDirections.Loss].Count;
				if (averageLoss != 0.0)
				{
					this.profitness = averageProfit / Math.Abs(averageLoss);
				}
			}
			double profitablePercent = 0.0;
			// With no counted trades the metrics are zeroed. Setting maxDD to 0 also makes
			// maxDDpercent 0.
			if (this.getTradesCount(ReportTradesDirections.All) < 1)
			{
				this.yieldPercent = 0.0;
				this.profitFactor = 0.0;
				this.recoveryFactor = 0.0;
				this.maxDD = 0.0;
				profitablePercent = 0.0;
				this.averageDeal = 0.0;
				this.profitAveragePercent = 0.0;
			}
			else
			{
				// For example, 3 profitable trades out of 5 give 60.
				profitablePercent = 100.0 * this.getTradesCount(ReportTradesDirections.Profit) / this.getTradesCount(ReportTradesDirections.All);
			}
			results.Add(OptimizationResult.Kind.YieldPercent, this.yieldPercent);
			results.Add(OptimizationResult.Kind.ProfitFactor, this.profitFactor);
			results.Add(OptimizationResult.Kind.RecoveryFactor, this.recoveryFactor);
			results.Add(OptimizationResult.Kind.MaxDDPercent, this.maxDDpercent);
			results.Add(OptimizationResult.Kind.PofitablePercent, profitablePercent);
			results.Add(OptimizationResult.Kind.AverageTradePercent, this.averageDealPercent);
			// Uses report.Count, so trades outside the Profit and Loss buckets are included here.
			results.Add(OptimizationResult.Kind.TotalTrades, report.Count);
			results.Add(OptimizationResult.Kind.ProfitAveragePercent, this.profitAveragePercent);
			return results;
		}

		/// <summary>
		/// Adds the same four keys as FillRegression, so both paths give results of the same shape.
		/// </summary>
		private void FillEmptyRegression(Dictionary<OptimizationResult.Kind, double> resultset)
		{
			resultset.Add(OptimizationResult.Kind.KRegression, 0.0);
			resultset.Add(OptimizationResult.Kind.BRegression, 0.0);
			resultset.Add(OptimizationResult.Kind.C, 0.0);
			resultset.Add(OptimizationResult.Kind.D, 0.0);
		}

		/// <summary>
		/// Fits equity against closed-trade order and fills EquityDic. The result gets slope,
		/// intercept, residual spread and K * n / spread, with a NaN ratio turned into 0.
		/// </summary>
		private void FillRegression(Dictionary<OptimizationResult.Kind, double> resultset, List<Signal4Report> reportValues)
		{
			LinReg linReg = new LinReg();
			// The x values are 1, 2, 3 and so on, one per closed trade in order, not time.
			int tradeIndex = 1;
			List<KeyValuePair<double, double>> indexEquities = new List<KeyValuePair<double, double>>();
			// GroupBy keeps groups in the order their keys first appear, and g.Last() is the
			// group's last report in input order. Each exit trade therefore contributes the equity
			// after its last report.
			var closedTrades = (from g in reportValues.GroupBy((Signal4Report rv) => rv.ExitTradeID)
			select new { Id = g.Key, SumEquity = g.Last().Equity, SumEquityAfterCommission = g.Last().EquityAfterCommission, Date = g.Last().exitTime }).ToList();
			Dictionary<DateTime, int> shiftsByDate = new Dictionary<DateTime, int>();
			foreach (var item in closedTrades)
			{
				linReg.AddItem(tradeIndex, item.SumEquityAfterCommission);
				indexEquities.Add(new KeyValuePair<double, double>(tradeIndex, item.SumEquityAfterCommission));
				tradeIndex++;
				if (!this.EquityDic.ContainsKey(item.Date))
				{
					this.EquityDic.Add(item.Date, item.SumEquityAfterCommission);
					continue;
				}
				// Repeated exit times are pushed forward by 1, 2, ... milliseconds to keep keys
				// unique. For example, three closes at 10:00:00 get keys .000, .001 and .002.
				if (!shiftsByDate.ContainsKey(item.Date))
				{
					shiftsByDate.Add(item.Date, 1);
				}
				else
				{
					shiftsByDate[item.Date] = shiftsByDate[item.Date] + 1;
				}
				this.EquityDic.Add(item.Date.AddMilliseconds(shiftsByDate[item.Date]), item.SumEquityAfterCommission);
			}
			resultset.Add(OptimizationResult.Kind.KRegression, linReg.K);
			resultset.Add(OptimizationResult.Kind.BRegression, linReg.B);
			// Root mean square of the residuals around the fitted line.
			double sigma = linReg.GetSigma(indexEquities);
			resultset.Add(OptimizationResult.Kind.C, sigma);
			double sharpCoeff = linReg.SharpCoeff(sigma);
			// Only D has NaN replaced. With a single closed trade the slope denominator is 1 - 1 =
			// 0, so K and B are stored as NaN.
			resultset.Add(OptimizationResult.Kind.D, double.IsNaN(sharpCoeff) ? 0.0 : sharpCoeff);
		}
	}
	/// <summary>
	/// Keeps running sums for a least-squares line y = K x + B. For example, the points (1,100),
	/// (2,110) and (3,130) give n = 3, sumX = 6, sumY = 340, sumXY = 710 and sumX2 = 14.
	/// </summary>
	public class LinReg
	{
		private double sumX;

		private double sumY;

		private double sumXY;

		private double sumX2;

		private int n;

		public void AddItem(double x, double y)
		{
			this.n++;
			this.sumX += x;
			this.sumY += y;
			this.sumX2 += x * x;
			this.sumXY += x * y;
		}

		public double K
		{
			get
			{
				// For the example, (3 * 710 - 6 * 340) / (3 * 14 - 36) = 90 / 6 = 15. With n = 0
				// or all x equal this is 0 / 0, which is NaN.
				return (this.n * this.sumXY - this.sumX * this.sumY) / (this.n * this.sumX2 - this.sumX * this.sumX);
			}
		}

		public double B
		{
			get
			{
				// Reads K, so it is NaN whenever K is. For the example, (340 - 15 * 6) / 3 =
				// 83.33.
				return (this.sumY - this.K * this.sumX) / this.n;
			}
		}

		/// <summary>
		/// Unlike the other overload, this one neither rounds sigma nor checks it for zero.
		/// </summary>
		public double SharpCoeff(ICollection<KeyValuePair<double, double>> indexEquities)
		{
			double sigma = this.GetSigma(indexEquities);
			return this.K * this.n / sigma;
		}

		public double SharpCoeff(double sigma)
		{
			if (double.IsNaN(sigma))
			{
				return double.NaN;
			}
			// Sigma is rounded to a whole number with .NET's default to-even rounding, so anything
			// below 0.5 gives 0. For the example, sigma 2.357 rounds to 2, and 15 * 3 / 2 = 22.5.
			sigma = Math.Round(sigma, 0);
			if (sigma == 0.0)
			{
				return 0.0;
			}
			return this.K * this.n / sigma;
		}

		public double GetSigma(ICollection<KeyValuePair<double, double>> indexEquities)
		{
			double k = this.K;
			double b = this.B;
			double sumOfSquares = 0.0;
			foreach (KeyValuePair<double, double> indexEquity in indexEquities)
			{
				sumOfSquares += Math.Pow(indexEquity.Value - (k * indexEquity.Key + b), 2.0);
			}
			// Divides by the number of points passed in, not by n. An empty collection gives 0 /
			// 0, which is NaN.
			return Math.Sqrt(sumOfSquares / indexEquities.Count);
		}
	}
	/// <summary>
	/// One trade between an entry signal and an exit. The constructor sets the entry side and
	/// commission, and Finalize sets the exit, costs, P/L and running equity, then returns the same
	/// object.
	/// </summary>
	public class Signal4Report
	{
		/// <summary>
		/// Filled once by the static constructor with a readable text for every action value.
		/// </summary>
		private static readonly ConcurrentDictionary<AvailableActions, string> actionDescriptions;

		private int _OperationSize;

		private double enterComm;

		private double exitComm;

		private double repoComm;

		private CommissionCalculator commCalculator;

		private int workingTimeframe;

		private bool isReal;

		public static CultureInfo Culture;

		/// <summary>
		/// Adds a space after a lowercase letter that is followed by an uppercase one, and after an
		/// uppercase letter that starts a new capitalised word. For example, "OpenLong" becomes
		/// "Open Long" and "SLOrder" becomes "SL Order".
		/// </summary>
		private static string SeparateWords(string str)
		{
			return Regex.Replace(str, "([a-z](?=[A-Z])|[A-Z](?=[A-Z][a-z]))", "$1 ");
		}

		/// <summary>
		/// Culture is a public static field, so changing it changes the formatted times of every
		/// instance.
		/// </summary>
		static Signal4Report()
		{
			actionDescriptions = new ConcurrentDictionary<AvailableActions, string>();
			Culture = new CultureInfo("ru-RU");
			foreach (AvailableActions value in Enum.GetValues(typeof(AvailableActions)))
			{
				actionDescriptions.GetOrAdd(value, SeparateWords(value.GetDescriptionAttribute().Description));
			}
		}

		/// <summary>
		/// For reports that are not real this is ExitTradeID * 1000000 + EnterTradeID; for example,
		/// 7 and 42 give 7000042. Real reports combine exit ticks with the two signal ids instead.
		/// </summary>
		public long ID
		{
			get
			{
				if (!isReal)
				{
					return ExitTradeID * 1000000L + EnterTradeID;
				}
				return exitTime.Ticks + 13 * ExitSignalID + SignalID;
			}
		}

		public SignalPoint Signal
		{
			get;
			set;
		}

		public string EnterAction
		{
			get;
			set;
		}

		public string ExitAction
		{
			get;
			set;
		}

		public int OperationSize
		{
			get
			{
				return _OperationSize;
			}
			set
			{
				SetOperationSize(value);
			}
		}

		private void SetOperationSize(int value)
		{
			_OperationSize = value;
		}

		public double EnterPrice
		{
			get;
			set;
		}

		public DateTime enterTime
		{
			get;
			set;
		}

		public string EnterTime
		{
			get
			{
				return GetFormattedTime(enterTime);
			}
		}

		public double ExitPrice
		{
			get;
			set;
		}

		public DateTime exitTime
		{
			get;
			set;
		}

		public string ExitTime
		{
			get
			{
				return GetFormattedTime(exitTime);
			}
		}

		public double ProfitLoss
		{
			get;
			set;
		}

		public double ProfitLossPercent
		{
			get
			{
				// P/L as a percent of entry price times size. For example, 50 / (100 * 10) * 100
				// gives 5.
				return SELRABEX.Common.Helpers.ADUtils.Round(ProfitLoss / (EnterPrice * OperationSize) * 100.0, 0.01);
			}
		}

		public double ProfitLossAfterCommission
		{
			get;
			set;
		}

		public double ProfitLossPercentAfterCommission
		{
			get
			{
				return SELRABEX.Common.Helpers.ADUtils.Round(ProfitLossAfterCommission / (EnterPrice * OperationSize) * 100.0, 0.01);
			}
		}

		public double EnterComm
		{
			get
			{
				return enterComm;
			}
		}

		public string EnterComission
		{
			get
			{
				return enterComm.ToString("N2");
			}
		}

		public double ExitComm
		{
			get
			{
				return exitComm;
			}
		}

		public string ExitComission
		{
			get
			{
				return exitComm.ToString("N2");
			}
		}

		public double RepoComm
		{
			get
			{
				return repoComm;
			}
		}

		/// <summary>
		/// Empty when no repo cost was charged, which is always the case for positions that
		/// Finalize treats as long.
		/// </summary>
		public string RepoCommission
		{
			get
			{
				if (repoComm == 0.0)
				{
					return string.Empty;
				}
				return repoComm.ToString("N2");
			}
		}

		public int SignalID
		{
			get;
			set;
		}

		public int ExitSignalID
		{
			get;
			set;
		}

		public long EnterTradeID
		{
			get;
			set;
		}

		public long ExitTradeID
		{
			get;
			set;
		}

		public string ProfitLossN2
		{
			get
			{
				return ProfitLoss.ToString("N2");
			}
		}

		public string ProfitLossPercentN2
		{
			get
			{
				return ProfitLossPercent.ToString("N2");
			}
		}

		public double Equity
		{
			get;
			private set;
		}

		public double EquityAfterCommission
		{
			get;
			private set;
		}

		/// <summary>
		/// The entry commission is computed here from the size and the entry price, before any exit
		/// is known.
		/// </summary>
		public Signal4Report(long enterTradeId, SignalPoint sp, int opsize, CommissionCalculator commCalculator, int workingTimeframe, bool isReal)
		{
			this.isReal = isReal;
			Signal = sp;
			this.commCalculator = commCalculator;
			this.workingTimeframe = workingTimeframe;
			EnterAction = actionDescriptions[sp.ActionType];
			EnterTradeID = enterTradeId;
			SignalID = sp.SID;
			OperationSize = opsize;
			EnterPrice = sp.OperationPrice;
			enterTime = sp.OperationTime;
			enterComm = commCalculator.CalcCommission(OperationSize, EnterPrice);
		}

		/// <summary>
		/// Must run after the constructor. A short position, where the signal's CurrentPosition is
		/// below 0, flips the P/L sign and is charged repo between the two signals.
		/// </summary>
		public Signal4Report Finalize(long exitTradeId, double exitPrice, DateTime exitDate, SignalPoint closeSignal, double currentEquity, double currentEquityAfterCommission)
		{
			ExitAction = actionDescriptions[closeSignal.ActionType];
			ExitSignalID = closeSignal.SID;
			ExitTradeID = exitTradeId;
			ExitPrice = exitPrice;
			exitTime = exitDate;
			exitComm = commCalculator.CalcCommission(OperationSize, ExitPrice);
			repoComm = 0.0;
			int positionSign = 1;
			if (Signal.CurrentPosition < 0)
			{
				positionSign = -1;
				repoComm = commCalculator.CalcRepo(Signal.OperationPrice, closeSignal.OperationPrice, OperationSize, Signal.DateTime, closeSignal.DateTime);
			}
			// For example, a short entered at 100 and exited at 95 with size 10 gives -1 * (95 -
			// 100) * 10 = 50, before entry, exit and repo costs.
			double profitLoss = positionSign * (ExitPrice - EnterPrice) * OperationSize;
			ProfitLoss = profitLoss;
			ProfitLossAfterCommission = profitLoss - enterComm - exitComm - repoComm;
			// The caller passes in the running equity, so these fields hold cumulative equity
			// after this trade.
			Equity = currentEquity + ProfitLoss;
			EquityAfterCommission = currentEquityAfterCommission + ProfitLossAfterCommission;
			return this;
		}

		/// <summary>
		/// A negative timeframe shows seconds, values below 1440 show minutes, and larger values
		/// show the date only, with a four-digit year.
		/// </summary>
		private string GetFormattedTime(DateTime time)
		{
			string format = "";
			if (workingTimeframe < 0)
			{
				format = "d MMM yy HH:mm:ss";
			}
			else if (workingTimeframe < 1440)
			{
				format = "d MMM yy HH:mm";
			}
			else
			{
				format = "d MMM yyyy";
			}
			return time.ToString(format, Culture);
		}
	}
	/// <summary>
	/// Builds the ordered signal list and the first-operation-id map that GetTradesUnited hands to
	/// the pair maker.
	/// </summary>
	public class Signal4ReportGenerator
	{
		private CommissionCalculator commCalculator;

		private int workingTimeframe;

		private ReportType reportType;

		public bool Invalid
		{
			get;
			private set;
		}

		public Signal4ReportGenerator(ReportType reportType, IDictionary<int, List<PseudoTrade>> openTrades, IDictionary<int, List<PseudoTrade>> closeTrades, double commission, SlippageTypes commissionType, int workingTimeframe, double repoCommission = 0.0)
			: this(reportType, openTrades, closeTrades, new CommissionCalculator(commissionType, commission, repoCommission), workingTimeframe)
		{
		}

		public Signal4ReportGenerator(IDictionary<int, List<PseudoTrade>> openTrades, IDictionary<int, List<PseudoTrade>> closeTrades, double commission, SlippageTypes commissionType, int workingTimeframe, double repoCommission = 0.0)
			: this(ReportType.NotSpecified, openTrades, closeTrades, new CommissionCalculator(commissionType, commission, repoCommission), workingTimeframe)
		{
		}

		public Signal4ReportGenerator(IDictionary<int, List<PseudoTrade>> openTrades, IDictionary<int, List<PseudoTrade>> closeTrades, CommissionCalculator commCalculator, int workingTimeframe)
			: this(ReportType.NotSpecified, openTrades, closeTrades, commCalculator, workingTimeframe)
		{
		}

		/// <summary>
		/// FillOpenClose runs outside the try, so its exceptions reach the caller. Only the id map
		/// is protected.
		/// </summary>
		public Signal4ReportGenerator(ReportType reportType, IDictionary<int, List<PseudoTrade>> openTrades, IDictionary<int, List<PseudoTrade>> closeTrades, CommissionCalculator commCalculator, int workingTimeframe)
		{
			this.reportType = reportType;
			FillOpenClose(openTrades, closeTrades);
			Invalid = false;
			try
			{
				// Dictionary.Add throws if one signal key has trades in both dictionaries. The
				// catch then empties the map and sets Invalid.
				foreach (int signalKey in openTrades.Keys.ToList())
				{
					if (openTrades[signalKey].Count > 0)
					{
						firstOperationIds.Add(signalKey, openTrades[signalKey].First().OperationID);
					}
				}
				foreach (int signalKey in closeTrades.Keys.ToList())
				{
					if (closeTrades[signalKey].Count > 0)
					{
						firstOperationIds.Add(signalKey, closeTrades[signalKey].First().OperationID);
					}
				}
			}
			catch
			{
				firstOperationIds.Clear();
				Invalid = true;
			}
			this.commCalculator = commCalculator;
			this.workingTimeframe = workingTimeframe;
		}

		/// <summary>
		/// Field initializers run before any constructor body, whatever their position in the file,
		/// so these collections exist when FillOpenClose uses them.
		/// </summary>
		private List<SignalPoint> signalsRightOrder = new List<SignalPoint>();

		private HashSet<int> signalsRightOrderIds = new HashSet<int>();

		private Dictionary<int, long> firstOperationIds = new Dictionary<int, long>();

		/// <summary>
		/// AsReadOnly wraps the live list, so signals added later through AddSignal show through
		/// the returned collection.
		/// </summary>
		public ReadOnlyCollection<SignalPoint> GetSignalsRightOrder()
		{
			if (signalsRightOrder == null)
			{
				return new List<SignalPoint>().AsReadOnly();
			}
			return signalsRightOrder.AsReadOnly();
		}

		/// <summary>
		/// Sorts the first signals by SignalID and splits them into consecutive runs of the same
		/// OrderType, then sorts each run. For example, ids 1 (Buy, position 2), 2 (Buy, 1), 3
		/// (Sell, -1) and 4 (Sell, 0) come out as 2, 1, 4, 3.
		/// </summary>
		private void FillOpenClose(IDictionary<int, List<PseudoTrade>> openTrades, IDictionary<int, List<PseudoTrade>> closeTrades)
		{
			if (openTrades.Count + closeTrades.Count == 0)
			{
				return;
			}
			List<SignalPoint> signals = new List<SignalPoint>();
			foreach (int signalKey in openTrades.Keys.ToList())
			{
				if (openTrades[signalKey].Count > 0)
				{
					signals.Add(openTrades[signalKey].First().Signal);
				}
			}
			foreach (int signalKey in closeTrades.Keys.ToList())
			{
				if (closeTrades[signalKey].Count > 0)
				{
					signals.Add(closeTrades[signalKey].First().Signal);
				}
			}
			if (signals.Count == 0)
			{
				return;
			}
			// LINQ OrderBy is stable, so signals with equal ids keep their collection order.
			signals = signals.OrderBy((SignalPoint s) => s.SignalID).ToList();
			enumOrderType orderType = signals[0].OrderType;
			List<SignalPoint> buffer = new List<SignalPoint>();
			buffer.Add(signals[0]);
			for (int i = 1; i < signals.Count; i++)
			{
				SignalPoint signalPoint = signals[i];
				if (signalPoint.OrderType == orderType)
				{
					buffer.Add(signalPoint);
					continue;
				}
				ProcessBuffer(buffer, orderType);
				buffer.Clear();
				buffer.Add(signalPoint);
				orderType = signalPoint.OrderType;
			}
			ProcessBuffer(buffer, orderType);
		}

		/// <summary>
		/// Buy runs are sorted by ascending CurrentPosition and every other order type by
		/// descending position.
		/// </summary>
		private void ProcessBuffer(List<SignalPoint> buffer, enumOrderType orderType)
		{
			List<SignalPoint> list;
			if (orderType == enumOrderType.Buy)
			{
				list = buffer.OrderBy((SignalPoint s) => s.CurrentPosition).ToList();
			}
			else
			{
				list = buffer.OrderByDescending((SignalPoint s) => s.CurrentPosition).ToList();
			}
			for (int i = 0; i < list.Count; i++)
			{
				signalsRightOrder.Add(list[i]);
				signalsRightOrderIds.Add(list[i].SignalID);
			}
		}

		/// <summary>
		/// Ignores a signal whose SignalID is already listed.
		/// </summary>
		internal void AddSignal(SignalPoint signal)
		{
			if (!signalsRightOrderIds.Contains(signal.SignalID))
			{
				signalsRightOrder.Add(signal);
				signalsRightOrderIds.Add(signal.SignalID);
			}
		}

		/// <summary>
		/// Keeps the first id recorded for a key; later ids are ignored.
		/// </summary>
		internal void UpdateOperationId(int signalKey, long operationId)
		{
			if (!firstOperationIds.ContainsKey(signalKey))
			{
				firstOperationIds.Add(signalKey, operationId);
			}
		}

		/// <summary>
		/// Uses the lists as they are at call time. If MakePairs throws, the result is an empty
		/// report dictionary and Invalid is set.
		/// </summary>
		public PairsWithAverPriceAndSystemMoney GetTradesUnited(bool isReal = false)
		{
			PairMaker pairMaker = PairMakerFactory.GetPairMaker(reportType, signalsRightOrder, firstOperationIds, commCalculator, workingTimeframe, isReal);
			PairsWithAverPriceAndSystemMoney result;
			try
			{
				result = pairMaker.MakePairs();
			}
			catch
			{
				result = new PairsWithAverPriceAndSystemMoney(new Dictionary<long, Signal4Report>(), null, null);
				Invalid = true;
			}
			return result;
		}
	}
	/// <summary>
	/// Mirrors robot messages into a bound DataTable, keyed by message id and skipping ids already
	/// present. Row-changing calls go through one lock.
	/// </summary>
	public class RobotLogUpdater : IDataTableUpdatable
	{
		private object locker = new object();

		private Control _owner;

		private DataTable _table;

		public Action<bool> VisibilityChanged
		{
			get;
			set;
		}

		public Control Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = value;
			}
		}

		public DataTable Table
		{
			get
			{
				return _table;
			}
			set
			{
				_table = value;
			}
		}

		/// <summary>
		/// Takes no lock itself; AddRow wraps it. Rows.Find needs the table to have a primary key,
		/// and the message id is looked up as that key.
		/// </summary>
		public void DoAddRow(RobotMessageEntity msg)
		{
			_table.BeginLoadData();
			if (msg != null && _table.Rows.Find(msg.IdPersonalMessage) == null)
			{
				DataRow dataRow = _table.NewRow();
				dataRow["IdPersonalMessage"] = msg.IdPersonalMessage;
				dataRow["Initiator"] = msg.Initiator;
				dataRow["Category"] = msg.Category;
				dataRow["DtPersonalMessage"] = msg.DtPersonalMessage;
				dataRow["Text"] = msg.Text;
				dataRow["RobotName"] = msg.RobotName;
				dataRow["Message"] = msg;
				_table.Rows.Add(dataRow);
			}
			_table.EndLoadData();
		}

		/// <summary>
		/// A message that is not a RobotMessageEntity arrives as null, so nothing is added.
		/// </summary>
		public void AddRow(IPersonalMessage row)
		{
			lock (locker)
			{
				try
				{
					DoAddRow(row as RobotMessageEntity);
				}
				catch (Exception ex)
				{
					LogFileManager.AddError("RobotLogUpdater.AddRow", ex, "error");
				}
			}
		}

		/// <summary>
		/// Existing ids are read once, before loading, and the id column is cast to int.
		/// </summary>
		public void BulkAddRow(List<IPersonalMessage> messageEntities)
		{
			lock (locker)
			{
				try
				{
					HashSet<int> existingIds = new HashSet<int>();
					foreach (DataRow row in _table.Rows)
					{
						existingIds.Add((int)row["IdPersonalMessage"]);
					}
					_table.BeginLoadData();
					foreach (IPersonalMessage messageEntity in messageEntities)
					{
						if (messageEntity is RobotMessageEntity && !existingIds.Contains(messageEntity.IdPersonalMessage))
						{
							// A message that is not a robot message is skipped, as in DoAddRow.
							RobotMessageEntity robotMessageEntity = messageEntity as RobotMessageEntity;
							DataRow dataRow = _table.NewRow();
							dataRow["IdPersonalMessage"] = robotMessageEntity.IdPersonalMessage;
							dataRow["Initiator"] = robotMessageEntity.Initiator;
							dataRow["Category"] = robotMessageEntity.Category;
							dataRow["DtPersonalMessage"] = robotMessageEntity.DtPersonalMessage;
							dataRow["Text"] = robotMessageEntity.Text;
							dataRow["RobotName"] = robotMessageEntity.RobotName;
							dataRow["Message"] = robotMessageEntity;
							_table.Rows.Add(dataRow);
						}
					}
					_table.EndLoadData();
				}
				catch (Exception ex)
				{
					LogFileManager.AddError("RobotLogUpdater.AddRow", ex, "error");
				}
			}
		}

		/// <summary>
		/// Does nothing while the owner control has not been created. A null list removes every
		/// row, and otherwise each id is looked up by primary key.
		/// </summary>
		public void Clear(List<int> messages = null)
		{
			if (!_owner.Created)
			{
				return;
			}
			lock (locker)
			{
				try
				{
					_table.BeginLoadData();
					if (messages == null)
					{
						_table.Rows.Clear();
					}
					else
					{
						foreach (int message in messages)
						{
							DataRow dataRow = _table.Rows.Find(message);
							if (dataRow != null)
							{
								_table.Rows.Remove(dataRow);
							}
						}
					}
					_table.EndLoadData();
				}
				catch (Exception ex)
				{
					LogFileManager.AddError("RobotLogUpdater.Clear", ex, "error");
				}
			}
		}

		/// <summary>
		/// Clear and BulkAddRow each take the lock on their own. If the owner is not created yet,
		/// old rows stay and only new ids are added.
		/// </summary>
		public void Reload(List<IPersonalMessage> messageEntities)
		{
			Clear();
			BulkAddRow(messageEntities);
		}
	}

}
