/*
 * Declares a commission rule that reports its ObjectGroup and prices a trade from quantity, price,
 * instrument info, account and direction.
 */
using SELRABEX.Common.DataStructures;

namespace Core.Commissions
{
    public interface ICommission
    {
        ObjectGroup ObjectGroup { get; }
        /// <summary>
        /// Returns decimal, so money values stay in base 10 without binary floating-point rounding.
        /// </summary>
        decimal GetCommission(decimal quantity, decimal price, FinInfoExtEntity info,
                              ClientAccountEntity accountEntity, OrderDirection dir);
    }
}
