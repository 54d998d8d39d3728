/*
 * Bridges ready-robot data between the shared server connection and BaseManager. Construction
 * subscribes to ready-robot data and forwards each ConnectionManager update through UpdatedEvent.
 * Dispose reverses both steps. Outgoing packets go to the main front end.
 */
namespace Core {
	using SELRABEX.Common.DataStructures;
	using SELRABEX.Common.Helpers;
	using System;
	using System.Collections.Generic;

	public class RealConnectionManagerForReadyRobotEntity : IGetMBConnectionManager {
		public event Action<IEnumerable<IADSerializable>> UpdatedEvent;

		public RealConnectionManagerForReadyRobotEntity() {
			SubscriptionManager.Instance.SubscribeReadyRobots();
			ConnectionManager.Instance.ReadyRobotUpdate += Instance_ReadyRobotUpdate;
		}

		/// <summary>
		/// The incoming list is passed on unchanged, and nothing is forwarded while UpdatedEvent
		/// has no handlers.
		/// </summary>
		void Instance_ReadyRobotUpdate(IEnumerable<IADSerializable> listOfEntities) {
			if(this.UpdatedEvent != null) {
				this.UpdatedEvent(listOfEntities);
			}
		}

		public bool SendPacket(EntityBase entity) {
			return ConnectionManager.Instance.SendPacket(entity, FrontEndType.Main);
		}

		public void Dispose() {
			SubscriptionManager.Instance.UnsubscribeReadyRobots();
			ConnectionManager.Instance.ReadyRobotUpdate -= Instance_ReadyRobotUpdate;
		}

		public void UpdateFromDb() {
		}


		public string GetMarketBoardName(int idfi) {
			// The instrument is resolved first, and then its IdMarketBoard is looked up among the
			// boards.
			var fin = DataStorageShared.FinInstruments[idfi];
			MarketBoardEntity mbe;
			if(fin != null && DataStorageShared.MarketBoards.TryGetValue(fin.IdMarketBoard, out mbe)) {
				return mbe.NameMarketBoard;
			}
			// An instrument or board that is not found gives an empty name rather than null.
			return string.Empty;
		}
	}
}
