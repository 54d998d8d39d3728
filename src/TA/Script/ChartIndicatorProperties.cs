/*
 * Pairs a Color with a DrawAs value for an indicator.
 */
using System.Drawing;

namespace TA.Script
{
    public class ChartIndicatorProperties
    {
        public Color Color { get; set; }
        public DrawAs DrawAs { get; set; }
    }
}
