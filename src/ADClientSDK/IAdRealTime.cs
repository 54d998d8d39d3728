/*
 * COM-visible dual interface for live market data: quotes, order book and trades each have a
 * Subscribe/UnSubscribe pair by instrument id and an event, and getters return the current quote
 * and book.
 */
using System;
using System.Runtime.InteropServices;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace ADClientSDK
{
	[ComVisible(true), Guid("E6153702-B42E-4FBA-8636-B4E4EECF7EB9"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAdRealTime
	{
		event Action<FinInfoEntity> OnFinInfoChanged;

		void SubscribeFinInfo(int idFi);

		void UnSubscribeFinInfo(int idFi);

		FinInfoEntity GetFinInfo(int idFi);




		event Action<OrderBookEntity> OnQueueChanged;

		void SubscribeQueue(int idFi);

		void UnSubscribeQueue(int idFi);

		IQueue GetQueue(int idFi);

		event Action<AllTradeEntity> OnMarketTrade;

		void SubscribeMarketTrades(int idFi);

		void UnSubscribeMarketTrades(int idFi);

	}
}
