/*
 * Holds a ready robot record: parameters and equity as strings, yield, drawdown, sigma, deal
 * count, tags, an id copy and a terminal flag, under the fixed MC315_ReadyRobotEntity type id.
 * EquityDbl parses the equity string on first read and caches the result.
 */
using System;
using System.Linq;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [Serializable]
    public class ReadyRobotEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC315_ReadyRobotEntity;
            }
        }

        public int Id { get; set; }

        public string RobotParametersDtoString { get; set; }

        public Double YieldPercent { get; set; }

        public Double MaxDrawDown { get; set; }

        public Double TorlafenSigma { get; set; }

        public int DealsCount { get; set; }

        public string EquityString { get; set; }

        private double[] equityDbl;

        public double[] EquityDbl
        {
            get
            {
                try
                {
                    if (equityDbl != null)
                    {
                        return equityDbl;
                    }

                    // The string is split on ';' and each part is parsed with double.Parse under
                    // the current culture. For example, "1.5;2;3" gives 1.5, 2 and 3 when the
                    // decimal separator is a dot. A null string or any part that will not parse
                    // ends up in the catch.
                    equityDbl = EquityString.Split(';').Select(double.Parse).ToArray();
                }
                catch
                {
                    // A failed parse caches an empty array. Nothing in this class resets
                    // equityDbl, so a later change to EquityString is not picked up.
                    equityDbl = new double[0];
                }

                return equityDbl;
            }
        }

        public ReadyRobotTags ReadyRobotTags { get; set; }
        public int OriginalId { get; set; }

        public bool ForTerminal { get; set; }
    }
}
