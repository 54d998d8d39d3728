/*
 * Computes trade commission, either as a percentage of trade value or as a fixed amount per unit.
 * It also computes a repo charge that accrues daily for positions held across calendar days. All
 * settings can be replaced through Update.
 */
using System;
using TA.Script;

namespace MTS
{
    public class CommissionCalculator
    {
        SlippageTypes commissionType;
        double commission;
        double repoCommission;
        public CommissionCalculator(SlippageTypes commissionType, double commission, double repoCommission)
        {   
            this.commissionType = commissionType;
            this.commission = commission;
            this.repoCommission = repoCommission;
        }
        public double CalcCommission(int size, double price)
        {
            // In percentage mode, 10 units at 50 with commission 0.1 cost 10*50*0.001 = 0.5. Any
            // other type charges commission per unit: 10*0.1 = 1.
            if (this.commissionType == SlippageTypes.Percentage)
                return size * price * (this.commission / 100.0);

            return size * this.commission;
        }

        internal void Update(SlippageTypes commissionType, double commission, double repoCommission)
        {
            this.commissionType = commissionType;
            this.commission = commission;
            this.repoCommission = repoCommission;
        }
        /// <summary>Вычисление коммисии за репо для сделок.</summary>
        internal double CalcRepo(double openPrice, double closePrice,int operationSize, DateTime openTime, DateTime closeTime)
        {
            // Counts whole calendar days between the two dates, so a trade opened and closed on
            // the same day pays no repo. Example: open 100, close 110, 10 units, rate 7, 3 days
            // gives 105*10*0.07/365*3 ≈ 0.604.
            int Period = (closeTime.Date - openTime.Date).Days;
            return ((openPrice + closePrice) / 2.0) * operationSize * (repoCommission / 100.0) / 365.0 * Period;
        }
    }
}
