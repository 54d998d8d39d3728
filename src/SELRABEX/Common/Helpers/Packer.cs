using System;
using System.Collections.Generic;
using NetProtocol.Delegates;
using NetProtocol.Managers;
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Packs entities into front-end packets and back. A packet is a 4-byte header (the packet
    /// size in its three low bytes, flags in byte 3: 0x80 = archived, see Archivator) and then the
    /// entities one after another, each in the protocol layout of ad.xml (2-byte length, 2-byte
    /// code, mask, fields) as NetProtocol's ConvertBuilder writes and reads it.
    /// </summary>
    public static class Packer
    {
        public const int PacketHeaderSize = 4;

        /// <summary>
        /// Factory of the common entities; the client factories hand unknown codes on to it.
        /// </summary>
        public static readonly IADFactory DefaultADFactory = new DefaultADFactory();

        private static IADFactory _adFactory = DefaultADFactory;
        private static ConvertBuilder<object> _builder;
        private static SizeOf<object> _sizeOf;
        private static Write<object> _write;
        private static Read<object> _read;
        private static readonly object Sync = new object();

        /// <summary>
        /// The factory whose entity types unpacking knows; setting it rebuilds the reader.
        /// </summary>
        public static IADFactory ADFactory
        {
            get { return _adFactory; }
            set
            {
                lock (Sync)
                {
                    _adFactory = value;
                    _read = null;
                }
            }
        }

        /// <summary>
        /// Loads the protocol file (null: NetProtocol.AdPath or ad.xml beside the program).
        /// </summary>
        public static void Initialize(string protocolPath)
        {
            lock (Sync)
            {
                var builder = new ConvertBuilder<object>("Packer", true, false, protocolPath);
                _sizeOf = builder.GetSizeOf(f => _sizeOf = f);
                _write = builder.GetWrite(f => _write = f);
                _read = null;
                _builder = builder;
            }
        }

        private static ConvertBuilder<object> Builder
        {
            get
            {
                if (_builder == null)
                    Initialize(null);
                return _builder;
            }
        }

        /// <summary>
        /// Version of the loaded protocol file.
        /// </summary>
        public static Version GetVersion()
        {
            return Builder.ProtocolVersion;
        }

        public static byte[] CreatePacket(IADSerializable entity)
        {
            return CreatePacket<IADSerializable>(new[] { entity });
        }

        public static byte[] CreatePacket<T>(IEnumerable<T> entities)
        {
            var builder = Builder;
            var items = new List<object>();
            var size = PacketHeaderSize;
            foreach (var entity in entities)
            {
                items.Add(entity);
                size += _sizeOf(entity);
            }
            var packet = new byte[size];
            BitConverter.GetBytes(size).CopyTo(packet, 0);
            var position = PacketHeaderSize;
            foreach (var item in items)
                _write(item, packet, ref position);
            return packet;
        }

        /// <summary>
        /// Packs and compresses the entities; null when there are none.
        /// </summary>
        public static byte[] CreatePacketAsArchive<T>(ICollection<T> entities)
        {
            if (entities == null || entities.Count == 0)
                return null;
            return Archivator.CompressPacket(CreatePacket(entities));
        }

        /// <summary>
        /// Hands the entities of the packet that are a T to func, in packet order, until func
        /// returns false or count entities were read (a negative count reads all). An archived
        /// packet is decompressed first.
        /// </summary>
        public static void UnpackEntityList<T>(Func<T, bool> func, byte[] packet, int count = -1)
        {
            if (packet == null || packet.Length < PacketHeaderSize)
                return;
            if ((packet[3] & (byte)PacketFlags.Compressed) != 0)
                packet = Archivator.DecompressPacket(packet);

            var read = Reader;
            var end = Math.Min(packet.Length, packet[0] | packet[1] << 8 | packet[2] << 16);
            var position = PacketHeaderSize;
            while (position < end && count != 0)
            {
                var start = position;
                var entity = read(packet, ref position);
                if (position <= start)
                    break;
                count--;
                if (entity is T && !func((T)entity))
                    break;
            }
        }

        private static Read<object> Reader
        {
            get
            {
                var builder = Builder;
                lock (Sync)
                {
                    if (_read == null)
                        _read = builder.GetRead(f => _read = f, _adFactory.GetTypes());
                    return _read;
                }
            }
        }
    }

    /// <summary>
    /// Builds the entities of the common layer; other codes give null.
    /// </summary>
    public sealed class DefaultADFactory : IADFactory
    {
        public IADSerializable Create(EntityType type)
        {
            switch (type)
            {
                case EntityType.HelloEntity:
                    return new HelloEntity();
                case EntityType.SubscribeEntity:
                    return new SubscribeEntity();
                case EntityType.HeartbeatEntity:
                    return new HeartbeatEntity();
                case EntityType.TSObjectEntity:
                    return new TSObjectEntity();
                case EntityType.ClientEnterOrderReq:
                    return new ClientEnterOrderReq();
                case EntityType.ClientEnterOrderRsp:
                    return new ClientEnterOrderRsp();
                case EntityType.ClientCancelOrderReq:
                    return new ClientCancelOrderReq();
                case EntityType.ClientCancelOrderRsp:
                    return new ClientCancelOrderRsp();
                default:
                    return null;
            }
        }

        public List<Type> GetTypes()
        {
            return new List<Type>
                {
                    typeof(HelloEntity), typeof(SubscribeEntity), typeof(HeartbeatEntity), typeof(TSObjectEntity),
                    typeof(ClientEnterOrderReq), typeof(ClientEnterOrderRsp), typeof(ClientCancelOrderReq), typeof(ClientCancelOrderRsp)
                };
        }
    }
}
