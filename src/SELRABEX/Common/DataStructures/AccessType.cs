/*
 * Access levels numbered from None = 0 through Owner = 5, in steps of one.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum AccessType
    {
        None = 0,
        Controller = 1,
        Trader = 2,
        SeniorTrader = 3,
        Administrator = 4,
        Owner = 5,
    }
}
