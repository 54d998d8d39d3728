/*
 * COM-visible dual root interface: Connect and Dissconnect manage the session, the properties
 * expose the dictionary, portfolio, trading, archive and real-time parts, and the events report
 * per-front-end status, connection errors and server messages.
 */
using System;
using System.Runtime.InteropServices;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace ADClientSDK
{
	[ComVisible(true), Guid("68EFE0FD-532F-43D1-9ED5-5F67CC7AB61F"),
	InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAdClient
	{

		void Connect(string login, string password);
		void Dissconnect();

		IAdDictionaries Dictionaries { get; }

		IAdPortfolio Portfolio { get; }

		IAdTrading Trading { get; }

		IAdArchive Archive { get; }

		IAdRealTime RealTime { get; }

		ConnectionStatus GetConnectionStatus(FrontEndType frontEnd);

		event Action<FrontEndType, ConnectionStatus> OnConnectionChanged;
		event Action<double> ConnectionError;

		event Action<FrontEndType, ClientMessageEntity> OnServerMessage;
	}
}
