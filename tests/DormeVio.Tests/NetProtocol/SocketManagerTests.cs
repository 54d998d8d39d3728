using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetProtocol.Managers;
using Xunit;

namespace DormeVio.Tests.NetProtocol
{
	public class SocketManagerTests
	{
		public SocketManagerTests()
		{
			AdFile.EnsureBesideAssembly();
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static byte[] Packet(int size, byte seed)
		{
			var packet = new byte[size];
			for (var i = 4; i < size; i++)
				packet[i] = (byte)(seed + i);
			BitConverter.GetBytes(size).CopyTo(packet, 0);
			return packet;
		}

		[Fact]
		public void PacketsArriveWholeBothWaysOverLoopback()
		{
			var port = FreePort();
			var server = new SocketManager();
			var client = new SocketManager();
			var atServer = new BlockingCollection<byte[]>();
			var atClient = new BlockingCollection<byte[]>();
			var reply = Packet(300, 7);
			server.OnReceivePacket += (handle, packet, info, send) =>
			{
				atServer.Add(packet);
				send(reply);
			};
			client.OnReceivePacket += (handle, packet, info, send) => atClient.Add(packet);
			Action<byte[]> sendToServer = null;
			var connected = new ManualResetEventSlim();
			client.OnConnected += (endPoint, handle, info, send) =>
			{
				sendToServer = send;
				connected.Set();
			};
			// The sockets are left to the end of the run: under Mono StopSockets throws on a socket whose
			// peer has gone, and a stopped listener's aborted accept arrives without AcceptSocket, which
			// ProcessError dereferences on a pool thread.
			server.StartServer("127.0.0.1", port);
			client.StartClient("127.0.0.1", port);
			Assert.True(connected.Wait(5000));

			// Larger than one socket read, so the data is gathered over several receives.
			var request = Packet(200000, 1);
			sendToServer(request);

			byte[] received;
			Assert.True(atServer.TryTake(out received, 5000));
			Assert.Equal(request, received);
			Assert.True(atClient.TryTake(out received, 5000));
			Assert.Equal(reply, received);
		}

		[Fact]
		public void PacketWhoseHeaderArrivesInTwoPartsArrivesWhole()
		{
			var port = FreePort();
			var server = new SocketManager();
			var atServer = new BlockingCollection<byte[]>();
			server.OnReceivePacket += (handle, packet, info, send) => atServer.Add(packet);
			server.StartServer("127.0.0.1", port);

			var request = Packet(300, 3);
			using (var client = new TcpClient { NoDelay = true })
			{
				client.Connect(IPAddress.Loopback, port);
				var stream = client.GetStream();
				// The network may hand the size over in pieces: here the first two bytes come alone.
				stream.Write(request, 0, 2);
				stream.Flush();
				Thread.Sleep(300);
				stream.Write(request, 2, request.Length - 2);

				byte[] received;
				Assert.True(atServer.TryTake(out received, 5000));
				Assert.Equal(request, received);
			}
		}

		[Fact]
		public void PacketLongerThanTheThreeSizeBytesHoldIsRefused()
		{
			var port = FreePort();
			var server = new SocketManager();
			var errors = new BlockingCollection<SocketError>();
			server.OnReceivePacket += (handle, packet, info, send) => { };
			server.OnError += (handle, error, info) => errors.Add(error);
			server.StartServer("127.0.0.1", port);

			using (var client = new TcpClient { NoDelay = true })
			{
				client.Connect(IPAddress.Loopback, port);
				// Packer and the client's extractor read the size from the header's three low bytes.
				client.GetStream().Write(BitConverter.GetBytes(0x1000000 + 16), 0, 4);

				SocketError error;
				Assert.True(errors.TryTake(out error, 5000));
			}
		}
	}
}
