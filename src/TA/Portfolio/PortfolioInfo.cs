/*
 * Computes drawdown and profit figures for an equity series passed as an array. The drawdown is
 * computed once in the constructor, and the profit figures are computed on each read.
 */
using System;
using System.Linq;

namespace TA.Portfolio
{
    public class PortfolioInfo
    {
        double[] points; //!< Распределение по времени
        public  PortfolioInfo(double[] points)
        {
            this.points = points;
            CalcDrawDown();
        }
        public double DrawDown { get; private set; }
        public double DrawDownPerc { get; private set; }
        /// <summary>
        /// Example: points 100, 120, 90 give gains of 0, 20 and -10, a peak gain of 20 and a
        /// drawdown of 30. The percentage is 30 / (20 + 100) = 0.25. If the series never rises
        /// above its start, the percentage is 0.
        /// </summary>
        private void CalcDrawDown()
        {
            double MaximalDrawDown = 0;
            double DrawDownStr = 0;
            double peakAtMaxDrawDown = 0;
            double mdd = 0;
            double start = points.First();
            for (int i = 0; i < points.Count(); i++)
            {
                var point = points[i] - start;
                if (point > mdd)
                {
                    mdd = point;
                }

                DrawDownStr = Math.Max(DrawDownStr, mdd - point);
                if (DrawDownStr > MaximalDrawDown)
                {
                    MaximalDrawDown = DrawDownStr;
                    peakAtMaxDrawDown = mdd;
                }

            }
            DrawDown = DrawDownStr;
            DrawDownPerc = (peakAtMaxDrawDown == 0 ? 0 : MaximalDrawDown / (peakAtMaxDrawDown + start));

        }



        public double Profit
        {
            get
            {
                return points.Last() - points.First();
            }
        }
        /// <summary>
        /// Relative to the first point, so a first value of zero divides by zero.
        /// </summary>
        public double ProfitPerc
        {
            get
            {
                return (points.Last() - points.First()) / points.First();
            }
        }
    }
}
