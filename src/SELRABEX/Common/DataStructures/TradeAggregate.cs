/*
 * Keeps a per-price volume aggregate of trades: each price level holds buy and sell totals, and
 * the object tracks overall totals, the largest level total and the highest and lowest prices.
 * Single trades arrive through Update(AllTradeEntity), which applies a trade only when it is newer
 * by revision and trade number. Snapshots arrive through Update(TradeAggregate). A
 * PartialAggregateRequest snapshot clears the levels and starts buffering trades, and a
 * FullAggregateRequest snapshot rebuilds the levels, then replays the buffer. Both public Update
 * methods hold the writer lock on CacheLock, while UpdateWithoutCheck and ToString take no lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    using SELRABEX.Common.Helpers;

    public sealed class TradeAggregate : IdentifiableEntity
    {
        /// <summary>
        /// Both Update overloads hold its writer lock; the public properties, UpdateWithoutCheck
        /// and ToString do not use it.
        /// </summary>
        public readonly ReaderWriterLockSlim CacheLock = new ReaderWriterLockSlim();
        public long BuyTotal { get; set; }
        public long SellTotal { get; set; }
        public double Price { get; set; }
        public long TradeNo { get; set; }
        /// <summary>
        /// Holds the trades received while WaitingInit is true, replayed in arrival order once a
        /// full snapshot arrives.
        /// </summary>
        readonly List<AllTradeEntity> _updates;
        public bool WaitingInit { get; internal set; }
        public DictionaryBase<double, TradeAggregateEntity> AggregateLines { get; set; }
        /// <summary>
        /// Holds the largest BuyTotal + SellTotal of any single price level; it is only ever raised
        /// until ClearProperties resets it to 0.
        /// </summary>
        public long MaximumTotal = 0;

        public override EntityType TypeID
        {
            get { return EntityType.MC52_TradeAggregate; }
        }

        /// <summary>
        /// Returns 0 when the trade is applied, otherwise the current Revision. The caller must
        /// already hold the writer lock.
        /// </summary>
        private long UpdateWithoutLock(AllTradeEntity tradeEntity)
        {
            // A trade arriving while waiting for init is buffered for the replay and is still
            // tested and applied here as well.
            if (WaitingInit) _updates.Add(tradeEntity);

            // A trade applies only if its revision is not older and its trade number is strictly
            // greater. At Revision 7 and TradeNo 100, a trade with revision 7 and TradeNo 101
            // applies, while one with TradeNo 100, or with revision 6, is skipped.
            if (Revision <= tradeEntity.Revision && TradeNo < tradeEntity.TradeNo)
            {
                UpdateWithoutCheck(tradeEntity);
                return 0;
            }
            return Revision;
        }

        /// <summary>
        /// Adds one trade with no ordering check and no lock. Example: from empty, Buy 10 at 99.5
        /// then Sell 4 at 99.5 gives a level with BuyTotal 10, SellTotal 4 and total 14.
        /// MaximumTotal becomes 14, and the lowest and highest prices are both 99.5.
        /// </summary>
        public void UpdateWithoutCheck( AllTradeEntity tradeEntity)
        {
            Revision = tradeEntity.Revision;
            TradeNo = tradeEntity.TradeNo;

            // Levels are keyed by the exact double price, so two prices that differ only by
            // rounding form separate levels.
            if (!AggregateLines.ContainsKey(tradeEntity.Price))
                AggregateLines.Add(tradeEntity.Price, new TradeAggregateEntity(tradeEntity.Price));

            var aggregate = AggregateLines[tradeEntity.Price];

            // Any direction other than Sell is counted on the buy side.
            if (tradeEntity.BuySell == OrderDirection.Sell)
            {
                aggregate.SellTotal += tradeEntity.Qty;
                SellTotal += tradeEntity.Qty;
            }
            else
            {
                aggregate.BuyTotal += tradeEntity.Qty;
                BuyTotal += tradeEntity.Qty;
            }

            if (aggregate.TotalBuySell > MaximumTotal)
                MaximumTotal = aggregate.TotalBuySell;

            if (aggregate.Price < LowerstTradePrice)
                LowerstTradePrice = aggregate.Price;

            if (aggregate.Price > HighestTradePrice)
                HighestTradePrice = aggregate.Price;
        }

        public long Update( AllTradeEntity tradeEntity)
        {
            using (var entrance = new CacheLock.WriterLock(CacheLock))
                return UpdateWithoutLock(tradeEntity);
        }

        /// <summary>
        /// Resets the levels and totals, and sets the price range to sentinels so the first level
        /// sets both ends. Revision, TradeNo and WaitingInit are left to the caller.
        /// </summary>
        private void ClearProperties()
        {
            AggregateLines.Clear();
            MaximumTotal = 0;
            SellTotal = 0;
            BuyTotal = 0;
            HighestTradePrice = double.MinValue;
            LowerstTradePrice = double.MaxValue;
        }

        /// <summary>
        /// Returns -1 when the snapshot has IdFI 0 and this aggregate has no gate yet, and -2 when
        /// GroupCheck rejects it. Otherwise it returns 0, including for flag values other than the
        /// two init requests, which only fill in gate and board.
        /// </summary>
        public int Update(TradeAggregate aggregate)
        {
            using (var entrance = new CacheLock.WriterLock(CacheLock))
            {
                // A snapshot with IdFI 0 needs this aggregate to already have a gate and to pass
                // GroupCheck. A nonzero IdFI instead fills in gate and board, but only where they
                // are still unset.
                if (aggregate.IdFI == 0)
                {
                    if (IdGate == Gate.NoGate)
                        return -1;

                    if (!GroupCheck(this, aggregate))
                        return -2;
                }
                else
                {
                    if (IdGate == Gate.NoGate)
                        IdGate = aggregate.IdGate;

                    if (IdBoard == MarketBoardType.NoBoard)
                        IdBoard = aggregate.IdBoard;
                }

                // A partial request clears the levels and starts buffering. TradeNo is not reset,
                // so trades arriving now are still compared against the previous TradeNo.
                if (aggregate.Flags == InitFlagType.PartialAggregateRequest)
                {
                    WaitingInit = true;
                    _updates.Clear();
                    ClearProperties();
                    Revision = aggregate.Revision;    
                }
                else if (aggregate.Flags == InitFlagType.FullAggregateRequest)
                {
                    // full 

                    WaitingInit = false;
                    Revision = 0;
                    TradeNo = 0;

                    ClearProperties();

                    // Totals, MaximumTotal and the price range are rebuilt from the snapshot's
                    // levels, not taken from the snapshot's own BuyTotal and SellTotal.
                    foreach (var entity in aggregate.AggregateLines)
                    {
                        AggregateLines.AddOrUpdateValue(entity.Key, entity.Value);
                        SellTotal += entity.Value.SellTotal;
                        BuyTotal += entity.Value.BuyTotal;

                        if (entity.Value.TotalBuySell > MaximumTotal)
                            MaximumTotal = entity.Value.TotalBuySell;

                        if (entity.Key < LowerstTradePrice)
                            LowerstTradePrice = entity.Key;

                        if (entity.Key > HighestTradePrice)
                            HighestTradePrice = entity.Key;
                    }

                    // The snapshot's revision and trade number become the baseline that each
                    // replayed trade must beat.
                    Revision = aggregate.Revision;
                    TradeNo = aggregate.TradeNo;

                    //обработаем пришедшие во время продолжения инициализации
                    foreach (var entity in _updates)
                    {
                        // WaitingInit is already false here, so UpdateWithoutLock does not append
                        // to _updates while the list is being enumerated. Each buffered trade
                        // applies only if it is newer than the snapshot.
                        UpdateWithoutLock(entity);
                    }

                    _updates.Clear();
                }

                return 0; //success
            }
        }

        /// <summary>
        /// Appends a tab-separated header of Flags, IdFI, the two totals, gate and board, then one
        /// line per price level using each level's own ToString.
        /// </summary>
        public void ToString(StringBuilder sb)
        {
            sb.AppendFormat("TradeAggregate\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}", Flags, IdFI, BuyTotal, SellTotal, IdGate, IdBoard);
            foreach (var entity in AggregateLines)
            {
                sb.AppendFormat("{0}{1}", Environment.NewLine, entity.Value);
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder(1024);
            ToString(sb);
            return sb.ToString();
        }

        /// <summary>
        /// These start as sentinels: Highest at double.MinValue and Lowerst at double.MaxValue, so
        /// low greater than high means no level has been seen yet.
        /// </summary>
        public double HighestTradePrice = double.MinValue, LowerstTradePrice = double.MaxValue;

        /// <summary>
        /// A new aggregate starts as a full request that is not waiting for init, with no levels
        /// and an empty buffer.
        /// </summary>
        public TradeAggregate()
        {
            AggregateLines = new DictionaryBase<double, TradeAggregateEntity>();
            Flags = InitFlagType.FullAggregateRequest;
            _updates = new List<AllTradeEntity>();
            WaitingInit = false;
        }
    }
}
