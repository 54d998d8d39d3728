using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;

namespace ADClientSDK {
	/// <summary>
	/// Класс предоставляет методы для управления подписками получения рыночных данных.
	/// </summary>
	public class AdRealTime : IAdRealTime {
		/// <summary>
		/// These dictionaries are key sets of subscribed idFi values; stored values are always
		/// null.
		/// </summary>
		private readonly ConcurrentDictionaryEx<int, object> _finInfoDict = new ConcurrentDictionaryEx<int, object>();
		private readonly DictionaryBase<int, object> _queueDict = new DictionaryBase<int, object>();
		private readonly DictionaryBase<int, object> _marketTradesDict = new DictionaryBase<int, object>();
		private readonly ConcurrentDictionaryEx<int, OrderBookEntity> _lastQueues = new ConcurrentDictionaryEx<int, OrderBookEntity>();

		public AdRealTime() {
			// Every incoming entity is checked against the key sets, so updates for unsubscribed
			// instruments are dropped here.
			SharedConnection.Instance.OnDataReceived += channelToTerminal_OnDataReceived;
		}

		private void channelToTerminal_OnDataReceived(System.Collections.Generic.ICollection<IADSerializable> listEntities) {
			foreach (var entity in listEntities) {
				EntityType eType = entity.TypeID;
				switch (eType) {
					case EntityType.FinInfoEntity:
						FinInfoEntity finInfo = (FinInfoEntity)entity;

						// Both a handler and a local subscription for the instrument are required
						// before the event fires.
						if (OnFinInfoChanged != null && _finInfoDict.ContainsKey(finInfo.IdFI)) {
							FinInfoEntity @finInfo1 = finInfo;
							OnFinInfoChanged(@finInfo1);
						}
						break;
					case EntityType.OrderBookEntity:
						OrderBookEntity queue = (OrderBookEntity)entity;

						if (_queueDict.ContainsKey(queue.IdFI))
							_lastQueues[queue.IdFI] = queue;
						if (OnQueueChanged != null && _queueDict.ContainsKey(queue.IdFI)) {
							OnQueueChanged(queue);
						}
						break;
					case EntityType.AllTradeEntity:
						AllTradeEntity trade = (AllTradeEntity)entity;
						if (OnMarketTrade != null && _marketTradesDict.ContainsKey(trade.IdFI)) {
							OnMarketTrade(trade);
						}
						break;
				}
			}
		}

		#region FinInfo

		/// <summary>
		/// Событие изменений FinInfo для ц/б.
		/// </summary>
		public event Action<FinInfoEntity> OnFinInfoChanged;


		/// <summary>
		/// Подписка на получение и обновление данных FinInfo
		/// </summary>
		/// <param name="idFi">ID ц/б.</param>
		public void SubscribeFinInfo(int idFi) {
			// Repeat calls keep one key but call the server subscription again each time; one
			// unsubscribe removes the key regardless.
			_finInfoDict[idFi] = null;
			SharedConnection.Instance.SubscribeFinInfo(idFi);
		}

		/// <summary>
		/// Отписка от получения обновлений FinInfo
		/// </summary>
		/// <param name="idFi">ID ц/б.</param>
		public void UnSubscribeFinInfo(int idFi) {
			_finInfoDict.Remove(idFi);
			SharedConnection.Instance.UnsubscribeFinInfo(idFi);
		}

		/// <summary>
		/// Получить данные FinInfo из кэша.
		/// </summary>
		/// <param name="idFi">ID ц/б.</param>
		/// <returns></returns>
		public FinInfoEntity GetFinInfo(int idFi) {
			FinInfoEntity finInfo = null;
			byte[] response = SharedConnection.Instance.GetFinInfo(idFi);
			if (response != null) {
				// Only the first unpacked entity is kept; a null response returns null.
				Packer.UnpackEntityList<FinInfoEntity>((o) => { finInfo = o; return false; }, response);
			}
			return finInfo;
		}
		#endregion //FinInfo

		#region Queue
		/// <summary>
		/// Событие изменений Queue для выбранного ц/б.
		/// </summary>
		public event Action<OrderBookEntity> OnQueueChanged;

		/// <summary>
		/// Подписка на получение обновлений по Queue.
		/// </summary>
		/// <param name="idFi">Id ц/б.</param>
		public void SubscribeQueue(int idFi) {
			// As with FinInfo, repeated subscribe calls are not deduplicated before the server
			// call.
			_queueDict[idFi] = null;
			SharedConnection.Instance.SubscribeQueue(idFi);
		}

		/// <summary>
		/// Отписка от получения обновлений по Queue.
		/// </summary>
		/// <param name="idFi">Id ц/б.</param>
		public void UnSubscribeQueue(int idFi) {
			_queueDict.Remove(idFi);
			_lastQueues.Remove(idFi);
			SharedConnection.Instance.UnsubscribeQueue(idFi);
		}

		/// <summary>
		/// Последний полученный стакан по ц/б (после SubscribeQueue); null, пока он не пришёл.
		/// </summary>
		public IQueue GetQueue(int idFi) {
			var queue = _lastQueues[idFi];
			return queue == null ? null : new Queue(queue);
		}
		#endregion //Queue

		/// <summary>Возникает при событии сделки на рынке</summary>
		public event Action<AllTradeEntity> OnMarketTrade;

		/// <summary>Подписывает на обновления рыночных сделок</summary>
		/// <param name="idFi">ID фининструмента</param>
		public void SubscribeMarketTrades(int idFi) {
			// Unlike FinInfo and Queue, duplicate calls are ignored, so the server gets one
			// subscribe per instrument.
			if (!_marketTradesDict.ContainsKey(idFi)) {
				_marketTradesDict[idFi] = null;
				SharedConnection.Instance.SubscribeMarketTrades(idFi);
			}
		}

		/// <summary>Отменяет подписку на обновления рыночных сделок</summary>
		/// <param name="idFi">ID фининструмента</param>
		public void UnSubscribeMarketTrades(int idFi) {
			// The server unsubscribe is sent only if the instrument was locally subscribed.
			if (_marketTradesDict.Remove(idFi)) {
				SharedConnection.Instance.UnsubscribeMarketTrades(idFi);
			}
		}
	}
}
