/*
 * Runs the connection manager against a loopback TCP listener that stands in for the Info front
 * end. The test subscribes to the quote, order book and client message events, connects, accepts
 * the connection, writes one packet of three entities and waits for each event. The finally block
 * unsubscribes and disconnects because ConnectionManager.Instance is shared, and the collection
 * attribute stops xUnit from running it in parallel with other tests of that collection.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Core;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// A front end on this machine sends one packet of several kinds of entities; the connection
	/// manager raises the event that belongs to each kind.
	/// </summary>
	[Xunit.Collection("Front end")]
	public class ConnectionManagerTests
	{
		public ConnectionManagerTests()
		{
			CoreSetup.Prepare();
		}

		[Fact]
		public void EntitiesOfAPacketRaiseTheirEvents()
		{
			// Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
			// the connection info.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			var manager = ConnectionManager.Instance;
			FinInfoEntity quote = null;
			OrderBookEntity queue = null;
			ClientMessageEntity message = null;
			var quoteReceived = new ManualResetEventSlim();
			var queueReceived = new ManualResetEventSlim();
			var messageReceived = new ManualResetEventSlim();
			Action<FinInfoEntity, DateTime> onQuote = (q, t) => { quote = q; quoteReceived.Set(); };
			Action<OrderBookEntity, DateTime, DateTime> onQueue = (q, t, r) => { queue = q; queueReceived.Set(); };
			// Other client messages are ignored; only the InfoMessage sent below sets the event.
			Action<FrontEndType, ClientMessageEntity> onMessage = (t, m) => { if (m.MessageId == Messages.InfoMessage) { message = m; messageReceived.Set(); } };
			manager.OnQuote += onQuote;
			manager.OnQueue += onQueue;
			manager.OnClientMessage += onMessage;
			try
			{
				manager.ConnectToFrontEnd(FrontEndType.Info, new List<ConnectionInfoEntity> { new ConnectionInfoEntity { Host = "127.0.0.1", TcpPort = port } }, false);
				using (var client = listener.AcceptTcpClient())
				{
					var packet = Packer.CreatePacket<IADSerializable>(new IADSerializable[]
					{
						new FinInfoEntity { IdFiWithMask = 42, LastWithMask = 101.25 },
						new OrderBookEntity { IdFI = 42, Data = new[] { new OrderBookLevelEntity { Price = 101, BuyQty = 5 } } },
						new ClientMessageEntity { MessageId = Messages.InfoMessage, Objects = new List<object> { "text" } },
					});
					client.GetStream().Write(packet, 0, packet.Length);

					// The handlers run off the test thread, so each event is awaited for up to 10
					// seconds before the captured values are read.
					Assert.True(quoteReceived.Wait(10000), "no quote");
					Assert.True(queueReceived.Wait(10000), "no order book");
					Assert.True(messageReceived.Wait(10000), "no message");
				}
				// The asserts run after the using block, reading values the handlers stored before
				// their events were set.
				Assert.Equal(42, quote.IdFI);
				Assert.Equal(101.25, quote.Last);
				Assert.Equal(42, queue.IdFI);
				Assert.Equal(5, queue.Data[0].BuyQty);
				Assert.Equal(new object[] { "text" }, message.Objects);
			}
			finally
			{
				manager.OnQuote -= onQuote;
				manager.OnQueue -= onQueue;
				manager.OnClientMessage -= onMessage;
				manager.FrontEnds[FrontEndType.Info]?.Disconnect(false);
				listener.Stop();
			}
		}
	}
}
