/*
 * Exposes client portfolio data (operations, positions and sub-account balances) both as one-off
 * requests to the shared connection and as events. Each event keeps its handlers in a private
 * delegate. Adding the first handler subscribes the matching stream on the shared connection, and
 * removing the last one unsubscribes it. The list-received callback registered in the constructor
 * sorts incoming lists by entity type and raises the matching delegate, so handlers fire only
 * after a stream subscription exists and a list of that type arrives.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;
using System.Linq;

namespace ADClientSDK {
	/// <summary>
	/// Класс управления подписками на получения обновлений о
	/// состоянии позиций, лимитов, уведомление о сделках с
	/// участием данного клиента
	/// </summary>
	public class AdPortfolio : IAdPortfolio {
		/// <summary>
		/// Backing delegates for the custom events below; null means no handlers are attached, and
		/// no stream subscription has been made for that event by this instance.
		/// </summary>
		private Action<ClientOperationEntity[]> _onClientOperations;
		private Action<ClientSubAccPositionEntity[]> _onClientPositionsChanged;
		private Action<ClientSdkSubAccountBalance[]> _onBalanceChanged;
		public AdPortfolio() {
			SharedConnection.Instance.OnDataListReceived += channelToTerminal_OnDataListReceived;
		}

		/// <summary>
		/// Unlike the dictionaries callback, requestId is not checked here, so a list of a matching
		/// type raises the event whatever request produced it.
		/// </summary>
		private void channelToTerminal_OnDataListReceived(System.Collections.Generic.List<IADSerializable> listEntities, EntityType entityType, uint requestId) {
			switch (entityType) {
				case EntityType.ClientOperationEntity:
					if (_onClientOperations != null) {
						// OfType drops any element not of the expected type, so handlers may
						// receive an empty array.
						_onClientOperations(listEntities.OfType<ClientOperationEntity>().ToArray());
					}
					break;
				case EntityType.ClientSubAccPositionEntity:
					if (_onClientPositionsChanged != null) {
						_onClientPositionsChanged(listEntities.OfType<ClientSubAccPositionEntity>().ToArray());
					}
					break;
			}
			// Balance lists are handled outside the switch and are keyed on
			// ClientSdkSubAccountBalance.
			if (entityType == EntityType.ClientSdkSubAccountBalance) {
				if (_onBalanceChanged != null) {
					_onBalanceChanged(listEntities.OfType<ClientSdkSubAccountBalance>().ToArray());
				}
			}
		}

		#region Позиции клиента
		/// <summary>
		/// Позиции по субсчету
		/// </summary>
		/// <param name="codeSubAccount">Код субсчета</param>
		/// <returns>Таблица клиентских позиций (лимиты по бумагам)</returns>
		public ClientSubAccPositionEntity[] GetPositionsByCodeSubAccount(string codeSubAccount) {
			// Returns null rather than an empty array when the shared connection returns null;
			// otherwise the enumerated items are gathered into a new array.
			var caches = SharedConnection.Instance.GetPositionsByCodeSubAccount(codeSubAccount);
			if (caches != null) {
				var result = new System.Collections.Generic.List<ClientSubAccPositionEntity>();
				foreach (var c in caches) {
					result.Add(c);
				}
				return result.ToArray();
			}
			return null;
		}
		#endregion
		#region Операции
		/// <summary>Сообщает об операции клиента</summary>
		public event Action<ClientOperationEntity[]> OnClientOperations {
			add {
				// Only the first handler triggers SubscribeStream, so several handlers share one
				// stream subscription.
				if (_onClientOperations == null) {
					SharedConnection.Instance.SubscribeStream(EntityType.ClientOperationEntity);
				}

				_onClientOperations += value;
			}
			remove {
				_onClientOperations -= value;
				// Unsubscribes once the last handler is removed; a later add subscribes again.
				if (_onClientOperations == null) {
					SharedConnection.Instance.UnsubscribeStream(EntityType.ClientOperationEntity);
				}
			}
		}

		/// <summary>Возвращает все операции клиента</summary>
		/// <returns></returns>
		public ClientOperationEntity[] GetClientOperations() {
			// A direct request, independent of any event subscription.
			return SharedConnection.Instance.RequestDictionary<ClientOperationEntity>(EntityType.ClientOperationEntity);
		}
		#endregion

		#region Позиции
		/// <summary>Возвращает текущие позиции</summary>
		/// <returns></returns>
		public ClientSubAccPositionEntity[] GetPositions() {
			return SharedConnection.Instance.RequestDictionary<ClientSubAccPositionEntity>(EntityType.ClientSubAccPositionEntity);
		}

		/// <summary>
		/// Событие изменений подписанных позиций.
		/// </summary>
		public event Action<ClientSubAccPositionEntity[]> OnClientPositionsChanged {
			add {
				if (_onClientPositionsChanged == null) {
					SharedConnection.Instance.SubscribeStream(EntityType.ClientSubAccPositionEntity);
				}

				_onClientPositionsChanged += value;
			}
			remove {
				_onClientPositionsChanged -= value;

				if (_onClientPositionsChanged == null) {
					SharedConnection.Instance.UnsubscribeStream(EntityType.ClientSubAccPositionEntity);
				}
			}
		}
		#endregion

		#region Суммарные остатки по счетам
		/// <summary>Сообщает об изменении остатков</summary>
		public event Action<ClientSdkSubAccountBalance[]> OnBalanceChanged {
			add {
				if (_onBalanceChanged == null) {
					SharedConnection.Instance.SubscribeStream(EntityType.ClientSubAccountBalance);
				}

				_onBalanceChanged += value;
			}
			remove {
				_onBalanceChanged -= value;
				if (_onBalanceChanged == null) {
					SharedConnection.Instance.UnsubscribeStream(EntityType.ClientSubAccountBalance);
				}
			}
		}
		#endregion
	}
}
