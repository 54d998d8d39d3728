/*
 * Tests whether a trade limit request and a response describe the same limit by comparing BuySell,
 * IdAccount, IdRazdel, IdMarketBoard, IdObject and Price, all six of which must be equal.
 */
namespace Core.Extensions.EntityExtensions
{
    using SELRABEX.Common.DataStructures;

    public static class TradeLimitResponseEntityExtensions
    {
        public static bool EqualToResponse(this TradeLimitRequestEntity entity, TradeLimitResponseEntity equalTo)
        {
            return entity.BuySell == equalTo.BuySell
                && entity.IdAccount == equalTo.IdAccount
                && entity.IdRazdel == equalTo.IdRazdel
                && entity.IdMarketBoard == equalTo.IdMarketBoard
                && entity.IdObject == equalTo.IdObject
                && entity.Price == equalTo.Price;
        }
    }
}
