/*
 * Contract for fetching the latest data points of an instrument and timeframe, chosen by point
 * type and a number of days.
 */
using System.Collections.Generic;

namespace MTS
{
  public interface IDataGetter
    {
        /// <summary>
        /// Векторы обработанных данных
        /// </summary>
        LinkedList<SELRABEX.Common.DataStructures.DataPoint> GetNLastPoints(
                                                                int idfi, 
                                                                int timeFrame, 
                                                                SELRABEX.Common.DataStructures.DataPointsEnum type, 
                                                                int days);
      /// <summary>
      /// Takes the same arguments as GetNLastPoints but returns only a flag, so the points do not
      /// come back from this call.
      /// </summary>
      bool GetNLastPointsAsync(int idfi, int timeFrame,
                                                                SELRABEX.Common.DataStructures.DataPointsEnum type,
                                                                int days);
    }
}
