/*
 * A serializable record of one test run's results: drawdown, return, deal count, profit and loss
 * figures, equity as a string, an algorithm hash, the last date, commission settings and starting
 * capital.
 */
using System;

namespace MTS.Reports
{
    /// <summary>
    /// Marks the type for runtime serialization, so every public property is persisted together.
    /// </summary>
    [Serializable]
    public class TestSaveObject
    {
        public double DrawDown { get; set; }
        public double Return { get; set; }
        public double TorlafenSigma { get; set; }
        public double Limit { get; set; }
        public int DealsCount { get; set; }
        public String EquityStr { get; set; }
        public string AlgorithmHash { get; set; }
        public int RecovTime { get; set; }
        public double ProfitFactor { get; set; }
        public double Winning { get; set; }
        public double ProfitablePercent { get; set; }
        public double AverPercentProfit { get; set; }
        public double AverPercentLoss { get; set; }
        public DateTime LastDate { get; set; }
        public double Commission { get; set; }
        public int CommissionType { get; set; }
        public double RepoCommission { get; set; }
        public double StartCapital { get; set; }
    }

}
