/*
 * Serves ready-robot entities without a server connection. A 10-second timer compares an ID set
 * against the locally held IDs and reloads when the counts differ. Reloads and subscribe packets
 * both deliver their robot lists through UpdatedEvent. It also maps an instrument ID to a board
 * label from a lazily filled dictionary.
 */
namespace Core {
	using SELRABEX.Common.DataStructures;
	using System;
	using System.Collections.Generic;
	using System.Timers;
	using SELRABEX.Common.Helpers;

	public class FakeConnectionManagerForReadyRobotEntity : IGetMBConnectionManager {
		private Dictionary<int, int> marketByIdfi = new Dictionary<int, int>();
		private HashSet<int> localItems = new HashSet<int>();
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the check runs
		/// concurrently with callers of this object.
		/// </summary>
		private Timer t = new Timer(10000);
		private bool fromReadyRobots;

		public FakeConnectionManagerForReadyRobotEntity(bool fromReadyRobots) {
			this.fromReadyRobots = fromReadyRobots;
			this.t.Elapsed += this.t_Elapsed;
			this.t.Start();
		}

		void t_Elapsed(object sender, ElapsedEventArgs e) {
			HashSet<int> ideDbFromDb = GetIdsFromDb();
			// Only the counts are compared, so a set with the same size but different IDs does not
			// trigger a reload.
			if(ideDbFromDb.Count != this.localItems.Count) {
				this.UpdateFromDb();
				return;
			}
		}

		private HashSet<int> GetIdsFromDb() {
			HashSet<int> localItems = new HashSet<int>();
			return localItems;
		}

		public void UpdateFromDb() {
			List<ReadyRobotEntity> roots = GetReadyRobotsFromDb(false);
			if(this.UpdatedEvent != null) {
				this.UpdatedEvent(roots);
			}
		}

		private List<ReadyRobotEntity> GetReadyRobotsFromDb(bool showScript, int id = 0) {
			var result = new List<ReadyRobotEntity>();
			return result;
		}

		public event Action<IEnumerable<IADSerializable>> UpdatedEvent;

		public bool SendPacket(EntityBase entity) {
			DataFlowSubscribeEntity dfsEntity = entity as DataFlowSubscribeEntity;
			// Only a subscribe entity with at least one flow key is accepted, and only its first
			// key is used as the robot ID.
			if(dfsEntity == null || dfsEntity.FlowKeys.Count == 0) {
				return false;
			}
			List<ReadyRobotEntity> roots = GetReadyRobotsFromDb(true, dfsEntity.FlowKeys[0]);
			if(this.UpdatedEvent != null && roots != null && roots.Count > 0) {
				this.UpdatedEvent(roots);
			}
			// The method returns true even when no robots were found and no event was raised.
			return true;
		}

		public void Dispose() {
		}

		public string GetMarketBoardName(int idfi) {
			// The market dictionary is filled on first use, when it is still empty.
			if(this.marketByIdfi.Count == 0) {
				FillMarkets();
			}
			if(!this.marketByIdfi.ContainsKey(idfi)) {
				return "unknown";
			}
			// Known board codes map to fixed labels, and any other code yields "??". An ID with no
			// entry yields "unknown" instead.
			switch(this.marketByIdfi[idfi]) {
				case 92:
					return "МБ ЦК";
				case 119:
					return "СПБ";
				default:
					return "??";
			}
		}

		private void FillMarkets() {
		}
	}
}
