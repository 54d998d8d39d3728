/*
 * Chooses prices for client trade positions and a currency coefficient for bonds, using data read
 * from DataStorageShared. For shares, bonds, index and liquid bonds, FairPrice replaces the
 * previous last price when that price is 0 or when PrevFairPriceDate falls 10 or more days after
 * PrevLastDate. Other groups use PrevLast or PrevQuote as they are.
 */
namespace Core.Helpers
{
    #region Using Directives

    using System;
    using System.Text;

    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;

    #endregion

    /// <summary>
    /// Класс с математическими функциями
    /// </summary>
    public static class MathHelper
    {
        /// <summary>
        /// sb may be null; when given, it only collects a tab-separated trace of the dates and the
        /// chosen price source. A position without finInfoExt is priced at 0.
        /// </summary>
        public static double GetPositionPrice(ClientTradePosition position, StringBuilder sb)
        {
            var finInfoExt = position.finInfoExt;
            if (finInfoExt == null)
            {
                return 0d;
            }

            var price = finInfoExt.PrevLast;
            if (DataStorageShared.GetObjectGroup(position.IdObject).IsIn(ObjectGroup.Shares, ObjectGroup.Bonds, ObjectGroup.Index, ObjectGroup.LiquidBonds))
            {
                // Only the date parts count: a PrevLastDate on day 1 and a PrevFairPriceDate on
                // day 11 differ by 10 days, which triggers the FairPrice fallback, while 9 days
                // would not.
                var isNoExchange = finInfoExt.PrevFairPriceDate.Date.Subtract(finInfoExt.PrevLastDate.Date).TotalDays >= 10;

                sb?.Append(string.Format("\tPrevFairPriceDate: {0:d}", finInfoExt.PrevFairPriceDate));
                sb?.Append(string.Format("\tPrevLastDate: {0:d}", finInfoExt.PrevLastDate));

                if (price == 0d || isNoExchange)
                {
                    sb?.Append("\tprice=" + (finInfoExt.FairPrice == 0d ? "PrevLast" : "FairPrice"));

                    // When FairPrice is also 0, PrevLast is returned even if it is 0, and the
                    // trace then names PrevLast.
                    return finInfoExt.FairPrice != 0d ? finInfoExt.FairPrice : price;
                }
            }

            sb?.Append(string.Format("\tprice=PrevLast: {0}", price));
            return price;
        }

        /// <summary>
        /// Unlike GetPositionPrice, the listed groups here take FairPrice even when it is 0,
        /// Currency takes PrevLast, and every other group keeps PrevQuote.
        /// </summary>
        public static double GetPositionPrevQuote(ClientTradePosition position)
        {
            var finInfoExt = position.finInfoExt;
            if (finInfoExt == null)
            {
                return 0d;
            }

            var quote = finInfoExt.PrevQuote;
            switch (DataStorageShared.GetObjectGroup(position.IdObject))
            {
                case ObjectGroup.Shares:
                case ObjectGroup.Bonds:
                case ObjectGroup.Index:
                case ObjectGroup.LiquidBonds:
                    var isNoExchange = finInfoExt.PrevFairPriceDate.Date.Subtract(finInfoExt.PrevLastDate.Date).TotalDays >= 10;
                    if (finInfoExt.PrevLast != 0 && !isNoExchange)
                    {
                        quote = finInfoExt.PrevLast;
                    }
                    else
                    {
                        quote = finInfoExt.FairPrice;
                    }

                    break;
                case ObjectGroup.Currency:
                    quote = finInfoExt.PrevLast;
                    break;
            }

            return quote;
        }

        /// <summary>
        /// Функция для расчета валютного коэффициента облигации
        /// </summary>
        public static decimal GetBondsCurrencyCoefficient(int idFi)
        {
            // The coefficient stays 1 for any object that is not a bond, when either currency has
            // no FinInfoExt entry, or when the bond currency's FairPrice is 0.
            var coefficient = decimal.One;

            var @object = DataStorageShared.GetObject(idFi);
            if (DataStorageShared.GetObjectGroup(@object) != ObjectGroup.Bonds)
            {
                return coefficient;
            }

            var marketBoardInstrument = DataStorageShared.GetMarketBoard(idFi);
            var idObjectBonds = marketBoardInstrument?.IdObjectCurrency ?? -1;
            var idObjectNominal = @object.IdObjectFaceUnit;

            var idFiBonds = DataStorageShared.GetIdFI(idObjectBonds, MarketBoardType.Currency);
            var idFiNominal = DataStorageShared.GetIdFI(idObjectNominal, MarketBoardType.Currency);

            if (DataStorageShared.FinInfoExt.TryGetValue(idFiBonds, out var curFiBonds) &&
                DataStorageShared.FinInfoExt.TryGetValue(idFiNominal, out var curFiNominal))
            {
                // The coefficient is the nominal currency's fair price divided by the bond
                // currency's: fair prices of 90 and 100 give 0.9.
                coefficient = curFiBonds.FairPrice == 0
                        ? decimal.One
                        : (decimal)(curFiNominal.FairPrice / curFiBonds.FairPrice);
            }

            return coefficient;
        }
    }
}
