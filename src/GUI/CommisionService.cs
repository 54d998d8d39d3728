using SELRABEX.Common.DataStructures;
using Core.Commissions;

namespace GUI
{
    /// <summary>
    /// The broker's fee for an order the new-order ticket describes: the order's value (quantity
    /// times price, as the ticket's sum is shown) at the account's fee rate, in percent, for the
    /// market the instrument trades on.
    /// </summary>
    public class CommisionService : ICommissionService
    {
        public decimal GetCommission(decimal quantity, decimal price, FinInfoExtEntity info, ClientAccountEntity account, OrderDirection dir)
        {
            if (info == null || account == null)
                return 0;
            return quantity * price * (decimal)GetFeeRate(info.IdGate, account) / 100m;
        }

        private static double GetFeeRate(Gate gate, ClientAccountEntity account)
        {
            switch (gate)
            {
                case Gate.MICEX:
                    return account.MICEX_FeeRate;
                case Gate.SELT:
                    return account.SELT_FeeRate;
                case Gate.SPBEX:
                    return account.SPBEX_FeeRate;
                case Gate.OTC:
                    return account.OTC_FeeRate;
                default:
                    return 0;
            }
        }
    }
}
