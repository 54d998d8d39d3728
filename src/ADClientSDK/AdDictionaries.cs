using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace ADClientSDK {
	/// <summary>
	/// Класс предоставляет методы для работы со справочниками.
	/// </summary>
	public class AdDictionaries : IAdDictionaries {
		/// <summary>
		/// Only keys matter (values are always null); it acts as a set of idFi values whose
		/// FinInfoExt updates are passed on.
		/// </summary>
		private readonly ConcurrentDictionaryEx<int, object> _finInfoExtDict = new ConcurrentDictionaryEx<int, object>();
		private Action<ClientCertificateEntity[]> _clientCertificatesChanged;

		public AdDictionaries() {
			// Both this class and AdPortfolio receive every data list from the shared connection
			// and each filters by entity type.
			SharedConnection.Instance.OnDataListReceived += channelToTerminal_OnDataListReceived;
		}

		private void channelToTerminal_OnDataListReceived(List<IADSerializable> listEntities, EntityType entityType, uint requestId) {

#region Обратная совместимость. До выпуска версии ADStandard 3.6 включительно, нельзя будет удалить Subscribe\Unsubscribe методы
			// A requestId of 0 marks a pushed subscription update; lists answering a specific
			// request carry a nonzero id and are ignored here.
			if (requestId == 0) {//Is subscription event
				switch (entityType) {
					case EntityType.FinInfoExtEntity:
						// Updates are raised only for subscribed instruments; for example with
						// only idFi 5 subscribed, a list for 5, 7 and 9 raises the event with just
						// the item for 5, and a list with no match raises nothing.
						if (_finInfoExtDict.Count > 0 && OnFinInfoExtChanged != null) {
							// The cast assumes every item in a FinInfoExtEntity list is a
							// FinInfoExtEntity; any other type throws.
							var items = listEntities.Where(p => _finInfoExtDict.ContainsKey(((FinInfoExtEntity) p).IdFI)).ToList();

							if (items.Count > 0) {
								OnFinInfoExtChanged(items.OfType<FinInfoExtEntity>().ToArray());
							}
						}
						break;
					case EntityType.ClientCertificateEntity:
						// Certificate updates are passed on whole, with no per-item filter.
						if (_clientCertificatesChanged != null) {
							_clientCertificatesChanged(listEntities.OfType<ClientCertificateEntity>().ToArray());
						}
						break;
				}
#endregion
			}
		}

		#region Основные методы

		/// <summary>
		/// Получить ланные в виде полей класса ObjectEntity по известному идентификатору ц/б.
		/// </summary>
		/// <param name="idFi">ID ц/б, который нужно найти</param>
		/// <returns>ObjectEntity</returns>
		public ObjectEntity GetObjectByIdFi(int idFi) {
			return SharedConnection.Instance.GetObjectByIdFi(idFi);
		}

		/// <summary>
		/// Получить ланные в виде полей класса MarketBoardEntity по известному идентификатору ц/б.
		/// </summary>
		/// <param name="idFi">ID ц/б, который нужно найти</param>
		/// <returns>MarketBoardEntity</returns>
		public MarketBoardEntity GetMarketBoardByIdFi(int idFi) {
			return SharedConnection.Instance.GetMarketBoardByIdFi(idFi);
		}

		/// <summary>
		/// Получить весь список ObjectEntity
		/// </summary>
		/// <returns></returns>
		public ObjectEntity[] GetObjects() {
			return SharedConnection.Instance.RequestDictionary<ObjectEntity>(EntityType.ObjectEntity);
		}

		/// <summary>
		/// Получить полный список режимов торгов.
		/// </summary>
		/// <returns></returns>
		public MarketBoardEntity[] GetMarketBoards() {
			return SharedConnection.Instance.RequestDictionary<MarketBoardEntity>(EntityType.MarketBoardEntity);
		}

		/// <summary>
		/// Получить список секций режимов торгов
		/// </summary>
		/// <returns></returns>
		public MarketEntity[] GetMarkets() {
			return SharedConnection.Instance.RequestDictionary<MarketEntity>(EntityType.MarketEntity);
		}
		#endregion

		#region Справочники, которые не кэшируются терминалом

		/// <summary>Список видов скидок</summary>
		/// <returns></returns>
		public AllowedDiscountTypeEntity[] GetAllowedDiscountTypes() {
			return SharedConnection.Instance.RequestDictionary<AllowedDiscountTypeEntity>(EntityType.AllowedDiscountTypeEntity);
		}

		/// <summary>Список параметров уровней заявки</summary>
		/// <returns></returns>
		public AllowedOrderParamEntity[] GetAllowedOrderParams() {
			return SharedConnection.Instance.RequestDictionary<AllowedOrderParamEntity>(EntityType.AllowedOrderParamEntity);
		}

		/// <summary>Список видов пени</summary>
		/// <returns></returns>
		public AllowedPenaltyTypeEntity[] GetAllowedPenaltyTypes() {
			return SharedConnection.Instance.RequestDictionary<AllowedPenaltyTypeEntity>(EntityType.AllowedPenaltyTypeEntity);
		}

		/// <summary>Список видов контроля цены</summary>
		/// <returns></returns>
		public AllowedPriceControlTypeEntity[] GetAllowedPriceControlTypes() {
			return SharedConnection.Instance.RequestDictionary<AllowedPriceControlTypeEntity>(EntityType.AllowedPriceControlTypeEntity);
		}

		/// <summary>Список кодов расчетов</summary>
		/// <returns></returns>
		public AllowedSettleCodeEntity[] GetAllowedSettleCodes() {
			return SharedConnection.Instance.RequestDictionary<AllowedSettleCodeEntity>(EntityType.AllowedSettleCodeEntity);
		}

		/// <summary>Список статусов DealConfirmationStatus</summary>
		/// <returns></returns>
		public AllowOrderStatusEntity[] GetAllowOrderStatuses() {
			return SharedConnection.Instance.RequestDictionary<AllowOrderStatusEntity>(EntityType.AllowOrderStatusEntity);
		}

		/// <summary>Список статусов ClientCertificate</summary>
		/// <returns></returns>
		public ClientCertificateEntity[] GetClientCertificates() {
			return SharedConnection.Instance.RequestDictionary<ClientCertificateEntity>(EntityType.ClientCertificateEntity);
		}

		/// <summary>Список связей клиентских субсчетов с мультивалютными счетами</summary>
		/// <returns></returns>
		public ClientGTSubAccountEntity[] GetClientGtSubAccounts() {
			return SharedConnection.Instance.RequestDictionary<ClientGTSubAccountEntity>(EntityType.ClientGTSubAccountEntity);
		}

		/// <summary>Список объемов активов на бирже в расчетном коде.</summary>
		/// <returns></returns>
		public ClientObjectBalanceIdFiEntity[] GetClientObjectBalanceIdFIs() {
			return SharedConnection.Instance.RequestDictionary<ClientObjectBalanceIdFiEntity>(EntityType.ClientObjectBalanceIdFiEntity);
		}

		/// <summary>Список контрагентов</summary>
		/// <returns></returns>
		public ContragentEntity[] GetContragents() {
			return SharedConnection.Instance.RequestDictionary<ContragentEntity>(EntityType.ContragentEntity);
		}

		/// <summary>Список бирж</summary>
		/// <returns></returns>
		public ExchangeEntity[] GetExchanges() {
			return SharedConnection.Instance.RequestDictionary<ExchangeEntity>(EntityType.ExchangeEntity);
		}

		/// <summary>Список финнструментов</summary>
		/// <returns></returns>
		public FinInstrumentEntity[] GetFinInstruments() {
			return SharedConnection.Instance.RequestDictionary<FinInstrumentEntity>(EntityType.FinInstrumentEntity);
		}
		#endregion

		#region Финансовая информация

		/// <summary>Список данных финансовой информации о ц/б</summary>
		/// <returns></returns>
		public FinInfoExtEntity[] GetFinInfoExt() {
			return SharedConnection.Instance.RequestDictionary<FinInfoExtEntity>(EntityType.FinInfoExtEntity);
		}

		/// <summary>Список новостных потоков</summary>
		/// <returns></returns>
		public NewsFlowEntity[] GetNewsFlows() {
			return SharedConnection.Instance.RequestDictionary<NewsFlowEntity>(EntityType.NewsFlowEntity);
		}

		/// <summary>Список значений уникального ключа TObjectGroupEntity</summary>
		/// <returns></returns>
		public ObjectGroupEntity[] GetObjectGroups() {
			return SharedConnection.Instance.RequestDictionary<ObjectGroupEntity>(EntityType.ObjectGroupEntity);
		}

		/// <summary>Список типов ц/б</summary>
		/// <returns></returns>
		public ObjectTypeEntity[] GetObjectTypes() {
			return SharedConnection.Instance.RequestDictionary<ObjectTypeEntity>(EntityType.ObjectTypeEntity);
		}

		/// <summary>Список кодов расчетов</summary>
		/// <returns></returns>
		public SettleCodeEntity[] GetSettleCodes() {
			return SharedConnection.Instance.RequestDictionary<SettleCodeEntity>(EntityType.SettleCodeEntity);
		}

		/// <summary>Список разделов субсчетов</summary>
		/// <returns></returns>
		public SubAccountRazdelEntity[] GetSubAccountRazdels() {
			return SharedConnection.Instance.RequestDictionary<SubAccountRazdelEntity>(EntityType.SubAccountRazdelEntity);
		}

		/// <summary>Список статусов торговых режимов</summary>
		/// <returns></returns>
		public TradePeriodStatusEntity[] GetTradePeriodStatuses() {
			return SharedConnection.Instance.RequestDictionary<TradePeriodStatusEntity>(EntityType.TradePeriodStatusEntity);
		}

		/// <summary>
		/// Событие изменений FinInfoExt для ц/б.
		/// </summary>
		public event Action<FinInfoExtEntity[]> OnFinInfoExtChanged;

		/// <summary>
		/// Подписка на получение и обновление данных FinInfoExt.
		/// </summary>
		/// <param name="idFi">ID ц/б.</param>
		public void SubscribeFinInfoExt(int idFi) {
			// Records the instrument before the server subscription so that an update arriving
			// right after the subscribe call is not filtered out.
			_finInfoExtDict[idFi] = null;
			SharedConnection.Instance.SubscribeFinInfoExt(idFi);
		}

		/// <summary>
		/// Отписка от получения обновлений FinInfoExt.
		/// </summary>
		/// <param name="idFi">ID ц/б.</param>
		public void UnSubscribeFinInfoExt(int idFi) {
			// Removing locally first stops further updates reaching OnFinInfoExtChanged even if
			// the unsubscribe call fails.
			_finInfoExtDict.Remove(idFi);
			SharedConnection.Instance.UnsubscribeFinInfoExt(idFi);
		}

		/// <summary>
		/// Получить данные FinInfoExt из кэша.
		/// </summary>
		/// <param name="idFi">ID ц/б.</param>
		/// <returns></returns>
		public IFinInfoExt GetFinInfoExt(int idFi) {
			IFinInfoExt finInfo = null;
			// A null response yields null, so callers must handle a missing cache entry.
			byte[] response = SharedConnection.Instance.GetFinInfoExt(idFi);
			if (response != null) {
				// The callback returns false after the first item, so only the first unpacked
				// entity is returned.
				Packer.UnpackEntityList<FinInfoExtEntity>((o) => {
					finInfo = o;
					return false;
				}, response);
			}
			return finInfo;
		}
		#endregion

		/// <summary>
		/// События изменений списка выпущенных сертификатов ключей.
		/// </summary>
		public event Action<ClientCertificateEntity[]> OnClientCertificatesChanged {
			add {
				// The certificate stream is subscribed when the first handler is added and shared
				// by all later ones.
				if (_clientCertificatesChanged == null) {
					SharedConnection.Instance.SubscribeStream(EntityType.ClientCertificateEntity);
				}

				_clientCertificatesChanged += value;
			}
			remove {
				_clientCertificatesChanged -= value;

				// Dropped when the last handler goes; removing a handler that was never added can
				// also unsubscribe.
				if (_clientCertificatesChanged == null) {
					SharedConnection.Instance.UnsubscribeStream(EntityType.ClientCertificateEntity);
				}
			}
		}

		/// <summary>
		/// Поиск финансового инструмента 
		/// </summary>
		/// <param name="name">Имя или ISIN</param>
		/// <param name="objectGroup">Уникальный ключ типа ц/б</param>
		/// <returns>Список ц/б в соответствии с переданными параметрами</returns>
		public FinInstrumentEntity[] SearchInstruments(string name, ObjectGroup objectGroup) {
			// The filter is trimmed and lowercased so matching ignores case and surrounding
			// spaces; a null name throws NullReferenceException here.
			ClientSdkRequestEntity request = new ClientSdkRequestEntity {
				RequestedEntity = EntityType.FinInstrumentEntity, 
				Filter = name.Trim().ToLower(),
				ObjectGroup = objectGroup
			};

			return SharedConnection.Instance.RequestDictionary<FinInstrumentEntity>(request);
		}
	}
}
