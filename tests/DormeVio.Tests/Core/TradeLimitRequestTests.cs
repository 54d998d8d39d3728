using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Core;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// The client connection's trade-limit request (sent to FrontEndType.Stocks) goes out over the
	/// trading front end's connection, the one the terminal opens.
	/// </summary>
	[Xunit.Collection("Front end")]
	public class TradeLimitRequestTests
	{
		public TradeLimitRequestTests()
		{
			CoreSetup.Prepare();
		}

		private static byte[] ReadPacket(Stream stream)
		{
			var header = new byte[4];
			for (int read = 0; read < 4; )
				read += Math.Max(1, stream.Read(header, read, 4 - read));
			int size = header[0] | header[1] << 8 | header[2] << 16;
			var packet = new byte[size];
			header.CopyTo(packet, 0);
			for (int read = 4; read < size; )
				read += Math.Max(1, stream.Read(packet, read, size - read));
			return packet;
		}

		[Fact]
		public void TradeLimitRequest_ReachesTheTradingFrontEnd()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			var manager = ConnectionManager.Instance;
			// an earlier sign-in's trading link (and its retries) is ended first
			manager.FrontEnds[FrontEndType.Trade]?.Disconnect(false);
			// The test front end speaks plain TCP.
			var useSsl = AppConfig.Connection.UseSSL;
			AppConfig.Connection.UseSSL = false;
			try
			{
				manager.ConnectToFrontEnd(FrontEndType.Trade, new List<ConnectionInfoEntity> { new ConnectionInfoEntity { Host = "127.0.0.1", TcpPort = port } }, false);
				using (var client = listener.AcceptTcpClient())
				{
					var stream = client.GetStream();
					// Until the session's restrictions come the connection queues what it is to send.
					var restrictions = Packer.CreatePacket(new ClientRestrictions { Operation = Operation.JustInserted, CommandType = EntityType.HeartbeatMsg, Dt = TimeSpan.FromSeconds(10).Ticks, CountMaxDt = 5 });
					stream.Write(restrictions, 0, restrictions.Length);
					manager.SendPacket(new TradeLimitRequestEntity { IdRequest = 4242 }, FrontEndType.Stocks);

					stream.ReadTimeout = 10000;
					TradeLimitRequestEntity request = null;
					for (int i = 0; i < 20 && request == null; i++)
						Packer.UnpackEntityList<TradeLimitRequestEntity>(r => { request = r; return false; }, ReadPacket(stream));
					Assert.Equal(4242, request?.IdRequest);
				}
			}
			finally
			{
				manager.FrontEnds[FrontEndType.Trade]?.Disconnect(false);
				listener.Stop();
				AppConfig.Connection.UseSSL = useSsl;
			}
		}

		// An SDK program in fast trade mode whose link to the terminal is there but gives no answer
		// (the terminal gone): the order and the trade-limit request come back as link errors.
		[Fact]
		public void FastOrderAndTradeLimitsWithNoAnswerFromTheTerminalReturnLinkErrors()
		{
			var trading = new ADClientSDK.AdTrading();
			var shared = typeof(ADClientSDK.AdTrading).Assembly.GetType("ADClientSDK.SharedConnection");
			var connection = shared.GetField("Instance").GetValue(null);
			shared.GetField("ChannelToTerminal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(connection,
				new CircularBufferMapFile(MemoryMappedFile.CreateNew("sdk" + Guid.NewGuid().ToString("N"), 65536), 65536, new EventWaitHandle(false, EventResetMode.AutoReset),
					MemoryMappedFile.CreateNew("sdk" + Guid.NewGuid().ToString("N"), 65536), 65536, new EventWaitHandle(false, EventResetMode.AutoReset)));
			trading.SetUnsecureFastTradeEnabled(true);
			string orderError = null, limitError = null;
			string id = "none";
			int limit = 0;

			var calls = Task.Run(() =>
			{
				id = trading.CreateLimitOrder("A1", 1, OrderDirection.Buy, 1, 100, out orderError);
				limit = trading.RequestTradeLimits("A1", 1, OrderDirection.Buy, 100, out limitError);
			});

			Assert.True(calls.Wait(30000), "the calls still wait for the terminal");
			Assert.Null(id);
			Assert.Equal("Ошибка связи с терминалом. Результат выставления заявки неизвестен!!!", orderError);
			Assert.Equal(-1, limit);
			Assert.Equal("Ошибка связи с терминалом.", limitError);
		}
	}
}
