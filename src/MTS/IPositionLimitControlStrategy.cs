/*
 * Contract for position limits in a named unit: minimum value per lot, new limits from the current
 * position, balance updates, and maximum position from capital and price.
 */
using TA.Script;

namespace MTS
{
    public interface IPositionLimitControlStrategy
    {
        string Unit { get; }

        decimal GetMinValue(decimal lotSize);
        MinMaxCurrent GetNewCurrentValue(CurrentPosition currentPosition, decimal minShort, decimal maxLong, decimal current, int lotSize, bool useStartPositionChecked);
        void SetBalance(decimal balance);

        int GetMaxPosition(decimal initCapital, decimal currentPrice);
    }
}
