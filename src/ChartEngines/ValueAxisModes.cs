using System;

namespace ChartEngines
{
    /// <summary>
    /// How a value axis gets its range: from the visible data (Automatic), from the bounds a user
    /// set (Manual), from all data of the panel (AutoAll) or by dragging the scale (Scaling).
    /// </summary>
    public enum ValueAxisModes
    {
        Automatic,
        Manual,
        AutoAll,
        Scaling,
        Auto = Automatic
    }

    /// <summary>
    /// What the axis ticks were last computed for: the area height, the range and the maximized
    /// flag. A change in any of them means the ticks must be computed again.
    /// </summary>
    public class ValueAxisState
    {
        public int Height { get; private set; }
        public double Min { get; private set; }
        public double Max { get; private set; }
        public bool Maximized { get; private set; }

        /// <summary>
        /// True when the new state differs; commandState tells what changed (1 height,
        /// 2 range, 4 maximized flag, or-ed).
        /// </summary>
        public bool NeedToCorrect(int height, double min, double max, bool maximized, out int commandState)
        {
            commandState = 0;
            if (height != Height) commandState |= 1;
            if (min != Min || max != Max) commandState |= 2;
            if (maximized != Maximized) commandState |= 4;
            return commandState != 0;
        }

        public void Set(int height, double min, double max, bool maximized)
        {
            Height = height;
            Min = min;
            Max = max;
            Maximized = maximized;
        }
    }

    /// <summary>
    /// Picks "nice" axis ticks: the extended tick labelling search, scoring each candidate range
    /// for simplicity, coverage and density of the nice step multiples (weights in that order,
    /// the fourth - legibility - is constant here).
    /// </summary>
    public class Labeling
    {
        private readonly double[] Q;
        private readonly double[] w;
        private const double Eps = 1e-10;

        public Labeling(double[] niceSteps, double[] weights)
        {
            Q = niceSteps;
            w = weights;
        }

        private double Simplicity(int i, int j, double lmin, double lmax, double lstep)
        {
            double n = Q.Length;
            double v = (Math.Abs(FloorMod(lmin, lstep)) < Eps || Math.Abs(lstep - FloorMod(lmin, lstep)) < Eps) && lmin <= 0 && lmax >= 0 ? 1 : 0;
            return 1 - (i - 1) / (n - 1) - j + v;
        }

        private double SimplicityMax(int i, int j)
        {
            double n = Q.Length;
            return 2 - (i - 1) / (n - 1) - j;
        }

        private static double Coverage(double dmin, double dmax, double lmin, double lmax)
        {
            double range = dmax - dmin;
            return 1 - 0.5 * (Math.Pow(dmax - lmax, 2) + Math.Pow(dmin - lmin, 2)) / Math.Pow(0.1 * range, 2);
        }

        private static double CoverageMax(double dmin, double dmax, double span)
        {
            double range = dmax - dmin;
            if (span > range)
            {
                double half = (span - range) / 2;
                return 1 - 0.5 * (2 * half * half) / Math.Pow(0.1 * range, 2);
            }
            return 1;
        }

        private static double Density(double k, double m, double dmin, double dmax, double lmin, double lmax)
        {
            double r = (k - 1) / (lmax - lmin);
            double rt = (m - 1) / (Math.Max(lmax, dmax) - Math.Min(dmin, lmin));
            return 2 - Math.Max(r / rt, rt / r);
        }

        private static double DensityMax(double k, double m)
        {
            return k >= m ? 2 - (k - 1) / (m - 1) : 1;
        }

        private static double FloorMod(double a, double n)
        {
            return a - n * Math.Floor(a / n);
        }

        /// <summary>
        /// Finds ticks for the data range dmin..dmax with about m labels. With onlyLoose the ticks
        /// cover the whole range. False when no candidate was found.
        /// </summary>
        public bool extended(double dmin, double dmax, double m, bool onlyLoose, ref double lmin, ref double lmax, ref double lstep)
        {
            if (dmax - dmin < Eps || m < 2)
            {
                return false;
            }
            double bestScore = -2;
            bool found = false;
            int j = 1;
            while (j < int.MaxValue && j < 100)
            {
                foreach (double qd in Q)
                {
                    int i = Array.IndexOf(Q, qd) + 1;
                    double sm = SimplicityMax(i, j);
                    if (w[0] * sm + w[1] + w[2] + w[3] < bestScore)
                    {
                        return found;
                    }
                    int k = 2;
                    while (k < 100)
                    {
                        double dm = DensityMax(k, m);
                        if (w[0] * sm + w[1] + w[2] * dm + w[3] < bestScore)
                        {
                            break;
                        }
                        double delta = (dmax - dmin) / (k + 1) / j / qd;
                        int z = (int)Math.Ceiling(Math.Log10(delta));
                        while (z < 300)
                        {
                            double step = j * qd * Math.Pow(10, z);
                            double cm = CoverageMax(dmin, dmax, step * (k - 1));
                            if (w[0] * sm + w[1] * cm + w[2] * dm + w[3] < bestScore)
                            {
                                break;
                            }
                            double minStart = Math.Floor(dmax / step) * j - (k - 1) * j;
                            double maxStart = Math.Ceiling(dmin / step) * j;
                            if (minStart > maxStart)
                            {
                                z++;
                                continue;
                            }
                            for (double start = minStart; start <= maxStart; start++)
                            {
                                double lo = start * (step / j);
                                double hi = lo + step * (k - 1);
                                double s = Simplicity(i, j, lo, hi, step);
                                double c = Coverage(dmin, dmax, lo, hi);
                                double g = Density(k, m, dmin, dmax, lo, hi);
                                double score = w[0] * s + w[1] * c + w[2] * g + w[3];
                                if (score > bestScore && (!onlyLoose || (lo <= dmin && hi >= dmax)))
                                {
                                    bestScore = score;
                                    lmin = lo;
                                    lmax = hi;
                                    lstep = step;
                                    found = true;
                                }
                            }
                            z++;
                        }
                        k++;
                    }
                }
                j++;
            }
            return found;
        }
    }
}
