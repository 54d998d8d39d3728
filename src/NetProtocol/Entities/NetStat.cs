/*
 * Counters updated with Interlocked: Add bumps each field, and Read copies the struct and then
 * subtracts the copied values. Counts added after the copy stay for the next Read. Net and Work
 * hold Stopwatch ticks and are reported as milliseconds of their absolute value, so 20,000 ticks
 * at a 10 MHz frequency read as 2.
 */
using System.Threading;
using System.Diagnostics;
using NetProtocol.Interfaces;

namespace NetProtocol.Entities
{
	internal struct NetStat:INetStat
	{
		private static readonly double MsByTicks = 1000d / Stopwatch.Frequency;

        private int _entities;
        private int _packets;
		private int _data;
		private int _net;
		private int _work;
		private int _emptyPackets;

        public int Entities { get { return _entities; } }
        public int Packets { get { return _packets; } }
		public int Data { get { return _data; } }
		public int Net { get { return (int)(MsByTicks * (_net > 0 ? _net : -_net)); } }
		public int Work { get { return (int)(MsByTicks * (_work > 0 ? _work : -_work)); } }
		public int EmptyPackets { get { return _emptyPackets; } }

	    public void Add(int entities, int packets, int data, int net, int work, int emptyPackets)
		{
            Interlocked.Add(ref _entities, entities);
			Interlocked.Add(ref _packets, packets);
			Interlocked.Add(ref _data, data);
			Interlocked.Add(ref _net, net);
			Interlocked.Add(ref _work, work);
			Interlocked.Add(ref _emptyPackets, emptyPackets);
		}

        public INetStat Read()
		{
			NetStat stat = this;
            Add(-stat._entities, -stat._packets, -stat._data, -stat._net, -stat._work, -stat._emptyPackets);
            return stat;
		}
	}
}
