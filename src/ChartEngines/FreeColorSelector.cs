/*
 * Hands out color indices from a pool, removing each one as it is issued and refilling from the
 * initial list when the pool runs out. The chart's ExtGetColor turns an index into a Color. In
 * shuffled mode the pick is random; otherwise indices come out in list order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ChartEngines
{
    public class FreeColorSelector
    {
        private System.Random rndGenerator;

        public List<int> FreeColorIndexList; //list of free color index
        private List<int> Colors4Init;
        private TorlafenChart Chart;
        private bool shuffled = true;

        public FreeColorSelector(TorlafenChart chart, List<int> initColors, bool shfl)
        {
            shuffled = shfl;

            Chart = chart;
            Colors4Init = initColors;
            rndGenerator = new System.Random();
            // The free list is a copy, but Colors4Init keeps the caller's list, so later changes
            // to that list affect refills.
            FreeColorIndexList = new List<int>(initColors);
        }

        public Color GetFreeColor(out int index)
        {
            if (FreeColorIndexList.Count == 0)
            {
                // If initColors was empty, the pool stays empty after the refill, and the indexer
                // throws ArgumentOutOfRangeException.
                RefillColorIndexList();
            }

            //get free color
            int index2 = shuffled ? rndGenerator.Next(FreeColorIndexList.Count) : 0;
            index = FreeColorIndexList[index2];
            FreeColorIndexList.RemoveAt(index2);
            return Chart.ExtGetColor(index);
        }

        public void ReserveColorIndex(int index)
        {
            // Only the first occurrence is removed. An index that is not in the pool is ignored.
            if (FreeColorIndexList.Contains(index))
            {
                FreeColorIndexList.Remove(index);
            }
        }

        public void RefillColorIndexList()
        {
            // Appends without clearing, so a refill while indices remain duplicates them. For
            // example, pool {3} with init {1,2,3} becomes {3,1,2,3}.
            FreeColorIndexList.AddRange(Colors4Init);
        }
    }
}
