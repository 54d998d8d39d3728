/*
 * Holds the process-wide set of ready robots on top of BaseManager, fed by a connection manager.
 * The base class uses the hooks here to key items by Id, merge updates and decide when an item is
 * complete. The single instance is created eagerly with the server-backed connection manager.
 */
namespace Core {
	using SELRABEX.Common.DataStructures;
	using SELRABEX.Common.Helpers;
	using System;
	using System.Collections.Generic;

	public class ReadyRobotManager : BaseManager<ReadyRobotEntity> {
		/// <summary>
		/// A static readonly initializer creates the instance once per AppDomain, before first use
		/// of the class.
		/// </summary>
		static readonly ReadyRobotManager instance = new ReadyRobotManager(new RealConnectionManagerForReadyRobotEntity());
		IGetMBConnectionManager connectionManager;

		public event Action<ReadyRobotEntity> FullReadyRobotReceived;

		public ICollection<ReadyRobotEntity> GetReadyRobots() {
			return this.GetLocalItems();
		}

		private ReadyRobotManager(IGetMBConnectionManager connectionManager)
			: base(connectionManager) {
			this.connectionManager = connectionManager;
			// With the offline connection manager no server handshake will come, so initialization
			// is marked finished and a first load is pushed immediately.
			if(this.manager is FakeConnectionManagerForReadyRobotEntity) {
				this.isInitFinished = true;
				((FakeConnectionManagerForReadyRobotEntity)this.manager).UpdateFromDb();
			}
		}

		public static ReadyRobotManager Instance {
			get {
				return instance;
			}
		}

		protected override EntityType EntityType {
			get {
				return EntityType.ReadyRobot;
			}
		}

		/// <summary>
		/// Only these six fields are copied onto the existing local object, so callers holding that
		/// reference see the update. Fields not listed keep their old values.
		/// </summary>
		protected override void DoUpdateLocal(ReadyRobotEntity local, ReadyRobotEntity update) {
			local.RobotParametersDtoString = update.RobotParametersDtoString;
			local.YieldPercent = update.YieldPercent;
			local.MaxDrawDown = update.MaxDrawDown;
			local.EquityString = update.EquityString;
			local.ReadyRobotTags = update.ReadyRobotTags;
			local.OriginalId = update.OriginalId;
		}

		protected override void CheckFullItem(ReadyRobotEntity entity) {
			// A non-blank EquityString is what marks an update as a full robot. Only those updates
			// raise FullReadyRobotReceived.
			if(!String.IsNullOrWhiteSpace(entity.EquityString) && this.FullReadyRobotReceived != null) {
				this.FullReadyRobotReceived(entity);
			}
		}

		/// <summary>
		/// Id is the key the base manager uses to match updates to existing local items.
		/// </summary>
		protected override int GetIdValue(ReadyRobotEntity entity) {
			return entity.Id;
		}

		/// <summary>
		/// обычно нет необходимости - мы не считаем готовые роботы deleted - их удалить может только админ
		/// </summary>
		protected override void CheckNeedDelete(ReadyRobotEntity entity) {
		}

		internal string GetMarketBoardName(int idfi) {
			return this.connectionManager.GetMarketBoardName(idfi);
		}
	}
}
