/*
 * Collects two kinds of runtime statistics. AddStat groups delay samples per stat name into
 * one-minute buckets. When a new sample arrives more than a minute after a bucket's start, that
 * bucket is summarised into delay ranges, the summary may be logged, and bucket history is kept
 * for about a day. AddTraficStat records bytes and packets per minute along with per-second peaks.
 * A Plaza2 socket loss clears the open buckets.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
    /// <summary>
    /// One minute of delay samples for one stat name, with counts for the ranges below 5, 10, 20,
    /// 50, 100 and 200 and one for 200 and above.
    /// </summary>
    public class PacketTypeStat
    {
        public int d5;
        public int d10;
        public int d20;
        public int d50;
        public int d100;
        public int d200;
        public int dInf;
        public double Avg;
        public double Max;
        public ListSafe<double> delays = new ListSafe<double>();
        public DateTime time;
        public PacketTypeStat()
        {
            Refresh();
        }

        /// <summary>
        /// Truncates the start to the whole minute, so 10:15:42.300 becomes 10:15:00.000, and drops
        /// the samples.
        /// </summary>
        public void Refresh()
        {
            time = DateTime.Now;
            time = time.AddSeconds(-time.Second);
            time = time.AddMilliseconds(-time.Millisecond);
            delays.Clear();
        }

        /// <summary>
        /// Each sample lands in the first range whose bound it is below, so 7 counts in d10 and 200
        /// in dInf. Avg is the sum divided by the sample count; AddStat calls this only when
        /// samples exist.
        /// </summary>
        public void Calculate()
        {
            lock (this)
            {
                d5 = 0; d10 = 0; d20 = 0; d50 = 0; d100 = 0; d200 = 0; dInf = 0;

                Avg = 0;
                Max = 0;
                foreach (var item in delays)
                {
                    if (item > Max)
                        Max = item;

                    Avg += item;
                    if (item < 5)
                        d5++;
                    else if (item < 10)
                        d10++;
                    else if (item < 20)
                        d20++;
                    else if (item < 50)
                        d50++;
                    else if (item < 100)
                        d100++;
                    else if (item < 200)
                        d200++;
                    else
                        dInf++;
                }

                Avg /= delays.Count;
            }
        }
    }

    /// <summary>
    /// One minute of traffic: bytes and PacketsPerSecond hold per-second peaks, and
    /// totalBytesPerMinute holds the running total.
    /// </summary>
    public class LastSecondStatClass
    {
        public LastSecondStatClass(int Bytes, DateTime Time)
        {
            bytes = Bytes;
            time = Time;
        }

        public LastSecondStatClass(int Bytes, DateTime Time, Int32 TotalBytesPerMinute, Int32 EntitiesInPacket)
        {
            bytes = Bytes;
            time = Time;
            totalBytesPerMinute = TotalBytesPerMinute;

            AddPackets(EntitiesInPacket);
        }

        public int PacketsCount;
        public int PacketsPerSecond = 1;
        public int TotalEntities;

        public int MaximumEntitisPerPacket;

        /// <summary>
        /// Packets with zero or fewer entities are not counted.
        /// </summary>
        public void AddPackets(int EntitiesInPacket)
        {
            if (EntitiesInPacket > 0)
            {
                PacketsCount++;
                TotalEntities += EntitiesInPacket;
                MaximumEntitisPerPacket = Math.Max(MaximumEntitisPerPacket, EntitiesInPacket);
            }
        }

        public int bytes;
        public DateTime time;
        public int totalBytesPerMinute;
    }

    public class StatisticManager
    {
        private StatisticManager()
        {
            ConnectionManager.Instance.SocketConnectionLost += Instance_SocketDisconnected;
        }

        /// <summary>
        /// On a Plaza2 socket loss, a header line goes to the per-connection log and the open
        /// buckets are dropped, while PacketsStat history is kept.
        /// </summary>
        void Instance_SocketDisconnected(SELRABEX.Common.Helpers.FrontEndType type, string Reason)
        {
            if (type == SELRABEX.Common.Helpers.FrontEndType.Plaza2)
            {
                LogFileManager.AddInfo("time; Command type; time delay; delays count", "StatCommandsPerConnection");
                LastMinnuteStat.Clear();
            }
        }

        private bool FirstRecord = true;
        object locker = new object();

        private static StatisticManager instance = new StatisticManager();

        public static StatisticManager Instance
        {
            get { return StatisticManager.instance; }
        }

        public void AddTraficStat(int bytes, int entitiesInPacket)
        {
            DateTime now = DateTime.Now;
            DateTime rest = now.AddMilliseconds(-now.Millisecond).AddSeconds(-now.Second);
            DateTime second = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

            // LastSecondStat serves as the lock that guards all traffic fields.
            lock (LastSecondStat)
            {
                // A new minute entry takes its byte peak from the previous second's count. Within
                // a minute, the peaks are compared before this packet is added. Example: after
                // three 100-byte packets in one second, a fourth call raises the peaks to 300 and
                // 3 before it counts itself.
                if (StatPerMinute.Count == 0 || StatPerMinute[StatPerMinute.Count - 1].time.Minute != rest.Minute)
                {
                    StatPerMinute.Add(new LastSecondStatClass(LastSecondBytes, rest, bytes, entitiesInPacket));
                    TotalBytesPerMinute = bytes;
                }
                else
                {
                    TotalBytesPerMinute += bytes;
                    LastSecondStatClass stat = StatPerMinute[StatPerMinute.Count - 1];
                    stat.totalBytesPerMinute = TotalBytesPerMinute;
                    stat.AddPackets(entitiesInPacket);

                    if (stat.PacketsPerSecond < CountPerSecond)
                        stat.PacketsPerSecond = CountPerSecond;

                    if (stat.bytes < LastSecondBytes)
                        stat.bytes = LastSecondBytes;
                }

                // Entering a new second resets the per-second counters before this packet is
                // counted.
                if (begin != second)
                {
                    begin = second;

                    this.LastSecondBytes = 0;
                    this.CountPerSecond = 0;
                }

                this.LastSecondBytes += bytes;
                CountPerSecond++;
            }
        }

        public ConcurrentDictionaryEx<StatName, PacketTypeStat> LastMinnuteStat = new ConcurrentDictionaryEx<StatName, PacketTypeStat>();
        public ConcurrentDictionaryEx<StatName, SortedListSafe<DateTime, PacketTypeStat>> PacketsStat = new ConcurrentDictionaryEx<StatName, SortedListSafe<DateTime, PacketTypeStat>>();

        public double Avg;
        public int Count;


        public ConcurrentDictionaryEx<DateTime, int> TraficStat = new ConcurrentDictionaryEx<DateTime, int>();
        private List<LastSecondStatClass> LastSecondStat = new List<LastSecondStatClass>();
        private int TotalBytesPerMinute;
        public List<LastSecondStatClass> StatPerMinute = new List<LastSecondStatClass>();

        private int CountPerSecond;
        private int LastSecondBytes;
        private DateTime begin;

        public void AddStat(double deltaT, StatName packetType)
        {
            if (deltaT < 0)
                return;

            if (AppConfig.Common.CollectStatistic)
            {
                bool add = false;

                PacketTypeStat last = LastMinnuteStat[packetType];
                if (last == null)
                {
                    last = new PacketTypeStat();
                    LastMinnuteStat[packetType] = last;
                    add = true;
                }

                // A bucket is closed only by a sample that arrives more than a minute after its
                // start. The closed object stays in PacketsStat with its computed figures, and a
                // fresh bucket replaces it here.
                if (last.delays.Count > 0 && last.time.AddMinutes(1) < DateTime.Now)
                {
                    last.Calculate();

                    if (AppConfig.Connection.LogCommandDelays)
                    {
                        if (FirstRecord)
                        {
                            FirstRecord = false;
                            LogFileManager.AddInfo("time; Command type; avg delay; max delay; 0-5; 5-10; 10-20; 20-50; 50-100; 100-200; 200+", "StatCommands");
                        }

                        LogFileManager.AddInfo(string.Format(";{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};", packetType, last.Avg, last.Max, last.d5, last.d10, last.d20, last.d50, last.d100, last.d200, last.dInf), "StatCommands");
                    }

                    add = true;

                    last = new PacketTypeStat();
                    LastMinnuteStat[packetType] = last;
                }

                // Only new buckets enter the history, keyed by minute start. Entries more than a
                // day older than the newest are pruned from the front.
                if (add)
                {
                    SortedListSafe<DateTime, PacketTypeStat> list = PacketsStat[packetType];
                    if (list == null)
                    {
                        list = new SortedListSafe<DateTime, PacketTypeStat>();
                        PacketsStat[packetType] = list;
                    }
                    list[last.time] = last;

                    while (list.Count > 0 && list.Keys[0].AddDays(1) < last.time)
                    {
                        list.Remove(list.Keys[0]);
                    }
                }

                last.delays.Add(deltaT);
            }
        }
    }
}
