/*
 * Splits a money sum into whole lots across the selected portfolio items. Init stores the items,
 * rounds a starting sum up to a market-board money step and distributes it at once. Distribute can
 * then be called again with another sum, optionally holding one item's quantity fixed. Each pass
 * first gives every selected item an equal share, rounded down to whole lots, and then spends the
 * remainder one lot at a time, starting with the dearest lots. Results go back to the items
 * through SetBuyQuantityAndPercent, which also receives the whole sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TA.Portfolio
{
    public interface IPortfolioItem
    {
        int Id { get; }
        double CurrentPrice { get; }
        double LotPrice { get; }
        int LotSize { get; }
        int BuyQuantity { get; }
        bool Take { get; }
        void SetBuyQuantityAndPercent(int quantity, double sum);
    }
    public class PortfolioDistributor
    {
        /// <summary>
        /// Все элементы портфеля
        /// </summary>
        List<IPortfolioItem> items;
        public PortfolioDistributor()
        {
            
        }
        public double AvailableSum { get; private set; } 
        public double MinimumSum { get; private set; }

        public bool IsInited { get; private set; }
        /// <summary>
        /// Returns 10 for the "СПБ" board and 5000 for any other board, including null.
        /// </summary>
        private int GetMoneyStep(string marketBoard)
        {
            if (marketBoard == "СПБ")
                return 10;
            else
                return 5000;
        }

        /// <summary>
        /// IsInited is set before the empty check, so with no items later Distribute calls just
        /// return and both sums keep their old values. Example with lot prices 1200, 800 and 300
        /// and step 5000: 1200 * 3 = 3600, (int)(3600 / 5000) = 0, plus 1 gives 5000. An exact
        /// multiple is still pushed up one step, so 10000 becomes 15000.
        /// </summary>
        public void Init(List<IPortfolioItem> items, string currentMarketBoard)
        {
            int moneyStep = GetMoneyStep(currentMarketBoard);
            this.items = items;
            IsInited = true;
            if (items.Count == 0)
                return;
            var maximalPrice = items.Select(itm => itm.LotPrice).Max();
            var maximalDistrib = maximalPrice * items.Count;

            //Округляем до нужного порядка
            AvailableSum = ((int)(maximalDistrib / moneyStep) + 1) * moneyStep;
            MinimumSum = AvailableSum;
            Distribute(MinimumSum);


        }
        /// <summary>
        /// Переопределить распределение
        /// </summary>
        /// <param name="summ">Сумма распределения</param>
        /// <param name="fixedItem">Элемент, количество которого нужно зафиксировать</param>
        public void Distribute(double summ, IPortfolioItem fixedItem = null)
        {
            // Only items with Take set are used; if Init has not run or none are taken, nothing
            // changes.
            if (!IsInited)
                return;
            //Выбираем выбранные
            var enabledItems = items.Where(itm => itm.Take).ToList();
            if (enabledItems.Count == 0)
                return;
            if (fixedItem != null)
            {

                // The fixed item's current cost is taken off the sum and the item is left out of
                // the pass, so its quantity stays as it is. A cost above the sum throws.
                var sumToDistribute = fixedItem.BuyQuantity * fixedItem.LotPrice;
                if (sumToDistribute > summ)
                    throw new ArgumentOutOfRangeException();
                ProcessDistribute(summ - sumToDistribute, enabledItems.Except(new List<IPortfolioItem>() { fixedItem }));

            }
            else
                ProcessDistribute(summ, enabledItems);
            return;

        }

        /// <summary>
        /// Example with sum 5000 and lots 1200 and 300: each share is 2500, giving 2 lots (2400)
        /// and 8 lots (2400). That leaves 200, which is less than 300, so nothing more is bought.
        /// The minimalPrice &gt; 0 check and the strict comparisons keep the top-up loop finite,
        /// because each pass buys at least the cheapest lot.
        /// </summary>
        private static void ProcessDistribute(double summ, IEnumerable<IPortfolioItem> enabledItems)
        {
            if (enabledItems.Count() == 0)
                return;
            double filledSum = 0;
            var pieceSum = summ / enabledItems.Count();
            //Изначальное распределение
            foreach (var itm in enabledItems)
            {
                var quantity = (int)(pieceSum / itm.LotPrice);
                itm.SetBuyQuantityAndPercent(quantity, summ);
                filledSum += quantity * itm.LotPrice;
            }
            //Остаток на добавление
            var needToFill = summ - filledSum;
            //Минимальная цена лота
            var minimalPrice = enabledItems.Min(itm => itm.LotPrice);

            //Докупаем лоты, на сумму остатка
            filledSum = 0;
            if (minimalPrice > 0)
            {
                while (needToFill > minimalPrice)
                {
                    // Dearer lots get first claim on the remainder in each pass. An item gets one
                    // more lot only while the remainder is strictly greater than its lot price.
                    foreach (var itm in enabledItems.OrderByDescending(itm => itm.LotPrice))
                    {
                        if (needToFill > itm.LotPrice)
                        {
                            itm.SetBuyQuantityAndPercent(itm.BuyQuantity + 1, summ);
                            needToFill -= itm.LotPrice;
                        }
                    }
                }
            }
        }
    }

    
}
