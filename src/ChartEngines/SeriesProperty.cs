using System;

namespace ChartEngines
{
    /// <summary>
    /// A series property is a graph attribute that only applies to one of the series.
    /// </summary>
    public class SeriesProperty : System.Attribute
    {
        #region Constructor
        /// <summary>
        /// Creates a series property marker.
        /// </summary>
        public SeriesProperty()
        {

        }
        #endregion
    }
}
