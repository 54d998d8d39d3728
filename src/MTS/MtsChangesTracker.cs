/*
 * Tracks which robots changed so that updates can be sent as deltas, switching to a full list when
 * the robot count changes and on every 50th call. GetItemsToUpdate builds a batch; the caller is
 * expected to call ClearChanged with the number sent, which resets the set and records the count
 * used for the next comparison.
 */
using System.Collections.Generic;
using TA.Script;

namespace MTS
{
	public class MtsWorkerChanges
	{
		public IList<MTSWorker> ChangedMtsWorkers { get; private set; }

		public bool FullUpdate { get; private set; }

		public MtsWorkerChanges(IList<MTSWorker> changes, bool fullUpdate)
		{
			ChangedMtsWorkers = changes;
			FullUpdate = fullUpdate;
		}
	}

	public class MtsChangesTracker
	{
		private readonly HashSet<int> changedIds = new HashSet<int>();
		private int lastSentCount = 0;
		private int controlCount = 0;
		private IMTSManager mtsManager;

		public MtsChangesTracker(IMTSManager mtsManager)
		{
			this.mtsManager = mtsManager;
		}

		public void SetChanged(int mtsid)
		{
			// Negative ids are ignored.
			if (mtsid < 0)
				return;

			lock (changedIds)
			{
				changedIds.Add(mtsid);
			}
		}

		public void ClearChanged(int sentCount, bool haveChanges)
		{
			lock (changedIds)
			{
				changedIds.Clear();
			}
			lastSentCount = sentCount;
		}

		public MtsWorkerChanges GetItemsToUpdate()
		{
			controlCount++;
			var allMts = MTSManager.Instance.GetMTSList(null);
			// The counter grows on every call, including calls that return null.
			if (controlCount % 50 == 0)
			{
				controlCount = 0;
				return new MtsWorkerChanges(allMts, true);
			}

			if (allMts.Count != lastSentCount)
				return new MtsWorkerChanges(allMts, true);

			// Null means nothing changed since the last ClearChanged.
			if (changedIds.Count == 0)
				return null;

			IList<MTSWorker> changes = new List<MTSWorker>();
			lock (changedIds)
			{
				foreach (int changedId in changedIds)
				{
					MTSWorker value = MTSManager.Instance.GetMTS(changedId);
					// Ids with no current worker, and test workers, are left out of the delta.
					if (value != null && !value.IsTest)
						changes.Add(value);
				}
			}
			return new MtsWorkerChanges(changes, false);
		}
	}
}
