/*
 * Declares a commission service that takes the same GetCommission inputs as ICommission but has no
 * ObjectGroup.
 */
using SELRABEX.Common.DataStructures;
using Core.Commissions;

namespace Core.Commissions
{
    public interface ICommissionService
    {
        decimal GetCommission(decimal quantity, decimal price, FinInfoExtEntity info, ClientAccountEntity account, OrderDirection dir);
    }
}
