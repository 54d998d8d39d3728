/*
 * COM-visible dual interface for archive data: news with bodies requested by id, chart archives
 * requested by candle type, instrument, centre date, timeframe and day span, and client personal
 * messages, each with a getter or request and an event.
 */
using System;
using System.Runtime.InteropServices;
using SELRABEX.Common.DataStructures;

namespace ADClientSDK
{
	[ComVisible(true), Guid("E988FC54-367F-45B4-A17B-D5049D43D7EC"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAdArchive
	{

		#region News

		event Action<NewsEntity[]> OnNews;

		NewsEntity[] GetNews();

		void RequestNewsBody(int idNews);

		#endregion

		int RequestChartArchive(CandleType candleType, int idFi, DateTime centerPoint, BaseTimeFrame timeFrame, int days);

		event Action<ChartArchiveEntity[], int> OnChartArchive;

		event Action<ClientPersonalMessageEntity[]> OnClientPersonalMessages;

		ClientPersonalMessageEntity[] GetClientPersonalMessages();
	}
}
