/*
 * Holds one market-data snapshot, identified by IdFI and IdSession, covering trade, quote,
 * order-book totals and daily statistics, and marks selected fields in a five-byte bit mask. Copy
 * either overwrites this object's fields from another instance or, in masked mode, copies only
 * differing values and raises the matching bit on both objects; ContainsData then reports whether
 * any market-data bit is up. Each masked field has a Mask property that reads or writes its bit
 * and a WithMask property whose setter assigns the value and always raises the bit. New and Free
 * route instances through one static CacheManager, which the static constructor creates before
 * calling PackManager's InitMask for this type.
 */
using System;
using System.Linq;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// Revision, IdFI, Flags, IdGate, IdBoard and SerializeMask are used here but come from the
	/// base class; these five plus the market-data fields declared below each own one bit in
	/// SerializeMask.
	/// </summary>
	public class FinInfoEntity : IdentifiableEntity, ICopyable<FinInfoEntity>, ICopyable
	{
		#region IDs
		/// <summary>
		/// A constant tag for this entity kind; it does not depend on any field value.
		/// </summary>
		public override EntityType TypeID
		{
			get
			{
				return EntityType.FinInfoType;
			}
		}
		#endregion

		/// <summary>
		/// IdSession is half of the identity checked by IsIDsEquals, so changing it makes an object
		/// compare unequal to entries it matched before.
		/// </summary>
		public int IdSession { get; set; }
		public TradePeriodType IdTradePeriodStatus { get; set; }
		/// <summary>
		/// Copy compares doubles with !=, so a NaN in either object always counts as a change: NaN
		/// != NaN is true, and the bit is raised even when both sides hold NaN.
		/// </summary>
		public double Last { get; set; }
		public int LastQty { get; set; }
		public DateTime LastTime { get; set; }
		public double Bid { get; set; }
		public double Ask { get; set; }
		public double Yield { get; set; }
		public double Duration { get; set; }
		public int BidQty { get; set; }
		public int AskQty { get; set; }
		public int SumBid { get; set; }
		public int SumAsk { get; set; }
		public int NumBids { get; set; }
		public int NumAsks { get; set; }
		public double Open { get; set; }
		public double High { get; set; }
		public double Low { get; set; }
		public double WaPrice { get; set; }
		public double YieldWaPrice { get; set; }
		public long NumTrades { get; set; }
		public long VolToday { get; set; }
		public double ValToday { get; set; }
		public int Pos { get; set; }
		public double HighBid { get; set; }
		public double LowOffer { get; set; }
		public double Quote { get; set; }
		public DateTime QuoteTime { get; set; }
		public DateTime ExTime { get; set; }
		/// <summary>
		/// BaTime has no mask bit and neither branch of Copy reads or writes it.
		/// </summary>
		public DateTime BaTime { get; set; }
		public double MinCurLast { get; set; }
		public double PrevCloseYield { get; set; }
		public double PrevPos { get; set; }
		public double PrevWaPrice { get; set; }
		/// <summary>
		/// PreviousLast, TimeDif1, TimeDif2, TimeDif3 and PriceChangeLocal have no mask bit, are
		/// skipped by both branches of Copy and are not checked by ContainsData.
		/// </summary>
		public double PreviousLast { get; set; }
		public Int32 TimeDif1 { get; set; }
		public Double TimeDif2 { get; set; }
		public Double TimeDif3 { get; set; }
		public Double PriceChangeLocal { get; set; }

		/// <summary>
		/// A public field rather than a property; like the values above it has no mask bit and Copy
		/// leaves it alone.
		/// </summary>
		public TimeSpan PriceChangeTime;

		/// <summary>
		/// LastUpdateFlag shares the InitFlagType of Flags but has no bit of its own; Copy changes
		/// only Flags.
		/// </summary>
		public InitFlagType LastUpdateFlag { get; set; }


		/// <summary>
		/// Only IdFI and IdSession decide equality; prices, times and mask bits play no part.
		/// </summary>
		public override bool IsIDsEquals(object obj)
		{
			// A direct cast, so a non-FinInfoEntity argument throws InvalidCastException, and a
			// null argument passes the cast and then throws NullReferenceException at the next
			// line.
			FinInfoEntity sv = (FinInfoEntity)obj;
			return sv.IdFI == IdFI && sv.IdSession == IdSession;
		}
        #region ICopyable<FinInfoEntity> Members

        /// <summary>
        /// With canChange false, every copied field is overwritten and no bit is touched. With
        /// canChange true, this object takes only values that differ, through WithMask setters, and
        /// the same bits are raised on from, so both objects end up flagged for the changed fields.
        /// In both branches from must not be null, since its first member access throws.
        /// </summary>
        public void Copy(FinInfoEntity from, bool canChange)
        {
			#region Change's object
			// This branch writes to from as well as to this object. It only ever raises bits,
			// never clears them, so bits already set on either side stay set across repeated
			// calls.
			if (canChange)
			{
				// mask calcilation
				from.RevisionMask = true;
				// Revision and IdFi are marked and assigned whatever their values, so after a
				// masked copy both bits are set on both objects even if nothing else changed.
				RevisionWithMask = from.Revision;
				from.IdFiMask = true;
				IdFiWithMask = from.IdFI;
				
				// Every later field follows the same test. For example, with this.Bid 10.5 and
				// from.Bid 10.5 nothing happens, while with from.Bid 10.6 from.BidMask becomes
				// true, this.Bid becomes 10.6 and this object's Bid bit is raised.
				if (from.Flags != Flags)
				{
					from.FlagsMask = true;
					FlagsWithMask = from.Flags;
				}
				if (from.IdSession != IdSession)
				{
					from.IdSessionMask = true;
					IdSessionWithMask = from.IdSession;
				}
				if (from.IdTradePeriodStatus != IdTradePeriodStatus)
				{
					from.IdTradePeriodStatusMask = true;
					IdTradePeriodStatusWithMask = from.IdTradePeriodStatus;
				}
				// Exact double comparison: 0.1 + 0.2 stored in one object and 0.3 in the other
				// differ in the last bit and count as a change.
				if (from.Last != Last)
				{
					from.LastMask = true;
					LastWithMask = from.Last;
				}
				if (from.LastQty != LastQty)
				{
					from.LastQtyMask = true;
					LastQtyWithMask = from.LastQty;
				}
				if (from.LastTime != LastTime)
				{
					from.LastTimeMask = true;
					LastTimeWithMask = from.LastTime;
				}
				if (from.Quote != Quote)
				{
					from.QuoteMask = true;
					QuoteWithMask = from.Quote;
				}
				if (from.Bid != Bid)
				{
					from.BidMask = true;
					BidWithMask = from.Bid;
				}
				if (from.Ask != Ask)
				{
					from.AskMask = true;
					AskWithMask = from.Ask;
				}
				if (from.Yield != Yield)
				{
					from.YieldMask = true;
					YieldWithMask = from.Yield;
				}
				if (from.Duration != Duration)
				{
					from.DurationMask = true;
					DurationWithMask = from.Duration;
				}
				if (from.BidQty != BidQty)
				{
					from.BidQtyMask = true;
					BidQtyWithMask = from.BidQty;
				}
				if (from.AskQty != AskQty)
				{
					from.AskQtyMask = true;
					AskQtyWithMask = from.AskQty;
				}
				if (from.SumBid != SumBid)
				{
					from.SumBidMask = true;
					SumBidWithMask = from.SumBid;
				}
				if (from.SumAsk != SumAsk)
				{
					from.SumAskMask = true;
					SumAskWithMask = from.SumAsk;
				}
				if (from.NumBids != NumBids)
				{
					from.NumBidsMask = true;
					NumBidsWithMask = from.NumBids;
				}
				if (from.NumAsks != NumAsks)
				{
					from.NumAsksMask = true;
					NumAsksWithMask = from.NumAsks;
				}
				if (from.High != High)
				{
					from.HighMask = true;
					HighWithMask = from.High;
				}
				if (from.Low != Low)
				{
					from.LowMask = true;
					LowWithMask = from.Low;
				}
				if (from.WaPrice != WaPrice)
				{
					from.WaPriceMask = true;
					WaPriceWithMask = from.WaPrice;
				}
				if (from.YieldWaPrice != YieldWaPrice)
				{
					from.YieldWaPriceMask = true;
					YieldWaPriceWithMask = from.YieldWaPrice;
				}
				if (from.NumTrades != NumTrades)
				{
					from.NumTradesMask = true;
					NumTradesWithMask = from.NumTrades;
				}
				if (from.VolToday != VolToday)
				{
					from.VolTodayMask = true;
					VolTodayWithMask = from.VolToday;
				}
				if (from.ValToday != ValToday)
				{
					from.ValTodayMask = true;
					ValTodayWithMask = from.ValToday;
				}
				if (from.Pos != Pos)
				{
					from.PosMask = true;
					PosWithMask = from.Pos;
				}
				if (from.HighBid != HighBid)
				{
					from.HighBidMask = true;
					HighBidWithMask = from.HighBid;
				}
				if (from.LowOffer != LowOffer)
				{
					from.LowOfferMask = true;
					LowOfferWithMask = from.LowOffer;
				}
				if (from.ExTime != ExTime)
				{
					from.ExTimeMask = true;
					ExTimeWithMask = from.ExTime;
				}
				if (from.MinCurLast != MinCurLast)
				{
					from.MinCurLastMask = true;
					MinCurLastWithMask = from.MinCurLast;
				}
				if (from.QuoteTime != QuoteTime)
				{
					from.QuoteTimeMask = true;
					QuoteTimeWithMask = from.QuoteTime;
				}
				if (from.Open != Open)
				{
					from.OpenMask = true;
					OpenWithMask = from.Open;
				}
				if (from.PrevCloseYield != PrevCloseYield)
				{
					from.PrevCloseYieldMask = true;
					PrevCloseYieldWithMask = from.PrevCloseYield;
				}
				if (from.PrevPos != PrevPos)
				{
					from.PrevPosMask = true;
					PrevPosWithMask = from.PrevPos;
				}
				if (from.PrevWaPrice != PrevWaPrice)
				{
					from.PrevWaPriceMask = true;
					PrevWaPriceWithMask = from.PrevWaPrice;
				}

				// IdGate and IdBoard, like Revision and IdFi, are marked without a comparison; the
				// return below keeps the masked branch from falling into the plain overwrite.
				from.IdGateMask = true;
				IdGateWithMask = from.IdGate;

				from.IdBoardMask = true;
				IdBoardWithMask = from.IdBoard;
				return;
            }
            #endregion

            #region Not change's object
			// Direct copy
			Revision = from.Revision;
			// Plain overwrite after Revision: each field is assigned straight through its ordinary
			// property, so no bit on either object changes, and bits set earlier still describe
			// older changes.
			IdFI = from.IdFI;
			Flags = from.Flags;
			IdSession = from.IdSession;
            IdTradePeriodStatus = from.IdTradePeriodStatus;
			Last = from.Last;
			LastQty = from.LastQty;
			LastTime = from.LastTime;
			Quote = from.Quote;
			Bid = from.Bid;
			Ask = from.Ask;
			Yield = from.Yield;
			Duration = from.Duration;
			BidQty = from.BidQty;
			AskQty = from.AskQty;
			SumBid = from.SumBid;
			SumAsk = from.SumAsk;
			NumBids = from.NumBids;
			NumAsks = from.NumAsks;
			High = from.High;
			Low = from.Low;
			WaPrice = from.WaPrice;
			YieldWaPrice = from.YieldWaPrice;
			NumTrades = from.NumTrades;
			VolToday = from.VolToday;
			ValToday = from.ValToday;
			Pos = from.Pos;
			HighBid = from.HighBid;
			LowOffer = from.LowOffer;
			ExTime = from.ExTime;
			IdGate = from.IdGate;
			IdBoard = from.IdBoard;
			MinCurLast = from.MinCurLast;
			QuoteTime = from.QuoteTime;
			Open = from.Open;
			PrevCloseYield = from.PrevCloseYield;
			PrevPos = from.PrevPos;
			PrevWaPrice = from.PrevWaPrice;
			#endregion
		}

		/// <summary>
		/// The as cast turns any argument that is not a FinInfoEntity into null and passes that
		/// null on rather than throwing here.
		/// </summary>
		public virtual bool CopyWithMask(object from)
		{
			return CopyWithMask(from as FinInfoEntity);
		}

		/// <summary>
		/// The result is true whenever base.Copy returns normally; the value cannot report failure
		/// or whether anything changed.
		/// </summary>
		public bool CopyWithMask(FinInfoEntity from)
		{
			// Delegates to the base class's Copy, not to Copy(FinInfoEntity, bool) above, so none
			// of the comparisons or bit setting done there run on this path.
			base.Copy(from);
			return true;
		}

		/// <summary>
		/// True when at least one market-data bit is set. The Revision, IdFi, Flags, IdGate and
		/// IdBoard bits are left out, so an object that received only those from a masked Copy
		/// reports false.
		/// </summary>
		public bool ContainsData()
		{
			// IdSession and IdTradePeriodStatus count as data here even though IdSession is also
			// part of the identity; a change of session alone makes the result true.
			return LastMask || LastQtyMask || LastTimeMask || BidMask || AskMask || IdTradePeriodStatusMask ||
			       YieldMask || DurationMask || BidQtyMask || AskQtyMask || SumBidMask || SumAskMask || NumBidsMask ||
			       NumAsksMask || HighMask || LowMask || WaPriceMask || YieldWaPriceMask || NumTradesMask || VolTodayMask ||
			       ValTodayMask || PosMask || HighBidMask || LowOfferMask || QuoteMask || QuoteTimeMask || ExTimeMask ||
			       IdSessionMask || MinCurLastMask || OpenMask || PrevCloseYieldMask || PrevPosMask || PrevWaPriceMask;
		}

		#endregion

		#region PackManager
		/// <summary>
		/// One cache shared by every FinInfoEntity; New and Free both go through it and the
		/// finalizer also calls it.
		/// </summary>
		private static readonly NetProtocol.Managers.CacheManager<FinInfoEntity> CacheManager;

		/// <summary>
		/// The runtime runs a static constructor once, before the first instance is created or any
		/// static member is used, so the cache exists by the time New, Free or a finalizer touches
		/// it.
		/// </summary>
		static FinInfoEntity()
		{
			// The cache is created before InitMask runs, so it already exists if that call uses
			// it.
			CacheManager = new NetProtocol.Managers.CacheManager<FinInfoEntity>(1000);

			// Called with this type as the generic argument and false; it runs once per type
			// together with the cache setup.
			NetProtocol.Managers.PackManager.Instance.InitMask<FinInfoEntity>(false); //initialize mask
		}

		/// <summary>
		/// Each instance gets its own zeroed mask, so a new object starts with every Mask property
		/// false.
		/// </summary>
		public FinInfoEntity()
		{
			// Five bytes give 40 bits for the 38 Mask properties in this class. Any BitByte of 5
			// or more would make that field's Mask and WithMask members throw
			// IndexOutOfRangeException.
			SerializeMask = new byte[5];
		}

		#region Serialize Mask Properties
        
		#region IdFi


        /// <summary>
        /// Each BitByte and BitMask pair locates one field's bit: the index of a byte in
        /// SerializeMask and the bit or bits to test within it. Both are static, so every instance
        /// uses the same layout.
        /// </summary>
        private static readonly byte IdFiBitByte;
        private static readonly byte IdFiBitMask;

		/// <summary>
		/// Reading tests the bit; writing true ORs it in and writing false clears it, leaving every
		/// other bit in the byte untouched.
		/// </summary>
		public bool IdFiMask
		{
			// For example, with IdFiBitByte 2, IdFiBitMask 0x08 and SerializeMask[2] 0x0C, the AND
			// gives 0x08, which is above zero, so the getter returns true.
			get { return (SerializeMask[IdFiBitByte] & IdFiBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[IdFiBitByte] |= IdFiBitMask;
				}
				else
				{
					// ~ widens the byte to int, so the cast back is needed; with mask 0x08, ~0x08
					// truncates to 0xF7 and the byte 0x0C becomes 0x04.
					SerializeMask[IdFiBitByte] &= (Byte)~(IdFiBitMask);
				}
			}
		}

		/// <summary>
		/// The getter is a plain read; the setter writes the value and raises the bit even if the
		/// value is unchanged. Assigning IdFI directly skips the bit, so code that must flag a
		/// change has to use this property.
		/// </summary>
		public Int32 IdFiWithMask
		{
			get { return IdFI; }
			set
			{
				IdFI = value;
				// The bit is only ever raised here; clearing it takes IdFiMask = false.
				SerializeMask[IdFiBitByte] |= IdFiBitMask;
			}
		}

		#endregion


		#region IdTradePeriodStatus


        private static readonly byte IdTradePeriodStatusBitByte;
        private static readonly byte IdTradePeriodStatusBitMask;

		public bool IdTradePeriodStatusMask
		{
			get { return (SerializeMask[IdTradePeriodStatusBitByte] & IdTradePeriodStatusBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[IdTradePeriodStatusBitByte] |= IdTradePeriodStatusBitMask;
				}
				else
				{
					SerializeMask[IdTradePeriodStatusBitByte] &= (Byte)~(IdTradePeriodStatusBitMask);
				}
			}
		}

		/// <summary>
		/// Same pattern for an enum value; the Copy masked branch compares the enums with != before
		/// using this setter.
		/// </summary>
		public TradePeriodType IdTradePeriodStatusWithMask
		{
			get { return IdTradePeriodStatus; }
			set
			{
				IdTradePeriodStatus = value;
				SerializeMask[IdTradePeriodStatusBitByte] |= IdTradePeriodStatusBitMask;
			}
		}

		#endregion


		#region Last


        private static readonly byte LastBitByte;
        private static readonly byte LastBitMask;

		public bool LastMask
		{
			get { return (SerializeMask[LastBitByte] & LastBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[LastBitByte] |= LastBitMask;
				}
				else
				{
					SerializeMask[LastBitByte] &= (Byte)~(LastBitMask);
				}
			}
		}

		public Double LastWithMask
		{
			get { return Last; }
			set
			{
				Last = value;
				SerializeMask[LastBitByte] |= LastBitMask;
			}
		}

		#endregion


		#region LastQty


        private static readonly byte LastQtyBitByte;
        private static readonly byte LastQtyBitMask;


		public bool LastQtyMask
		{
			get { return (SerializeMask[LastQtyBitByte] & LastQtyBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[LastQtyBitByte] |= LastQtyBitMask;
				}
				else
				{
					SerializeMask[LastQtyBitByte] &= (Byte)~(LastQtyBitMask);
				}
			}
		}

		public Int32 LastQtyWithMask
		{
			get { return LastQty; }
			set
			{
				LastQty = value;
				SerializeMask[LastQtyBitByte] |= LastQtyBitMask;
			}
		}

		#endregion


		#region LastTime


        private static readonly byte LastTimeBitByte;
        private static readonly byte LastTimeBitMask;

		public bool LastTimeMask
		{
			get { return (SerializeMask[LastTimeBitByte] & LastTimeBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[LastTimeBitByte] |= LastTimeBitMask;
				}
				else
				{
					SerializeMask[LastTimeBitByte] &= (Byte)~(LastTimeBitMask);
				}
			}
		}

		public DateTime LastTimeWithMask
		{
			get { return LastTime; }
			set
			{
				LastTime = value;
				SerializeMask[LastTimeBitByte] |= LastTimeBitMask;
			}
		}

		#endregion


		#region Bid


		private static readonly byte BidBitByte;
		private static readonly byte BidBitMask;

		public bool BidMask
		{
			get { return (SerializeMask[BidBitByte] & BidBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[BidBitByte] |= BidBitMask;
				}
				else
				{
					SerializeMask[BidBitByte] &= (Byte)~(BidBitMask);
				}
			}
		}

		public Double BidWithMask
		{
			get { return Bid; }
			set
			{
				Bid = value;
				SerializeMask[BidBitByte] |= BidBitMask;
			}
		}

		#endregion


		#region Ask


        private static readonly byte AskBitByte;
        private static readonly byte AskBitMask;

		public bool AskMask
		{
			get { return (SerializeMask[AskBitByte] & AskBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[AskBitByte] |= AskBitMask;
				}
				else
				{
					SerializeMask[AskBitByte] &= (Byte)~(AskBitMask);
				}
			}
		}

		public Double AskWithMask
		{
			get { return Ask; }
			set
			{
				Ask = value;
				SerializeMask[AskBitByte] |= AskBitMask;
			}
		}

		#endregion


		#region Yield


        private static readonly byte YieldBitByte;
        private static readonly byte YieldBitMask;

		public bool YieldMask
		{
			get { return (SerializeMask[YieldBitByte] & YieldBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[YieldBitByte] |= YieldBitMask;
				}
				else
				{
					SerializeMask[YieldBitByte] &= (Byte)~(YieldBitMask);
				}
			}
		}

		public Double YieldWithMask
		{
			get { return Yield; }
			set
			{
				Yield = value;
				SerializeMask[YieldBitByte] |= YieldBitMask;
			}
		}

		#endregion


		#region Duration


        private static readonly byte DurationBitByte;
        private static readonly byte DurationBitMask;

		public bool DurationMask
		{
			get { return (SerializeMask[DurationBitByte] & DurationBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[DurationBitByte] |= DurationBitMask;
				}
				else
				{
					SerializeMask[DurationBitByte] &= (Byte)~(DurationBitMask);
				}
			}
		}

		public Double DurationWithMask
		{
			get { return Duration; }
			set
			{
				Duration = value;
				SerializeMask[DurationBitByte] |= DurationBitMask;
			}
		}

		#endregion


		#region BidQty


        private static readonly byte BidQtyBitByte;
        private static readonly byte BidQtyBitMask;

		public bool BidQtyMask
		{
			get { return (SerializeMask[BidQtyBitByte] & BidQtyBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[BidQtyBitByte] |= BidQtyBitMask;
				}
				else
				{
					SerializeMask[BidQtyBitByte] &= (Byte)~(BidQtyBitMask);
				}
			}
		}

		public Int32 BidQtyWithMask
		{
			get { return BidQty; }
			set
			{
				BidQty = value;
				SerializeMask[BidQtyBitByte] |= BidQtyBitMask;
			}
		}

		#endregion


		#region AskQty


        private static readonly byte AskQtyBitByte;
        private static readonly byte AskQtyBitMask;

		public bool AskQtyMask
		{
			get { return (SerializeMask[AskQtyBitByte] & AskQtyBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[AskQtyBitByte] |= AskQtyBitMask;
				}
				else
				{
					SerializeMask[AskQtyBitByte] &= (Byte)~(AskQtyBitMask);
				}
			}
		}

		public Int32 AskQtyWithMask
		{
			get { return AskQty; }
			set
			{
				AskQty = value;
				SerializeMask[AskQtyBitByte] |= AskQtyBitMask;
			}
		}

		#endregion


		#region SumBid


        private static readonly byte SumBidBitByte;
        private static readonly byte SumBidBitMask;

		public bool SumBidMask
		{
			get { return (SerializeMask[SumBidBitByte] & SumBidBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[SumBidBitByte] |= SumBidBitMask;
				}
				else
				{
					SerializeMask[SumBidBitByte] &= (Byte)~(SumBidBitMask);
				}
			}
		}

		public Int32 SumBidWithMask
		{
			get { return SumBid; }
			set
			{
				SumBid = value;
				SerializeMask[SumBidBitByte] |= SumBidBitMask;
			}
		}

		#endregion


		#region SumAsk


        private static readonly byte SumAskBitByte;
        private static readonly byte SumAskBitMask;

		public bool SumAskMask
		{
			get { return (SerializeMask[SumAskBitByte] & SumAskBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[SumAskBitByte] |= SumAskBitMask;
				}
				else
				{
					SerializeMask[SumAskBitByte] &= (Byte)~(SumAskBitMask);
				}
			}
		}

		public Int32 SumAskWithMask
		{
			get { return SumAsk; }
			set
			{
				SumAsk = value;
				SerializeMask[SumAskBitByte] |= SumAskBitMask;
			}
		}

		#endregion


		#region NumBids


        private static readonly byte NumBidsBitByte;
        private static readonly byte NumBidsBitMask;

		public bool NumBidsMask
		{
			get { return (SerializeMask[NumBidsBitByte] & NumBidsBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[NumBidsBitByte] |= NumBidsBitMask;
				}
				else
				{
					SerializeMask[NumBidsBitByte] &= (Byte)~(NumBidsBitMask);
				}
			}
		}

		public Int32 NumBidsWithMask
		{
			get { return NumBids; }
			set
			{
				NumBids = value;
				SerializeMask[NumBidsBitByte] |= NumBidsBitMask;
			}
		}

		#endregion


		#region NumAsks


        private static readonly byte NumAsksBitByte;
        private static readonly byte NumAsksBitMask;

		public bool NumAsksMask
		{
			get { return (SerializeMask[NumAsksBitByte] & NumAsksBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[NumAsksBitByte] |= NumAsksBitMask;
				}
				else
				{
					SerializeMask[NumAsksBitByte] &= (Byte)~(NumAsksBitMask);
				}
			}
		}

		public Int32 NumAsksWithMask
		{
			get { return NumAsks; }
			set
			{
				NumAsks = value;
				SerializeMask[NumAsksBitByte] |= NumAsksBitMask;
			}
		}

		#endregion


		#region High


        private static readonly byte HighBitByte;
        private static readonly byte HighBitMask;

		public bool HighMask
		{
			get { return (SerializeMask[HighBitByte] & HighBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[HighBitByte] |= HighBitMask;
				}
				else
				{
					SerializeMask[HighBitByte] &= (Byte)~(HighBitMask);
				}
			}
		}

		public Double HighWithMask
		{
			get { return High; }
			set
			{
				High = value;
				SerializeMask[HighBitByte] |= HighBitMask;
			}
		}

		#endregion


		#region Low


        private static readonly byte LowBitByte;
        private static readonly byte LowBitMask;


		public bool LowMask
		{
			get { return (SerializeMask[LowBitByte] & LowBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[LowBitByte] |= LowBitMask;
				}
				else
				{
					SerializeMask[LowBitByte] &= (Byte)~(LowBitMask);
				}
			}
		}

		public Double LowWithMask
		{
			get { return Low; }
			set
			{
				Low = value;
				SerializeMask[LowBitByte] |= LowBitMask;
			}
		}

		#endregion


		#region WaPrice


        private static readonly byte WaPriceBitByte;
        private static readonly byte WaPriceBitMask;


		public bool WaPriceMask
		{
			get { return (SerializeMask[WaPriceBitByte] & WaPriceBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[WaPriceBitByte] |= WaPriceBitMask;
				}
				else
				{
					SerializeMask[WaPriceBitByte] &= (Byte)~(WaPriceBitMask);
				}
			}
		}

		public Double WaPriceWithMask
		{
			get { return WaPrice; }
			set
			{
				WaPrice = value;
				SerializeMask[WaPriceBitByte] |= WaPriceBitMask;
			}
		}

		#endregion


		#region YieldWaPrice


        private static readonly byte YieldWaPriceBitByte;
        private static readonly byte YieldWaPriceBitMask;


		public bool YieldWaPriceMask
		{
			get { return (SerializeMask[YieldWaPriceBitByte] & YieldWaPriceBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[YieldWaPriceBitByte] |= YieldWaPriceBitMask;
				}
				else
				{
					SerializeMask[YieldWaPriceBitByte] &= (Byte)~(YieldWaPriceBitMask);
				}
			}
		}

		public Double YieldWaPriceWithMask
		{
			get { return YieldWaPrice; }
			set
			{
				YieldWaPrice = value;
				SerializeMask[YieldWaPriceBitByte] |= YieldWaPriceBitMask;
			}
		}

		#endregion


		#region NumTrades


        private static readonly byte NumTradesBitByte;
        private static readonly byte NumTradesBitMask;

		public bool NumTradesMask
		{
			get { return (SerializeMask[NumTradesBitByte] & NumTradesBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[NumTradesBitByte] |= NumTradesBitMask;
				}
				else
				{
					SerializeMask[NumTradesBitByte] &= (Byte)~(NumTradesBitMask);
				}
			}
		}

		/// <summary>
		/// NumTrades is Int64, so this setter and the matching comparison in Copy work on long
		/// values; the bit logic is the same as for the narrower fields.
		/// </summary>
		public Int64 NumTradesWithMask
		{
			get { return NumTrades; }
			set
			{
				NumTrades = value;
				SerializeMask[NumTradesBitByte] |= NumTradesBitMask;
			}
		}

		#endregion


		#region VolToday


        private static readonly byte VolTodayBitByte;
        private static readonly byte VolTodayBitMask;

		public bool VolTodayMask
		{
			get { return (SerializeMask[VolTodayBitByte] & VolTodayBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[VolTodayBitByte] |= VolTodayBitMask;
				}
				else
				{
					SerializeMask[VolTodayBitByte] &= (Byte)~(VolTodayBitMask);
				}
			}
		}

		public Int64 VolTodayWithMask
		{
			get { return VolToday; }
			set
			{
				VolToday = value;
				SerializeMask[VolTodayBitByte] |= VolTodayBitMask;
			}
		}

		#endregion


		#region ValToday


        private static readonly byte ValTodayBitByte;
        private static readonly byte ValTodayBitMask;

		public bool ValTodayMask
		{
			get { return (SerializeMask[ValTodayBitByte] & ValTodayBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[ValTodayBitByte] |= ValTodayBitMask;
				}
				else
				{
					SerializeMask[ValTodayBitByte] &= (Byte)~(ValTodayBitMask);
				}
			}
		}

		public Double ValTodayWithMask
		{
			get { return ValToday; }
			set
			{
				ValToday = value;
				SerializeMask[ValTodayBitByte] |= ValTodayBitMask;
			}
		}

		#endregion


		#region Pos


        private static readonly byte PosBitByte;
        private static readonly byte PosBitMask;

		public bool PosMask
		{
			get { return (SerializeMask[PosBitByte] & PosBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[PosBitByte] |= PosBitMask;
				}
				else
				{
					SerializeMask[PosBitByte] &= (Byte)~(PosBitMask);
				}
			}
		}

		public Int32 PosWithMask
		{
			get { return Pos; }
			set
			{
				Pos = value;
				SerializeMask[PosBitByte] |= PosBitMask;
			}
		}

		#endregion


		#region HighBid


        private static readonly byte HighBidBitByte;
        private static readonly byte HighBidBitMask;

		public bool HighBidMask
		{
			get { return (SerializeMask[HighBidBitByte] & HighBidBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[HighBidBitByte] |= HighBidBitMask;
				}
				else
				{
					SerializeMask[HighBidBitByte] &= (Byte)~(HighBidBitMask);
				}
			}
		}

		public Double HighBidWithMask
		{
			get { return HighBid; }
			set
			{
				HighBid = value;
				SerializeMask[HighBidBitByte] |= HighBidBitMask;
			}
		}

		#endregion


		#region LowOffer


        private static readonly byte LowOfferBitByte;
        private static readonly byte LowOfferBitMask;

		public bool LowOfferMask
		{
			get { return (SerializeMask[LowOfferBitByte] & LowOfferBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[LowOfferBitByte] |= LowOfferBitMask;
				}
				else
				{
					SerializeMask[LowOfferBitByte] &= (Byte)~(LowOfferBitMask);
				}
			}
		}

		public Double LowOfferWithMask
		{
			get { return LowOffer; }
			set
			{
				LowOffer = value;
				SerializeMask[LowOfferBitByte] |= LowOfferBitMask;
			}
		}

		#endregion


		#region Quote


        private static readonly byte QuoteBitByte;
        private static readonly byte QuoteBitMask;

		public bool QuoteMask
		{
			get { return (SerializeMask[QuoteBitByte] & QuoteBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[QuoteBitByte] |= QuoteBitMask;
				}
				else
				{
					SerializeMask[QuoteBitByte] &= (Byte)~(QuoteBitMask);
				}
			}
		}

		public Double QuoteWithMask
		{
			get { return Quote; }
			set
			{
				Quote = value;
				SerializeMask[QuoteBitByte] |= QuoteBitMask;
			}
		}

		#endregion


		#region QuoteTime


        private static readonly byte QuoteTimeBitByte;
        private static readonly byte QuoteTimeBitMask;

		public bool QuoteTimeMask
		{
			get { return (SerializeMask[QuoteTimeBitByte] & QuoteTimeBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[QuoteTimeBitByte] |= QuoteTimeBitMask;
				}
				else
				{
					SerializeMask[QuoteTimeBitByte] &= (Byte)~(QuoteTimeBitMask);
				}
			}
		}

		public DateTime QuoteTimeWithMask
		{
			get { return QuoteTime; }
			set
			{
				QuoteTime = value;
				SerializeMask[QuoteTimeBitByte] |= QuoteTimeBitMask;
			}
		}

		#endregion


		#region ExTime


        private static readonly byte ExTimeBitByte;
        private static readonly byte ExTimeBitMask;

		public bool ExTimeMask
		{
			get { return (SerializeMask[ExTimeBitByte] & ExTimeBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[ExTimeBitByte] |= ExTimeBitMask;
				}
				else
				{
					SerializeMask[ExTimeBitByte] &= (Byte)~(ExTimeBitMask);
				}
			}
		}

		public DateTime ExTimeWithMask
		{
			get { return ExTime; }
			set
			{
				ExTime = value;
				SerializeMask[ExTimeBitByte] |= ExTimeBitMask;
			}
		}

		#endregion


		#region IdSession


        private static readonly byte IdSessionBitByte;
        private static readonly byte IdSessionBitMask;

		public bool IdSessionMask
		{
			get { return (SerializeMask[IdSessionBitByte] & IdSessionBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[IdSessionBitByte] |= IdSessionBitMask;
				}
				else
				{
					SerializeMask[IdSessionBitByte] &= (Byte)~(IdSessionBitMask);
				}
			}
		}

		/// <summary>
		/// Setting IdSession through here also changes what IsIDsEquals sees, since the value and
		/// the identity property are the same storage.
		/// </summary>
		public Int32 IdSessionWithMask
		{
			get { return IdSession; }
			set
			{
				IdSession = value;
				SerializeMask[IdSessionBitByte] |= IdSessionBitMask;
			}
		}

		#endregion


		#region IdBoard


        private static readonly byte IdBoardBitByte;
        private static readonly byte IdBoardBitMask;

		public bool IdBoardMask
		{
			get { return (SerializeMask[IdBoardBitByte] & IdBoardBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[IdBoardBitByte] |= IdBoardBitMask;
				}
				else
				{
					SerializeMask[IdBoardBitByte] &= (Byte)~(IdBoardBitMask);
				}
			}
		}

		/// <summary>
		/// Used by Copy's masked branch on every call, with no comparison, so this object's IdBoard
		/// bit is raised by every masked copy.
		/// </summary>
		public MarketBoardType IdBoardWithMask
		{
			get { return IdBoard; }
			set
			{
				IdBoard = value;
				SerializeMask[IdBoardBitByte] |= IdBoardBitMask;
			}
		}

		#endregion


		#region IdGate


        private static readonly byte IdGateBitByte;
        private static readonly byte IdGateBitMask;

		public bool IdGateMask
		{
			get { return (SerializeMask[IdGateBitByte] & IdGateBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[IdGateBitByte] |= IdGateBitMask;
				}
				else
				{
					SerializeMask[IdGateBitByte] &= (Byte)~(IdGateBitMask);
				}
			}
		}

		/// <summary>
		/// Like IdBoard, raised unconditionally by the masked Copy branch and left out of
		/// ContainsData.
		/// </summary>
		public Gate IdGateWithMask
		{
			get { return IdGate; }
			set
			{
				IdGate = value;
				SerializeMask[IdGateBitByte] |= IdGateBitMask;
			}
		}

		#endregion


		#region Revision


        private static readonly byte RevisionBitByte;
        private static readonly byte RevisionBitMask;

		public bool RevisionMask
		{
			get { return (SerializeMask[RevisionBitByte] & RevisionBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[RevisionBitByte] |= RevisionBitMask;
				}
				else
				{
					SerializeMask[RevisionBitByte] &= (Byte)~(RevisionBitMask);
				}
			}
		}

		/// <summary>
		/// Revision is always marked by the masked Copy branch, so after any such call this bit
		/// reads true on both objects.
		/// </summary>
		public Int64 RevisionWithMask
		{
			get { return Revision; }
			set
			{
				Revision = value;
				SerializeMask[RevisionBitByte] |= RevisionBitMask;
			}
		}

		#endregion


		#region Flags


        private static readonly byte FlagsBitByte;
        private static readonly byte FlagsBitMask;

		public bool FlagsMask
		{
			get { return (SerializeMask[FlagsBitByte] & FlagsBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[FlagsBitByte] |= FlagsBitMask;
				}
				else
				{
					SerializeMask[FlagsBitByte] &= (Byte)~(FlagsBitMask);
				}
			}
		}

		/// <summary>
		/// Unlike Revision and IdFi, Flags is marked only when the two values differ, and
		/// ContainsData ignores this bit.
		/// </summary>
		public InitFlagType FlagsWithMask
		{
			get { return Flags; }
			set
			{
				Flags = value;
				SerializeMask[FlagsBitByte] |= FlagsBitMask;
			}
		}

		#endregion


		#region MinCurLast


        /// <summary>
        /// Like the other fields, the masked Copy path marks MinCurLast on `from` and assigns the
        /// value on this object through MinCurLastWithMask, so both bits are raised.
        /// </summary>
        private static readonly byte MinCurLastBitByte;
        private static readonly byte MinCurLastBitMask;

		public bool MinCurLastMask
		{
			get { return (SerializeMask[MinCurLastBitByte] & MinCurLastBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[MinCurLastBitByte] |= MinCurLastBitMask;
				}
				else
				{
					SerializeMask[MinCurLastBitByte] &= (Byte)~(MinCurLastBitMask);
				}
			}
		}

		public Double MinCurLastWithMask
		{
			get { return MinCurLast; }
			set
			{
				MinCurLast = value;
				SerializeMask[MinCurLastBitByte] |= MinCurLastBitMask;
			}
		}

		#endregion


		#region Open


        /// <summary>
        /// Open, QuoteTime, PrevCloseYield, PrevPos and PrevWaPrice follow the same
        /// WithMask pattern as MinCurLast in the masked Copy path.
        /// </summary>
        private static readonly byte OpenBitByte;
        private static readonly byte OpenBitMask;

		public bool OpenMask
		{
			get { return (SerializeMask[OpenBitByte] & OpenBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[OpenBitByte] |= OpenBitMask;
				}
				else
				{
					SerializeMask[OpenBitByte] &= (Byte)~(OpenBitMask);
				}
			}
		}

		public Double OpenWithMask
		{
			get { return Open; }
			set
			{
				Open = value;
				SerializeMask[OpenBitByte] |= OpenBitMask;
			}
		}

		#endregion


		#region PrevCloseYield


        private static readonly byte PrevCloseYieldBitByte;
        private static readonly byte PrevCloseYieldBitMask;

		public bool PrevCloseYieldMask
		{
			get { return (SerializeMask[PrevCloseYieldBitByte] & PrevCloseYieldBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[PrevCloseYieldBitByte] |= PrevCloseYieldBitMask;
				}
				else
				{
					SerializeMask[PrevCloseYieldBitByte] &= (Byte)~(PrevCloseYieldBitMask);
				}
			}
		}

		public Double PrevCloseYieldWithMask
		{
			get { return PrevCloseYield; }
			set
			{
				PrevCloseYield = value;
				SerializeMask[PrevCloseYieldBitByte] |= PrevCloseYieldBitMask;
			}
		}

		#endregion


		#region PrevPos


        private static readonly byte PrevPosBitByte;
        private static readonly byte PrevPosBitMask;

		public bool PrevPosMask
		{
			get { return (SerializeMask[PrevPosBitByte] & PrevPosBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[PrevPosBitByte] |= PrevPosBitMask;
				}
				else
				{
					SerializeMask[PrevPosBitByte] &= (Byte)~(PrevPosBitMask);
				}
			}
		}

		public Double PrevPosWithMask
		{
			get { return PrevPos; }
			set
			{
				PrevPos = value;
				SerializeMask[PrevPosBitByte] |= PrevPosBitMask;
			}
		}

		#endregion


		#region PrevWaPrice


        private static readonly byte PrevWaPriceBitByte;
        private static readonly byte PrevWaPriceBitMask;

		public bool PrevWaPriceMask
		{
			get { return (SerializeMask[PrevWaPriceBitByte] & PrevWaPriceBitMask) > 0; }
			set
			{
				if (value)
				{
					SerializeMask[PrevWaPriceBitByte] |= PrevWaPriceBitMask;
				}
				else
				{
					SerializeMask[PrevWaPriceBitByte] &= (Byte)~(PrevWaPriceBitMask);
				}
			}
        }

        /// <summary>
        /// The last masked field; PrevWaPrice is compared and copied at the end of the masked
        /// branch and assigned last in the plain overwrite.
        /// </summary>
        public Double PrevWaPriceWithMask
        {
            get { return PrevWaPrice; }
            set
            {
                PrevWaPrice = value;
                SerializeMask[PrevWaPriceBitByte] |= PrevWaPriceBitMask;
            }
        }

        #endregion

        #endregion

        #region New & Free

        /// <summary>
        /// Instances are handed out by the shared CacheManager; this method does nothing beyond
        /// that call.
        /// </summary>
        public static FinInfoEntity New()
        {
            return CacheManager.New();
        }

        /// <summary>
        /// Finalizers run on the runtime's finalizer thread, so CacheManager.Free can be reached
        /// from there as well as from ordinary callers of Free, with true instead of false as the
        /// second argument.
        /// </summary>
        ~FinInfoEntity()
        {
            CacheManager.Free(this, true);
        }

        /// <summary>
        /// Hands this instance back to the shared CacheManager with false as the second argument,
        /// the only difference from the finalizer's call.
        /// </summary>
        public void Free()
        {
            CacheManager.Free(this, false);
        }

        #endregion
        #endregion

	}
}
