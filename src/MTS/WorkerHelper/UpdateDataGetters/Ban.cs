/*
 * Time-limited ban tied to a count of missing bars; it lifts once its time runs out or after the
 * same count has been reported more than ten times.
 */
using System;

namespace MTS.WorkerHelper.UpdateDataGetters
{
    public class Ban
    {
        private int banTimeInSeconds;
        private int missWidth;
        private int equalCount;

        public DateTime BanStart { get; private set; }

        public Ban(int missWidth, int banTimeInSeconds)
        {
            BanStart = DateTime.Now;
            this.missWidth = missWidth;
            this.banTimeInSeconds = banTimeInSeconds;
        }

        private Ban()
        {
            BanStart = DateTime.MinValue;
        }

        /// <summary>
        /// Empty has BanStart at DateTime.MinValue, so IsBanValid returns false before touching any
        /// field and the shared instance is never changed.
        /// </summary>
        static readonly Ban empty = new Ban();
        public static Ban Empty => empty;

        public bool IsBanValid(int missWidth)
        {
            if (BanStart == DateTime.MinValue)
                return false;

            if (missWidth == 0)
            {
                this.missWidth = 0;
                return false;
            }

            if (missWidth == this.missWidth)
            {
                equalCount++;
            }

            // A smaller count lowers the stored one and restarts the repeat counter; a larger
            // count changes nothing.
            if (missWidth < this.missWidth)
            {
                this.missWidth = missWidth;
                equalCount = 0;
            }

            if ((DateTime.Now - BanStart).TotalSeconds > banTimeInSeconds || equalCount > 10)
            {
                return false;
            }
            return true;
        }
    }
}
