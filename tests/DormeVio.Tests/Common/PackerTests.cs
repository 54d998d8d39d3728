/*
 * Round-trips entities through Packer. CreatePacket writes a packet whose first four bytes hold
 * its total length. CreatePacketAsArchive writes a smaller compressed form that is flagged in the
 * header. UnpackEntityList reads either form back, handing each entity of the requested type to a
 * callback until the callback returns false. The last test feeds two concatenated packets to
 * BufferPacketExtractor in small reads and checks that it queues each packet whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Common
{
	public class PackerTests
	{
		public PackerTests()
		{
			CommonSetup.Prepare();
		}

		/// <summary>
		/// ReceiveTime is n and ReplyTime is 2n, so unpacked values show which heartbeat came back;
		/// for example, Heartbeat(5) reads back as 5 and 10.
		/// </summary>
		private static HeartbeatEntity Heartbeat(long n)
		{
			return new HeartbeatEntity { SendTime = new DateTime(2024, 5, 6, 7, 8, 9), ReceiveTime = n, ReplyTime = n * 2, Operation = Operation.Updated };
		}

		/// <summary>
		/// The handler always returns true, so every entity of type T in the packet is collected
		/// and reading never stops early.
		/// </summary>
		private static List<T> Unpack<T>(byte[] packet)
		{
			var list = new List<T>();
			Packer.UnpackEntityList<T>(e => { list.Add(e); return true; }, packet);
			return list;
		}

		[Fact]
		public void PackedEntitiesComeBackEqual()
		{
			// The WithMask setters are read back through the plain properties. The unpacked
			// FinInfo reports LastMask set, while BidMask, which is never assigned, stays unset.
			var fi = new FinInfoEntity { IdFiWithMask = 42, LastWithMask = 101.25, IdTradePeriodStatusWithMask = TradePeriodType.Trdng };
			var order = new OrderEntity { IdAccountWithMask = 7, PriceWithMask = 99.5, RestWithMask = 3 };
			var message = new ClientMessageEntity { MessageId = Messages.FrontEndAuthenticationFailed, IdLogin = 12, Objects = new List<object> { "abc", 5 } };
			// The answer nests its own entities in Data, and they must come back as their concrete
			// types.
			var answer = new ClientSdkAnswerEntity { RequestId = 9, IsFinal = true, Data = new List<IADSerializable> { Heartbeat(6), new ClientMessageEntity { IdLogin = 13 } } };
			var book = new OrderBookEntity { IdFI = 42, Data = new[] { new OrderBookLevelEntity { Price = 10.5, BuyQty = 3 }, new OrderBookLevelEntity { Price = 11, SellQty = 4 } } };
			var day = new DateTime(2024, 5, 6);
			// Each candle sets only some of High, Low and Close after construction. The asserts
			// expect the unset ones to equal the constructor's price: the first candle's Low is
			// 100, and the second's High and Close are 101. The second and fourth constructor
			// arguments come back as Volume and VolumeAsk.
			var archive = new ChartArchiveEntity { IdFi = 42, Date = day, Candles = new List<IADSerializable> { new OhlcvDataPointEntity(day.AddHours(10), 100, 5, 0, 2, 0) { High = 102, Close = 101 }, new OhlcvDataPointEntity(day.AddHours(11), 101, 7, 0, 3, 0) { Low = 99 } } };

			var read = Unpack<IADSerializable>(Packer.CreatePacket<IADSerializable>(new IADSerializable[] { Heartbeat(5), fi, order, message, book, answer, archive }));

			Assert.Equal(7, read.Count);
			var hb = Assert.IsType<HeartbeatEntity>(read[0]);
			Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), hb.SendTime);
			Assert.Equal(5, hb.ReceiveTime);
			Assert.Equal(10, hb.ReplyTime);
			Assert.Equal(Operation.Updated, hb.Operation);
			var fi2 = Assert.IsType<FinInfoEntity>(read[1]);
			Assert.Equal(42, fi2.IdFI);
			Assert.Equal(101.25, fi2.Last);
			Assert.Equal(TradePeriodType.Trdng, fi2.IdTradePeriodStatus);
			Assert.True(fi2.LastMask);
			Assert.False(fi2.BidMask);
			var order2 = Assert.IsType<OrderEntity>(read[2]);
			Assert.Equal(7, order2.IdAccount);
			Assert.Equal(99.5, order2.Price);
			Assert.Equal(3, order2.Rest);
			var message2 = Assert.IsType<ClientMessageEntity>(read[3]);
			Assert.Equal(Messages.FrontEndAuthenticationFailed, message2.MessageId);
			Assert.Equal(12, message2.IdLogin);
			Assert.Equal(new object[] { "abc", 5 }, message2.Objects);
			var book2 = Assert.IsType<OrderBookEntity>(read[4]);
			Assert.Equal(42, book2.IdFI);
			Assert.Equal(new[] { 10.5, 11 }, book2.Data.Select(l => l.Price));
			Assert.Equal(new[] { 3, 0 }, book2.Data.Select(l => l.BuyQty));
			Assert.Equal(new[] { 0, 4 }, book2.Data.Select(l => l.SellQty));
			var answer2 = Assert.IsType<ClientSdkAnswerEntity>(read[5]);
			Assert.Equal(9u, answer2.RequestId);
			Assert.Equal(6, Assert.IsType<HeartbeatEntity>(answer2.Data[0]).ReceiveTime);
			Assert.Equal(13, Assert.IsType<ClientMessageEntity>(answer2.Data[1]).IdLogin);
			var archive2 = Assert.IsType<ChartArchiveEntity>(read[6]);
			Assert.Equal(42, archive2.IdFi);
			var candles = archive2.Candles.Select(c => Assert.IsType<OhlcvDataPointEntity>(c)).ToList();
			Assert.Equal(new[] { day.AddHours(10), day.AddHours(11) }, candles.Select(c => c.DateTime));
			Assert.Equal(new[] { 102d, 101 }, candles.Select(c => c.High));
			Assert.Equal(new[] { 100d, 99 }, candles.Select(c => c.Low));
			Assert.Equal(new[] { 101d, 101 }, candles.Select(c => c.Close));
			Assert.Equal(new long[] { 5, 7 }, candles.Select(c => c.Volume));
			Assert.Equal(new long[] { 2, 3 }, candles.Select(c => c.VolumeAsk));
		}

		[Fact]
		public void HeaderHoldsThePacketSizeAndArchivedPacketsUnpackTheSame()
		{
			var entities = Enumerable.Range(1, 50).Select(i => (IADSerializable)Heartbeat(i)).ToList();
			var packet = Packer.CreatePacket(entities);
			Assert.Equal(packet.Length, BitConverter.ToInt32(packet, 0));

			var archive = Packer.CreatePacketAsArchive(entities);
			// The top bit of header byte 3 marks the archived form.
			Assert.Equal(0x80, archive[3] & 0x80);
			Assert.True(archive.Length < packet.Length);
			Assert.Equal(Enumerable.Range(1, 50).Select(i => (long)i), Unpack<HeartbeatEntity>(archive).Select(h => h.ReceiveTime));
			// An empty list gives null rather than an empty archive.
			Assert.Null(Packer.CreatePacketAsArchive(new List<IADSerializable>()));
		}

		[Fact]
		public void UnpackSkipsOtherTypesAndStopsWhenTheHandlerSaysSo()
		{
			// The ClientMessageEntity between the heartbeats shows that entities of other types
			// are skipped without breaking the read of the ones after them.
			var packet = Packer.CreatePacket<IADSerializable>(new IADSerializable[] { Heartbeat(1), new ClientMessageEntity(), Heartbeat(2), Heartbeat(3) });

			Assert.Equal(new long[] { 1, 2, 3 }, Unpack<HeartbeatEntity>(packet).Select(h => h.ReceiveTime));
			var seen = new List<long>();
			// The handler returns false once it sees ReceiveTime 2, so heartbeat 3 is never passed
			// on and seen ends as 1, 2.
			Packer.UnpackEntityList<HeartbeatEntity>(h => { seen.Add(h.ReceiveTime); return h.ReceiveTime < 2; }, packet);
			Assert.Equal(new long[] { 1, 2 }, seen);
		}

		[Fact]
		public void PacketsSplitAcrossReadsAreExtractedWhole()
		{
			var first = Packer.CreatePacket(Heartbeat(1));
			var second = Packer.CreatePacket<IADSerializable>(new IADSerializable[] { Heartbeat(2), Heartbeat(3) });
			var stream = first.Concat(second).ToArray();
			// The extractor pushes each complete packet onto this queue. No consumer thread is
			// set, so the packets stay queued for the asserts.
			var queue = new BaseQueue<byte[]>("extractor", null);
			var extractor = new BufferPacketExtractor(queue);

			// The bytes arrive in reads of 5, cutting through headers and bodies.
			for (var i = 0; i < stream.Length; i += 5)
			{
				var chunk = stream.Skip(i).Take(5).ToArray();
				extractor.ProceedBufferData(chunk, chunk.Length);
			}

			// The count is two packets, not three entities, because the second packet still holds
			// both of its heartbeats.
			Assert.Equal(2, queue.Count);
			byte[] packet;
			Assert.True(queue.Queue.TryDequeue(out packet));
			Assert.Equal(first, packet);
			Assert.True(queue.Queue.TryDequeue(out packet));
			Assert.Equal(new long[] { 2, 3 }, Unpack<HeartbeatEntity>(packet).Select(h => h.ReceiveTime));
		}
	}
}
