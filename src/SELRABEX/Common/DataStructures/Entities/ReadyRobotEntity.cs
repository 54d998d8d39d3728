/*
 * Stores one candidate robot's test results as an entity of type ReadyRobotInfo. The equity curve
 * arrives as a semicolon-separated string, and EquityDbl turns it into a number array on first
 * read and keeps that array.
 */
using System;
using System.Linq;
using SELRABEX.Common.DataStructures.Enums;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures.Entities
{
    /// <summary>
    /// кандидат в готовый(для чьей-то торговли) робот 
    /// </summary>
    public class ReadyRobotEntity : EntityBase
    {
        public override EntityType TypeID {  get { return EntityType.ReadyRobotInfo; } }

        #region properties

        public int Id { get; set; }

        public string RobotParametersDtoString { get; set; }

        public double YieldPercent { get; set; }

        public double MaxDrawDown { get; set; }

        public double TorlafenSigma { get; set; }

        public int DealsCount { get; set; }

        public string EquityString { get; set; }

        private double[] equityDbl;

        public double[] EquityDbl
        {
            get
            {
                // Once parsed, the cached array is returned even if EquityString is later changed.
                if (this.equityDbl != null) { return this.equityDbl; }

                try
                {
                    // For example, "1;2.5;3" gives {1, 2.5, 3}, read with the current culture; a
                    // null string, an empty string or any unparsable token gives an empty array.
                    this.equityDbl = this.EquityString.Split(';').Select(double.Parse).ToArray();
                }
                catch
                {
                    this.equityDbl = new double[0];
                }

                return this.equityDbl;
            }
        }
        public ReadyRobotTags ReadyRobotTags { get; set; }

        public int OriginalId { get; set; }

        #endregion
    }
}
