/*
 * Declares a callback that receives a whole batch of sub-account balances as one enumerable, not
 * one call per balance.
 */
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
namespace Core
{
    public delegate void BalanceChangedHandler(IEnumerable<ClientSubAccountBalance> updates);
}
