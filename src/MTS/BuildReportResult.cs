/*
 * Holds the outcome of a report build: trade pairs keyed by ID, the report draft, optimization
 * metrics by kind, and an optional average price and system money. Values are set only through the
 * constructors or Update, which assign the passed references as they are.
 */
using System.Collections.Generic;
using static TA.OptimizationResult;

namespace MTS
{
	public class BuildReportResult
	{
		public decimal? ReportAveragePrice { get; private set; }

		public decimal? SystemMoney { get; private set; }

		public Dictionary<long, Signal4Report> Trades { get; private set; }

		public ReportDraft ReportDraft { get; private set; }

		public Dictionary<Kind, double> OptimizationResults { get; private set; }

		/// <summary>  Пустой результат. </summary>
		public BuildReportResult()
		{
			// An empty result has empty collections, not null ones, while ReportAveragePrice and
			// SystemMoney stay null.
			Trades = new Dictionary<long, Signal4Report>();
			ReportDraft = new ReportDraft();
			OptimizationResults = new Dictionary<Kind, double>(); ;
		}

		public BuildReportResult(Dictionary<long, Signal4Report> trades, ReportDraft reportDraft, Dictionary<Kind, double> optimizationResults)
		{				
			Trades = trades;
			ReportDraft = reportDraft;
			OptimizationResults = optimizationResults;
		}

		/// <summary>
		/// With a null pairs object, Trades, ReportAveragePrice and SystemMoney stay null, but the
		/// draft and optimization results are still assigned.
		/// </summary>
		public BuildReportResult(PairsWithAverPriceAndSystemMoney pairsWithAverPriceAndSystemMoney, ReportDraft reportDraft, Dictionary<Kind, double> optimizationResults)
		{
			if (pairsWithAverPriceAndSystemMoney != null)
			{
				ReportAveragePrice = pairsWithAverPriceAndSystemMoney.AverPrice;
				SystemMoney = pairsWithAverPriceAndSystemMoney.SystemMoney;
				Trades = pairsWithAverPriceAndSystemMoney.Pairs;
			}

			ReportDraft = reportDraft;
			OptimizationResults = optimizationResults;
		}

		/// <summary>
		/// Same as the constructor above, except that a null pairs object keeps the trades, average
		/// price and money already held.
		/// </summary>
		public void Update(PairsWithAverPriceAndSystemMoney pairsWithAverPriceAndSystemMoney, ReportDraft reportDraft, Dictionary<Kind, double> optimizationResults)
		{
			if (pairsWithAverPriceAndSystemMoney != null)
			{
				ReportAveragePrice = pairsWithAverPriceAndSystemMoney.AverPrice;
				SystemMoney = pairsWithAverPriceAndSystemMoney.SystemMoney;
				Trades = pairsWithAverPriceAndSystemMoney.Pairs;
			}

			ReportDraft = reportDraft;
			OptimizationResults = optimizationResults;
		}
	}
}
