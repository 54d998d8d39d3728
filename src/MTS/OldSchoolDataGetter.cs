/*
 * Serves IDataGetter point requests by forwarding them to the shared DataAggregator singleton.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System.Collections.Generic;
using SELRABEX.Common.Msg;

namespace MTS
{
	class OldSchoolDataGetter: IDataGetter
	{
		private MTSWorker worker;

		public OldSchoolDataGetter(MTSWorker worker)
		{
			this.worker = worker;
		}

		public LinkedList<DataPoint> GetNLastPoints(int idfi, int timeFrame, DataPointsEnum type, int days)
		{
			// The same day count fills two consecutive arguments, and null and true are always
			// passed for the rest.
			return Core.DataAggregation.DataAggregator.Instance.GetNLastPoints(idfi, timeFrame, type, days, days, null, true);
		}

		public bool GetNLastPointsAsync(int idfi, int timeFrame, DataPointsEnum type, int days)
		{
			return true;
		}
	}
}
