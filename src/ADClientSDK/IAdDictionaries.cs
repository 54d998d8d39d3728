/*
 * COM-visible dual interface for reference data. Each Get* without arguments returns an array of
 * one entity kind, two lookups find the object or market board for an instrument id, and
 * SearchInstruments filters by name within an object group.
 */
using System;
using System.Runtime.InteropServices;
using SELRABEX.Common.DataStructures;

namespace ADClientSDK
{
	[ComVisible(true), Guid("E4C3E5B5-9319-4938-AB88-475A86B650EB"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAdDictionaries
	{
		/// <summary>
		/// Extended instrument info is the only kind here with a per-instrument
		/// Subscribe/UnSubscribe pair; changes arrive through OnFinInfoExtChanged,
		/// GetFinInfoExt(idFi) returns one instrument's data, and the parameterless overload
		/// returns an array.
		/// </summary>
		void SubscribeFinInfoExt(int idFi);

		void UnSubscribeFinInfoExt(int idFi);

		IFinInfoExt GetFinInfoExt(int idFi);

		event Action<FinInfoExtEntity[]> OnFinInfoExtChanged;

		event Action<ClientCertificateEntity[]> OnClientCertificatesChanged;

		ObjectEntity[] GetObjects();

		MarketBoardEntity[] GetMarketBoards();

		MarketEntity[] GetMarkets();

		AllowedDiscountTypeEntity[] GetAllowedDiscountTypes();

		AllowedOrderParamEntity[] GetAllowedOrderParams();

		AllowedPenaltyTypeEntity[] GetAllowedPenaltyTypes();

		AllowedPriceControlTypeEntity[] GetAllowedPriceControlTypes();

		AllowedSettleCodeEntity[] GetAllowedSettleCodes();

		AllowOrderStatusEntity[] GetAllowOrderStatuses();

		ClientCertificateEntity[] GetClientCertificates();

		ClientGTSubAccountEntity[] GetClientGtSubAccounts();

		ClientObjectBalanceIdFiEntity[] GetClientObjectBalanceIdFIs();

		ContragentEntity[] GetContragents();

		ExchangeEntity[] GetExchanges();

		FinInstrumentEntity[] GetFinInstruments();

		FinInfoExtEntity[] GetFinInfoExt();

		NewsFlowEntity[] GetNewsFlows();

		ObjectGroupEntity[] GetObjectGroups();

		ObjectTypeEntity[] GetObjectTypes();

		SettleCodeEntity[] GetSettleCodes();

		SubAccountRazdelEntity[] GetSubAccountRazdels();

		TradePeriodStatusEntity[] GetTradePeriodStatuses();

		ObjectEntity GetObjectByIdFi(int idFi);

		MarketBoardEntity GetMarketBoardByIdFi(int idFi);

		FinInstrumentEntity[] SearchInstruments(string name, ObjectGroup objectGroup);

	}
}
