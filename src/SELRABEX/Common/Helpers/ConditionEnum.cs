/*
 * Five comparison relations, ordered from strictly less to strictly greater.
 */
namespace SELRABEX.Common.Helpers
{
    public enum ConditionEnum
    {
        Less,
        LessOrEqual,
        Equal,
        GreaterOrEqual,
        Greater
    }

}
