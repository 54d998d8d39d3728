/*
 * A queue item carrying one request for an IdFI: raw packet bytes, an entity or a subscriber, with
 * Operation telling which. Each Initialize method sets Operation, IdFI and its one payload and
 * resets the board, market, gate and the other payloads, so an item can be reused without
 * leftovers.
 */
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    public class PacketItem : SyncLinkedItem, Identifiable, I_IdGate
    {
        public int IdFI { get; set; }

        public MarketBoardType IdBoard { get; set; }

        public int IdMarket { get; set; }

        public Gate IdGate { get; set; }

        /// <summary>
        /// Set only by the Initialize methods or by derived classes.
        /// </summary>
        public PacketOperation Operation
        {
            get;
            protected set;
        }

        public byte[] Packet
        {
            get;
            set;
        }

        public Identifiable Entity
        {
            get;
            protected set;
        }

        public object Subscriber
        {
            get;
            protected set;
        }

        public int PacketRead;

        /// <summary>
        /// Operation stays None until one of the Initialize methods is called.
        /// </summary>
        public PacketItem()
        {
            Operation = PacketOperation.None;
            ArrayIndex = -1;
            ReferenceCount = 0;
        }

        public void InitializePacket(int idFi, byte[] packet)
        {
            Operation = PacketOperation.Packet;
            IdFI = idFi;
            IdBoard = MarketBoardType.None;
            IdMarket = 0;
            IdGate = Gate.None;
            Packet = packet;
            Entity = null;
            Subscriber = null;
        }

        public void InitializeEntity(int idFi, Identifiable entity)
        {
            Operation = PacketOperation.Entity;
            IdFI = idFi;
            IdBoard = MarketBoardType.None;
            IdMarket = 0;
            IdGate = Gate.None;
            Packet = null;
            Entity = entity;
            Subscriber = null;
        }

        /// <summary>
        /// BaseInitManager uses this to request an init of the entity with this IdFI for the given
        /// subscriber.
        /// </summary>
        public void InitializeSubscriber(int idFi, object subscriber)
        {
            Operation = PacketOperation.Subscriber;
            IdFI = idFi;
            IdBoard = MarketBoardType.None;
            IdMarket = 0;
            IdGate = Gate.None;
            Packet = null;
            Entity = null;
            Subscriber = subscriber;
        }

        /// <summary>
        /// Prints the packet as its length, or "null" when it is absent.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PacketItem IdFi={0} Operation={1} Packet={2} Entity={3} Subscriber={4}",
                                 IdFI,
                                 Operation,
                                 Packet == null ? "null" : Packet.Length.ToString(),
                                 Entity,
                                 Subscriber);
        }
    }
}
