/*
 * Holds one client position in one instrument within a sub-account section, mostly as numeric
 * amounts that other code assigns, and derives quotes, volumes, percentages and exchange portfolio
 * values from them. Setting IdFiBalance looks the instrument up in DataStorageShared to set the
 * money, RUB and close flags. ValueType classifies the section for the MICEX and SPBEX values the
 * first time it is read. SubAccountRazdel must be assigned before IdFiBalance, because the setter
 * reads it for money positions. Copy and Clone carry most fields to another instance,
 * CreateBalance turns the position into a ClientSubAccountBalance, and Merge adds another position
 * into this one with volume-weighted prices.
 */
using SELRABEX.Common.Helpers;
using Core;
using Core.Helpers;
using System;
namespace SELRABEX.Common.DataStructures
{
	public class ClientTradePosition : EntityBase
	{
		/// <summary>
		/// Buckets that decide what MicexPortfolioValue and SpbexPortfolioValue return. None also
		/// means "not yet classified", so the ValueType getter retries classification while the
		/// stored value is None.
		/// </summary>
		private enum PortfolioValueType
		{
			None,
			MICEX_MONEY,
			MICEX_POS,
			SPBEX_MONEY,
			SPBEX_POS
		}

		/// <summary>
		/// Currency rate used as a multiplier in QuoteRur, and applied to NKD by Merge and
		/// CreateBalance.
		/// </summary>
		public double CurRate;

		private bool isMoney;

		/// <summary>
		/// Compared against new values in the IdFiBalance setter, and also read by ValueType to
		/// look up the balance object for TORLAFEN_CUR sections.
		/// </summary>
		private int idFiBalance;

		/// <summary>
		/// Cached classification behind ValueType; Copy passes it on to the destination.
		/// </summary>
		private ClientTradePosition.PortfolioValueType _valueType;

		/// <summary>
		/// Raw stored price; the Price getter hides it with 1.0 while IsRur is true.
		/// </summary>
		private double _price;

		/// <summary>
		/// Supplies PriceStep, PriceStepCost and Lot; when it is null those read as zero.
		/// </summary>
		public FinInfoExtEntity finInfoExt;

		/// <summary>
		/// Section data behind the name, type and group properties; when it is null they return
		/// "N/A", an empty string or an UNKNOWN member.
		/// </summary>
		public SubAccountRazdelEntity SubAccountRazdel;

		public double AssetsPercent
		{
			get
			{
				return this.TorgPosCostRur;
			}
		}

		/// <summary>
		/// Gives the cost of one unit of price as PriceStepCost divided by PriceStep. For example,
		/// a step of 0.01 costing 0.1 gives 10. Without instrument data, or with a zero step, money
		/// positions use 1.0 so that QuoteRur becomes Price times CurRate. Other positions get 0,
		/// which zeroes QuoteRur, Volume and TorgPosRurForBalance.
		/// </summary>
		public double PriceCoef
		{
			get
			{
				if (this.finInfoExt == null || this.finInfoExt.PriceStep == 0.0)
				{
					if (this.IsMoney)
					{
						return 1.0;
					}
					return 0.0;
				}
				else
				{
					return this.finInfoExt.PriceStepCost / this.finInfoExt.PriceStep;
				}
			}
		}

		public double PSTNKD
		{
			get;
			set;
		}

		public bool IsMoney
		{
			get
			{
				return this.isMoney;
			}
			private set
			{
				this.isMoney = value;
			}
		}

		public bool IsRur
		{
			get;
			private set;
		}

		public bool IsCloseEnabled
		{
			get;
			private set;
		}

		/// <summary>
		/// Runs only when the value changes, so assigning the current value (including 0 on a new
		/// instance) reclassifies nothing. A non-money instrument is always close-enabled. For
		/// money, IsRur comes from the object's symbol, and IsCloseEnabled is updated only when
		/// SubAccountRazdel is already set; it becomes false for TORLAFEN_RUB sections. When the
		/// object lookup returns null, IsRur and IsCloseEnabled keep their earlier values.
		/// </summary>
		public int IdFiBalance
		{
			get
			{
				return this.idFiBalance;
			}
			set
			{
				if (value != this.idFiBalance)
				{
					this.idFiBalance = value;
					this.IsMoney = (DataStorageShared.GetObjectType(this.idFiBalance) == ObjectType.MONEY);
					if (!this.IsMoney)
					{
						this.IsCloseEnabled = true;
					}
					else
					{
						ObjectEntity @object = DataStorageShared.GetObject(value);
						if (@object != null)
						{
							this.IsRur = (@object.SymbolObject == CurrencyNames.RUB);
							if (this.SubAccountRazdel != null)
							{
								this.IsCloseEnabled = !this.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN_RUB");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads through SubAccountRazdel, returning "N/A" when no section is attached.
		/// </summary>
		public string NameRazdelType
		{
			get
			{
				if (this.SubAccountRazdel == null)
				{
					return "N/A";
				}
				return this.SubAccountRazdel.NameRazdelType;
			}
		}

		public RazdelType IdRazdelType
		{
			get
			{
				if (this.SubAccountRazdel == null)
				{
					return RazdelType.R_UNKNOWN;
				}
				return this.SubAccountRazdel.IdRazdelType;
			}
		}

		public RazdelGroupType IdBalanceGroup
		{
			get
			{
				if (this.SubAccountRazdel == null)
				{
					return RazdelGroupType.RG_UNKNOWN;
				}
				return this.SubAccountRazdel.IdRazdelGroup;
			}
		}

		public string NameBalanceGroup
		{
			get
			{
				if (this.SubAccountRazdel == null)
				{
					return "N/A";
				}
				return this.SubAccountRazdel.NameBalanceGroup;
			}
		}

		/// <summary>
		/// Classifies the position for the exchange portfolio values, only within the RG_POSITIONS
		/// group. The checks run in order: a TORLAFEN_RUB code counts as MICEX money before the
		/// MICEX substring test, and TORLAFEN_CUR is tested before SPBEX.
		/// </summary>
		private ClientTradePosition.PortfolioValueType ValueType
		{
			get
			{
				// Classifies only while the cache holds None; once a type is stored, it is kept
				// until the setter overwrites it. A None result (no section, another group, a
				// missing object or a currency without USD) is not cached, so the checks run again
				// on the next read.
				if (this._valueType == ClientTradePosition.PortfolioValueType.None)
				{
					if (this.SubAccountRazdel == null)
					{
						return ClientTradePosition.PortfolioValueType.None;
					}
					if (this.SubAccountRazdel.IdRazdelGroup == RazdelGroupType.RG_POSITIONS)
					{
						if (this.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN_RUB"))
						{
							this._valueType = ClientTradePosition.PortfolioValueType.MICEX_MONEY;
						}
						else
						{
							if (this.SubAccountRazdel.CodeRazdelType.Contains("MICEX"))
							{
								this._valueType = ClientTradePosition.PortfolioValueType.MICEX_POS;
							}
							else
							{
								// Only a currency whose symbol contains USD is counted as SPBEX
								// money; any other TORLAFEN_CUR currency stays None.
								if (this.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN_CUR"))
								{
									// Looks up the stored idFiBalance, so IdFiBalance must be set
									// before this classification can succeed.
									ObjectEntity @object = DataStorageShared.GetObject(this.idFiBalance);
									if (@object == null)
									{
										return ClientTradePosition.PortfolioValueType.None;
									}
									if (@object.SymbolObject.Contains("USD"))
									{
										this._valueType = ClientTradePosition.PortfolioValueType.SPBEX_MONEY;
									}
								}
								else
								{
									if (this.SubAccountRazdel.CodeRazdelType.Contains("SPBEX"))
									{
										this._valueType = ClientTradePosition.PortfolioValueType.SPBEX_POS;
									}
								}
							}
						}
					}
				}
				return this._valueType;
			}
			set
			{
				this._valueType = value;
			}
		}

		public int IdRazdel
		{
			get;
			set;
		}

		public int IdSubAccount
		{
			get;
			set;
		}

		public string IdSubAccountCode
		{
			get
			{
				return DataStorageSharedHelper.GetCodeByAccountId(this.IdSubAccount, true);
			}
		}

		public int IdAccount
		{
			get;
			set;
		}

		public int IdObject
		{
			get;
			set;
		}

		public double UchPriceLong
		{
			get;
			set;
		}

		public double UchPriceLongRur
		{
			get;
			set;
		}

		public double UchPriceLongUsd
		{
			get;
			set;
		}

		public double UchPriceLongEur
		{
			get;
			set;
		}

		public double UchPriceLongGbp
		{
			get;
			set;
		}

		public double UchPriceLongChf
		{
			get;
			set;
		}

		public double UchPriceShort
		{
			get;
			set;
		}

		public double UchPriceShortRur
		{
			get;
			set;
		}

		public double UchPriceShortUsd
		{
			get;
			set;
		}

		public double UchPriceShortEur
		{
			get;
			set;
		}

		public double UchPriceShortGbp
		{
			get;
			set;
		}

		public double UchPriceShortChf
		{
			get;
			set;
		}

		public double TodayPos
		{
			get;
			set;
		}

		public double TodayPosLong
		{
			get;
			set;
		}

		public double TodayPosShort
		{
			get;
			set;
		}

		public double BackNalPos
		{
			get;
			set;
		}

		public double FSFRSHORTRUR
		{
			get;
			set;
		}

		public double FSFRLONGRUR
		{
			get;
			set;
		}

		public double TorgPos
		{
			get;
			set;
		}

		public double TorgPosUchCost
		{
			get;
			set;
		}

		/// <summary>
		/// Virtual so that a subclass can report a different value; the base class returns
		/// TorgPosUchCost.
		/// </summary>
		public virtual double TorgPosUch
		{
			get
			{
				return this.TorgPosUchCost;
			}
		}

		public double TorgPosUchForBalance
		{
			get;
			set;
		}

		/// <summary>
		/// Absolute book cost; NPLPercent divides by it.
		/// </summary>
		public double TorgPosUchAbs
		{
			get
			{
				return System.Math.Abs(this.TorgPosUchCost);
			}
		}

		/// <summary>
		/// Absolute balance cost; NplPercentForBalance divides by it.
		/// </summary>
		public double TorgPosUchAbsForBalance
		{
			get
			{
				return System.Math.Abs(this.TorgPosUchForBalance);
			}
		}

		public double NPLtoMarketCurPrice
		{
			get;
			set;
		}

		/// <summary>
		/// Virtual hook over NPLtoMarketCurPrice. NPLPercent and ToString read the stored value
		/// directly, not this property.
		/// </summary>
		public virtual double NPL
		{
			get
			{
				return this.NPLtoMarketCurPrice;
			}
		}

		public double NplForBalance
		{
			get;
			set;
		}

		public double UchPos
		{
			get;
			set;
		}

		public int IdObjectOfUchPrice
		{
			get;
			set;
		}

		public double LongPosition
		{
			get;
			set;
		}

		public double ShortPosition
		{
			get;
			set;
		}

		public double MarginDiscountBuyD0
		{
			get;
			set;
		}

		public double MarginDiscountSellD0
		{
			get;
			set;
		}

		public double MarginDiscountBuyDX
		{
			get;
			set;
		}

		public double MarginDiscountSellDX
		{
			get;
			set;
		}

		public virtual double LongPositionRur
		{
			get;
			set;
		}

		public virtual double ShortPositionRur
		{
			get;
			set;
		}

		public double LongBalance
		{
			get;
			set;
		}

		public double ShortBalance
		{
			get;
			set;
		}

		public double LongPositionLiquidRur
		{
			get;
			set;
		}

		public double LongTorgPosLiquidRur
		{
			get;
			set;
		}

		public double ShortTorgPosRur
		{
			get;
			set;
		}

		public double NKDLiquidRur
		{
			get;
			set;
		}

		public double NKDRurForPortfolio
		{
			get;
			set;
		}

		public double InitialMargin
		{
			get;
			set;
		}

		public double MinimumMargin
		{
			get;
			set;
		}

		/// <summary>
		/// Short RUB value with its sign flipped, for showing short exposure as a negative amount.
		/// </summary>
		public double ShortPositionRurMinus
		{
			get
			{
				return -this.ShortPositionRur;
			}
		}

		public double NalPos
		{
			get;
			set;
		}

		public double NalPosRur
		{
			get;
			set;
		}

		public double FSFRLongPos
		{
			get;
			set;
		}

		public double DailyBuySell
		{
			get;
			set;
		}

		public double TomorrowShort
		{
			get;
			set;
		}

		public double PlanShort
		{
			get;
			set;
		}

		public double PlanLong
		{
			get;
			set;
		}

		public double LongOrders
		{
			get;
			set;
		}

		public double ShortOrders
		{
			get;
			set;
		}

		public double CAP4LASTPL
		{
			get;
			set;
		}

		/// <summary>
		/// For RUB positions this returns 1.0 whatever was stored, so QuoteRur reduces to PriceCoef
		/// times CurRate. Because Copy reads this getter, copying a RUB position writes 1.0 into
		/// the destination's stored price.
		/// </summary>
		public double Price
		{
			get
			{
				if (!this.IsRur)
				{
					return this._price;
				}
				return 1.0;
			}
			set
			{
				this._price = value;
			}
		}

		/// <summary>
		/// Virtual hook over DailyPLtoMarketCurPrice; DailyPLPercent reads the stored value
		/// directly.
		/// </summary>
		public virtual double DailyPL
		{
			get
			{
				return this.DailyPLtoMarketCurPrice;
			}
		}

		public double DailyPLForBalance
		{
			get;
			set;
		}

		public double DailyPLtoMarketCurPrice
		{
			get;
			set;
		}

		public double TRNSALDORUR
		{
			get;
			set;
		}

		public double BackPosCost
		{
			get;
			set;
		}

		public double BackPosCostRur
		{
			get;
			set;
		}

		public double BackPosRur
		{
			get
			{
				return this.BackPosCost;
			}
		}

		public double BackPosRurForBalance
		{
			get;
			set;
		}

		public double BackPos
		{
			get;
			set;
		}

		public double PrevQuote
		{
			get;
			set;
		}

		public double BackQuoteRur
		{
			get;
			set;
		}

		public double TrnIn
		{
			get;
			set;
		}

		public double TrnOut
		{
			get;
			set;
		}

		public double VariationMargin
		{
			get;
			set;
		}

		public double VariationMarginNegative
		{
			get;
			set;
		}

		public double DailyBuylVolume
		{
			get;
			set;
		}

		public double DailySellVolume
		{
			get;
			set;
		}

		public double DailyBuylQuantity
		{
			get;
			set;
		}

		public double DailySellQuantity
		{
			get;
			set;
		}

		public double SubAccNalPos
		{
			get;
			set;
		}

		public virtual double NKD
		{
			get;
			set;
		}

		public double NkdForBalance
		{
			get;
			set;
		}

		/// <summary>
		/// Sum of buy and sell volumes; for example, 1000 bought plus 400 sold gives a turnover of
		/// 1400.
		/// </summary>
		public double TurnoverRur
		{
			get
			{
				return this.DailyBuylVolume + this.DailySellVolume;
			}
		}

		public double TurnoverQuantity
		{
			get
			{
				return this.DailyBuylQuantity + this.DailySellQuantity;
			}
		}

		public string MarketCurSymbol
		{
			get;
			set;
		}

		public string MarketPriceSymbol
		{
			get;
			set;
		}

		/// <summary>
		/// Leaves every amount at zero and SubAccountRazdel null; Clone starts from this and fills
		/// fields through Copy.
		/// </summary>
		public ClientTradePosition()
		{
		}

		/// <summary>
		/// Takes identifiers from the order but does not set IdFiBalance, so IsMoney, IsRur and
		/// IsCloseEnabled stay false until it is assigned.
		/// </summary>
		public ClientTradePosition(OrderEntity order, SubAccountRazdelEntity subAccountRazdel)
		{
			this.IdSubAccount = order.IdSubAccount;
			this.IdAccount = order.IdAccount;
			this.IdObject = order.IdObject;
			this.IdRazdel = order.IdRazdel;
			this.SubAccountRazdel = subAccountRazdel;
		}

		/// <summary>
		/// Same as the order-based constructor, with the identifiers passed in directly;
		/// IdFiBalance is again left unset.
		/// </summary>
		public ClientTradePosition(int idObject, int idSubAccount, int idAccount, int idRazdel, SubAccountRazdelEntity subAccountRazdel)
		{
			this.IdSubAccount = idSubAccount;
			this.IdAccount = idAccount;
			this.IdObject = idObject;
			this.IdRazdel = idRazdel;
			this.SubAccountRazdel = subAccountRazdel;
		}

		/// <summary>
		/// Overwrites the destination field by field, using the private setters for IsMoney and
		/// IsRur. DailyBuySell is copied only for non-money positions. IdFiBalance, IsCloseEnabled,
		/// TorgPosCost, TorgPosCostRur, TorgPosCostRurForPortfolio, TodayPosLong, TodayPosShort,
		/// TomorrowShort, IdObjectOfUchPrice, the margin discounts and the two symbol strings are
		/// not copied.
		/// </summary>
		public void Copy(ClientTradePosition destination)
		{
			destination.IsMoney = this.IsMoney;
			destination.IsRur = this.IsRur;
			if (!this.IsMoney)
			{
				destination.DailyBuySell = this.DailyBuySell;
			}
			destination.finInfoExt = this.finInfoExt;
			destination.CAP4LASTPL = this.CAP4LASTPL;
			destination.FSFRLongPos = this.FSFRLongPos;
			destination.IdAccount = this.IdAccount;
			destination.IdObject = this.IdObject;
			destination.IdSubAccount = this.IdSubAccount;
			destination.IdRazdel = this.IdRazdel;
			destination.TrnIn = this.TrnIn;
			destination.TrnOut = this.TrnOut;
			destination.NalPos = this.NalPos;
			destination.NalPosRur = this.NalPosRur;
			destination.NPLtoMarketCurPrice = this.NPLtoMarketCurPrice;
			destination.NplForBalance = this.NplForBalance;
			destination.LongPosition = this.LongPosition;
			destination.Price = this.Price;
			destination.DailyPLtoMarketCurPrice = this.DailyPLtoMarketCurPrice;
			destination.DailyPLForBalance = this.DailyPLForBalance;
			destination.PlanLong = this.PlanLong;
			destination.PlanShort = this.PlanShort;
			destination.LongOrders = this.LongOrders;
			destination.ShortOrders = this.ShortOrders;
			destination.ShortPosition = this.ShortPosition;
			destination.UchPos = this.UchPos;
			destination.UchPriceLong = this.UchPriceLong;
			destination.UchPriceLongRur = this.UchPriceLongRur;
			destination.UchPriceLongUsd = this.UchPriceLongUsd;
			destination.UchPriceLongEur = this.UchPriceLongEur;
			destination.UchPriceLongGbp = this.UchPriceLongGbp;
			destination.UchPriceLongChf = this.UchPriceLongChf;
			destination.TorgPosUchCost = this.TorgPosUchCost;
			destination.TorgPosUchForBalance = this.TorgPosUchForBalance;
			destination.UchPriceConvertedToLiquidMarketCur = this.UchPriceConvertedToLiquidMarketCur;
			destination.UchPriceShort = this.UchPriceShort;
			destination.UchPriceShortRur = this.UchPriceShortRur;
			destination.UchPriceShortUsd = this.UchPriceShortUsd;
			destination.UchPriceShortEur = this.UchPriceShortEur;
			destination.UchPriceShortGbp = this.UchPriceShortGbp;
			destination.UchPriceShortChf = this.UchPriceShortChf;
			destination.PSTNKD = this.PSTNKD;
			destination.NKD = this.NKD;
			destination.NkdForBalance = this.NkdForBalance;
			destination.CurRate = this.CurRate;
			destination.SubAccountRazdel = this.SubAccountRazdel;
			destination.TRNSALDORUR = this.TRNSALDORUR;
			destination.LongPositionRur = this.LongPositionRur;
			destination.ShortPositionRur = this.ShortPositionRur;
			destination.LongBalance = this.LongBalance;
			destination.ShortBalance = this.ShortBalance;
			destination.NKDLiquidRur = this.NKDLiquidRur;
			destination.NKDRurForPortfolio = this.NKDRurForPortfolio;
			destination.LongPositionLiquidRur = this.LongPositionLiquidRur;
			destination.ShortTorgPosRur = this.ShortTorgPosRur;
			destination.LongTorgPosLiquidRur = this.LongTorgPosLiquidRur;
			destination.TodayPos = this.TodayPos;
			destination.FSFRSHORTRUR = this.FSFRSHORTRUR;
			destination.FSFRLONGRUR = this.FSFRLONGRUR;
			destination.BackNalPos = this.BackNalPos;
			destination.TorgPos = this.TorgPos;
			destination.VariationMargin = this.VariationMargin;
			destination.VariationMarginNegative = this.VariationMarginNegative;
			destination.BackPosCost = this.BackPosCost;
			destination.BackPosCostRur = this.BackPosCostRur;
			destination.BackPosRurForBalance = this.BackPosRurForBalance;
			destination.BackPos = this.BackPos;
			destination.BackQuoteRur = this.BackQuoteRur;
			destination.DailyBuylVolume = this.DailyBuylVolume;
			destination.DailySellVolume = this.DailySellVolume;
			destination.DailyBuylQuantity = this.DailyBuylQuantity;
			destination.DailySellQuantity = this.DailySellQuantity;
			destination.InitialMargin = this.InitialMargin;
			destination.MinimumMargin = this.MinimumMargin;
			destination.SubAccNalPos = this.SubAccNalPos;
			// Reading ValueType on the source classifies it first if needed; the destination then
			// gets the result, which can be None.
			destination.ValueType = this.ValueType;
		}

		/// <summary>
		/// The new instance lacks every field that Copy skips; for example, its IdFiBalance stays 0
		/// and its IsCloseEnabled stays false.
		/// </summary>
		public ClientTradePosition Clone()
		{
			ClientTradePosition clientTradePosition = new ClientTradePosition();
			this.Copy(clientTradePosition);
			return clientTradePosition;
		}

		/// <summary>
		/// Copies this position into a new balance, then adjusts it. For RUB, the money opening
		/// value, inflows and outflows come from BackPosCost, TrnIn and TrnOut. For RUB or
		/// RG_FORTS_MICEX_STOCK, the long and short RUB values and the daily volumes are zeroed. It
		/// then fills the two TorgPosCostRur fields that Copy skips. Finally it snapshots this
		/// position's MICEX and SPBEX portfolio values into the aggregated fields.
		/// </summary>
		public ClientSubAccountBalance CreateBalance()
		{
			ClientSubAccountBalance clientSubAccountBalance = new ClientSubAccountBalance();
			this.Copy(clientSubAccountBalance);
			if (this.IsRur)
			{
				clientSubAccountBalance.MoneyInitial = this.BackPosCost;
				clientSubAccountBalance.MoneyTrnIn = this.TrnIn;
				clientSubAccountBalance.MoneyTrnOut = this.TrnOut;
			}
			if (this.IsRur || this.IdBalanceGroup == RazdelGroupType.RG_FORTS_MICEX_STOCK)
			{
				clientSubAccountBalance.LongPositionRur = 0.0;
				clientSubAccountBalance.ShortPositionRur = 0.0;
				clientSubAccountBalance.DailyBuylVolume = 0.0;
				clientSubAccountBalance.DailySellVolume = 0.0;
			}
			clientSubAccountBalance.TorgPosCostRur = this.TorgPosCostRur;
			clientSubAccountBalance.TorgPosCostRurForPortfolio = this.TorgPosCostRurForPortfolio;
			// Converts the copied NKD by the rate; for example, an NKD of 5 at CurRate 90 becomes
			// 450.
			clientSubAccountBalance.NKD *= this.CurRate;
			clientSubAccountBalance.NkdForBalance = this.NkdForBalance;
			clientSubAccountBalance.MicexPortfolioValueAggregated = this.MicexPortfolioValue;
			clientSubAccountBalance.SpbexPortfolioValueAggregated = this.SpbexPortfolioValue;
			return clientSubAccountBalance;
		}

		/// <summary>
		/// Adds another position into this one. Amounts are summed and average prices are
		/// volume-weighted. Price, CurRate, finInfoExt and identity fields keep this position's
		/// values.
		/// </summary>
		public virtual void Merge(ClientTradePosition pos)
		{
			// DailyBuySell is summed only when the incoming position is not RUB.
			if (!pos.IsRur)
			{
				this.DailyBuySell += pos.DailyBuySell;
			}
			this.CAP4LASTPL += pos.CAP4LASTPL;
			this.PlanLong += pos.PlanLong;
			this.PlanShort += pos.PlanShort;
			this.LongOrders += pos.LongOrders;
			this.ShortOrders += pos.ShortOrders;
			this.FSFRLongPos += pos.FSFRLongPos;
			this.NalPos += pos.NalPos;
			this.NPLtoMarketCurPrice += pos.NPLtoMarketCurPrice;
			this.NplForBalance += pos.NplForBalance;
			this.UchPos += pos.UchPos;
			this.DailyPLtoMarketCurPrice += pos.DailyPLtoMarketCurPrice;
			this.DailyPLForBalance += pos.DailyPLForBalance;
			this.TrnIn += pos.TrnIn;
			this.TrnOut += pos.TrnOut;
			this.TorgPosUchCost += pos.TorgPosUchCost;
			this.TorgPosUchForBalance += pos.TorgPosUchForBalance;
			this.TorgPosCostRur += pos.TorgPosCostRur;
			this.TorgPosCostRurForPortfolio += pos.TorgPosCostRurForPortfolio;
			// Each side's prices are weighted when pos holds that side, before its amount is summed.
			if (pos.LongPosition > 0.0)
			{
				// For example, 10 held at 100 merged with 30 at 120 gives (10*100 + 30*120) / 40 =
				// 115 for each currency's price.
				this.UchPriceLongRur = ClientTradePosition.UchPriceMerge(this.UchPriceLongRur, this.LongPosition, pos.UchPriceLongRur, pos.LongPosition);
				this.UchPriceLongUsd = ClientTradePosition.UchPriceMerge(this.UchPriceLongUsd, this.LongPosition, pos.UchPriceLongUsd, pos.LongPosition);
				this.UchPriceLongEur = ClientTradePosition.UchPriceMerge(this.UchPriceLongEur, this.LongPosition, pos.UchPriceLongEur, pos.LongPosition);
				this.UchPriceLongGbp = ClientTradePosition.UchPriceMerge(this.UchPriceLongGbp, this.LongPosition, pos.UchPriceLongGbp, pos.LongPosition);
				this.UchPriceLongChf = ClientTradePosition.UchPriceMerge(this.UchPriceLongChf, this.LongPosition, pos.UchPriceLongChf, pos.LongPosition);
				this.UchPriceLong = ClientTradePosition.UchPriceMerge(this.UchPriceLong, this.LongPosition, pos.UchPriceLong, pos.LongPosition);
			}
			this.LongPosition += pos.LongPosition;
			if (pos.ShortPosition > 0.0)
			{
				this.UchPriceShortRur = ClientTradePosition.UchPriceMerge(this.UchPriceShortRur, this.ShortPosition, pos.UchPriceShortRur, pos.ShortPosition);
				this.UchPriceShortUsd = ClientTradePosition.UchPriceMerge(this.UchPriceShortUsd, this.ShortPosition, pos.UchPriceShortUsd, pos.ShortPosition);
				this.UchPriceShortEur = ClientTradePosition.UchPriceMerge(this.UchPriceShortEur, this.ShortPosition, pos.UchPriceShortEur, pos.ShortPosition);
				this.UchPriceShortGbp = ClientTradePosition.UchPriceMerge(this.UchPriceShortGbp, this.ShortPosition, pos.UchPriceShortGbp, pos.ShortPosition);
				this.UchPriceShortChf = ClientTradePosition.UchPriceMerge(this.UchPriceShortChf, this.ShortPosition, pos.UchPriceShortChf, pos.ShortPosition);
				this.UchPriceShort = ClientTradePosition.UchPriceMerge(this.UchPriceShort, this.ShortPosition, pos.UchPriceShort, pos.ShortPosition);
			}
			this.ShortPosition += pos.ShortPosition;
			this.PSTNKD += pos.PSTNKD;
			// Only the incoming NKD is scaled by its own CurRate; this position's NKD is added to
			// as it stands.
			this.NKD += pos.NKD * pos.CurRate;
			this.NkdForBalance += pos.NkdForBalance;
			this.TRNSALDORUR += pos.TRNSALDORUR;
			this.LongPositionRur += pos.LongPositionRur;
			this.ShortPositionRur += pos.ShortPositionRur;
			this.LongBalance += pos.LongBalance;
			this.ShortBalance += pos.ShortBalance;
			this.NKDLiquidRur += pos.NKDLiquidRur;
			this.NKDRurForPortfolio += pos.NKDRurForPortfolio;
			this.LongPositionLiquidRur += pos.LongPositionLiquidRur;
			this.ShortTorgPosRur += pos.ShortTorgPosRur;
			this.LongTorgPosLiquidRur += pos.LongTorgPosLiquidRur;
			this.TodayPos += pos.TodayPos;
			this.FSFRSHORTRUR += pos.FSFRSHORTRUR;
			this.FSFRLONGRUR += pos.FSFRLONGRUR;
			this.BackNalPos += pos.BackNalPos;
			this.TorgPos += pos.TorgPos;
			this.VariationMargin += pos.VariationMargin;
			this.VariationMarginNegative += pos.VariationMarginNegative;
			this.BackPosCost += pos.BackPosCost;
			this.BackPosCostRur += pos.BackPosCostRur;
			this.BackPosRurForBalance += pos.BackPosRurForBalance;
			this.BackPos += pos.BackPos;
			this.DailyBuylVolume += pos.DailyBuylVolume;
			this.DailySellVolume += pos.DailySellVolume;
			this.DailyBuylQuantity += pos.DailyBuylQuantity;
			this.DailySellQuantity += pos.DailySellQuantity;
			this.SubAccNalPos += pos.SubAccNalPos;
			this.InitialMargin += pos.InitialMargin;
			this.MinimumMargin += pos.MinimumMargin;
		}

		/// <summary>
		/// Weighted mean of two prices by their amounts; for example, (100*10 + 120*30) / (10 + 30)
		/// = 115. If the two amounts sum to zero, the double division yields NaN or infinity.
		/// </summary>
		private static double UchPriceMerge(double firstPrice, double firstPosition, double lastPrice, double lastPosition)
		{
			return (firstPrice * firstPosition + lastPrice * lastPosition) / (firstPosition + lastPosition);
		}

		/// <summary>
		/// Uses the section's sub-account id when it is non-zero, and otherwise falls back to this
		/// position's IdSubAccount.
		/// </summary>
		public string CodeSubAccount
		{
			get
			{
				if (this.SubAccountRazdel == null)
				{
					return DataStorageSharedHelper.GetCodeBySubAccountId(this.IdSubAccount, true);
				}
				return DataStorageSharedHelper.GetCodeBySubAccountId((this.SubAccountRazdel.IdSubAccount == 0) ? this.IdSubAccount : this.SubAccountRazdel.IdSubAccount, true);
			}
		}

		public string AccountCode
		{
			get
			{
				return DataStorageSharedHelper.GetCodeByAccountId(this.IdAccount, true);
			}
		}

		public string NameSubAccount
		{
			get
			{
				if (this.SubAccountRazdel == null)
				{
					return "";
				}
				return this.SubAccountRazdel.NameSubAccount;
			}
		}

		public string NameClient
		{
			get
			{
				if (this.SubAccountRazdel == null)
				{
					return "";
				}
				return this.SubAccountRazdel.NameClient;
			}
		}

		public double PriceStep
		{
			get
			{
				if (this.finInfoExt == null)
				{
					return 0.0;
				}
				return this.finInfoExt.PriceStep;
			}
		}

		public int Lot
		{
			get
			{
				if (this.finInfoExt == null)
				{
					return 0;
				}
				return this.finInfoExt.Lot;
			}
		}

		/// <summary>
		/// Net amount times the RUB quote. For example, long 50 and short 20 at a price of 100 with
		/// PriceCoef 1 and CurRate 1 give |50 - 20| * 100 = 3000.
		/// </summary>
		public double Volume
		{
			get
			{
				return System.Math.Abs(this.LongPosition - this.ShortPosition) * this.QuoteRur;
			}
		}

		public double UchPosModal
		{
			get
			{
				return System.Math.Abs(this.LongPosition - this.ShortPosition);
			}
		}

		/// <summary>
		/// Price converted into money per unit: price times cost per price unit times currency
		/// rate. For example, 100 * 10 * 1 = 1000.
		/// </summary>
		public double QuoteRur
		{
			get
			{
				return this.Price * this.PriceCoef * this.CurRate;
			}
		}

		public double TorgPosCost
		{
			get;
			set;
		}

		/// <summary>
		/// Virtual hook returning TorgPosCost, not TorgPosCostRur.
		/// </summary>
		public virtual double TorgPosRur
		{
			get
			{
				return this.TorgPosCost;
			}
		}

		/// <summary>
		/// Current amount valued at the RUB quote; for example, 5 units at a QuoteRur of 1000 give
		/// 5000.
		/// </summary>
		public double TorgPosRurForBalance
		{
			get
			{
				return this.TorgPos * this.QuoteRur;
			}
		}

		public double TorgPosCostRur
		{
			get;
			set;
		}

		public double TorgPosCostRurForPortfolio
		{
			get;
			set;
		}

		/// <summary>
		/// Unrealised result as a percentage of the absolute book cost. For example, 50 against a
		/// cost of -1000 gives 5. It returns 0 when IsZero reports the cost as zero, which avoids
		/// dividing by it.
		/// </summary>
		public virtual double NPLPercent
		{
			get
			{
				if (!this.TorgPosUchAbs.IsZero())
				{
					return this.NPLtoMarketCurPrice / this.TorgPosUchAbs * 100.0;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// Same percentage as NPLPercent, computed from the balance-side figures instead.
		/// </summary>
		public double NplPercentForBalance
		{
			get
			{
				if (!this.TorgPosUchAbsForBalance.IsZero())
				{
					return this.NplForBalance / this.TorgPosUchAbsForBalance * 100.0;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// Daily result as a percentage of the absolute opening RUB value; for example, 20 against
		/// -400 gives 5. It returns 0 when that value is zero.
		/// </summary>
		public double DailyPLPercent
		{
			get
			{
				if (!this.BackPosRurForBalance.IsZero())
				{
					return this.DailyPLtoMarketCurPrice / System.Math.Abs(this.BackPosRurForBalance) * 100.0;
				}
				return 0.0;
			}
		}

		public double UchPriceConvertedToLiquidMarketCur
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only alias of UchPriceConvertedToLiquidMarketCur.
		/// </summary>
		public double UchPrice
		{
			get
			{
				return this.UchPriceConvertedToLiquidMarketCur;
			}
		}

		/// <summary>
		/// Reading ValueType here can classify and cache it. MICEX money contributes its
		/// TorgPosCost, and MICEX positions contribute liquid long value minus short value. Every
		/// other type contributes 0.
		/// </summary>
		public double MicexPortfolioValue
		{
			get
			{
				switch (this.ValueType)
				{
				case ClientTradePosition.PortfolioValueType.MICEX_MONEY:
					return this.TorgPosCost;
				case ClientTradePosition.PortfolioValueType.MICEX_POS:
					return this.LongPositionLiquidRur - this.ShortPositionRur;
				default:
					return 0.0;
				}
			}
		}

		/// <summary>
		/// SPBEX money contributes its TorgPos amount directly, while SPBEX positions are valued as
		/// TorgPos times Price. Every other type contributes 0.
		/// </summary>
		public double SpbexPortfolioValue
		{
			get
			{
				switch (this.ValueType)
				{
				case ClientTradePosition.PortfolioValueType.SPBEX_MONEY:
					return this.TorgPos;
				case ClientTradePosition.PortfolioValueType.SPBEX_POS:
					return this.TorgPos * this.Price;
				default:
					return 0.0;
				}
			}
		}

		/// <summary>
		/// DailyBuySellVolume and DailyVolume are printed as fixed "N/A", and the "TorgPosRur"
		/// entry shows TorgPosCost. Building the string also runs the CodeSubAccount lookup.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new string[]
			{
				"CodeSubAccount=",
				this.CodeSubAccount.ToString(),
				", DailyBuySell=",
				this.DailyBuySell.ToString(),
				", DailyBuySellVolume=N/A",
				", DailyPL=",
				this.DailyPLtoMarketCurPrice.ToString(),
				", DailyPLPercent=",
				this.DailyPLPercent.ToString(),
				", DailyVolume=N/A",
				", FSFRLongPos=",
				this.FSFRLongPos.ToString(),
				", IdAccount=",
				this.IdAccount.ToString(),
				", IdObject=",
				this.IdObject.ToString(),
				", IdSubAccount=",
				this.IdSubAccount.ToString(),
				", LongOrders=",
				this.LongOrders.ToString(),
				", LongPosition=",
				this.LongPosition.ToString(),
				", NalPos=",
				this.NalPos.ToString(),
				", NalPosRur=",
				this.NalPosRur.ToString(),
				", NPL=",
				this.NPLtoMarketCurPrice.ToString(),
				", NPLPercent=",
				this.NPLPercent.ToString(),
				", PlanLong=",
				this.PlanLong.ToString(),
				", PlanShort=",
				this.PlanShort.ToString(),
				", Price=",
				this.Price.ToString(),
				", PriceStep=",
				this.PriceStep.ToString(),
				", QuoteRur=",
				this.QuoteRur.ToString(),
				", ShortOrders=",
				this.ShortOrders.ToString(),
				", ShortPosition=",
				this.ShortPosition.ToString(),
				", TomorrowShort=",
				this.TomorrowShort.ToString(),
				", TorgPosRur=",
				this.TorgPosCost.ToString(),
				", UchPos=",
				this.UchPos.ToString(),
				", UchPosModal=",
				this.UchPosModal.ToString(),
				", UchPriceLong=",
				this.UchPriceLong.ToString(),
				", UchPriceLongRur=",
				this.UchPriceLongRur.ToString(),
				", UchPriceLongUsd=",
				this.UchPriceLongUsd.ToString(),
				", UchPriceLongEur=",
				this.UchPriceLongEur.ToString(),
				", UchPriceLongGbp=",
				this.UchPriceLongGbp.ToString(),
				", UchPriceLongChf=",
				this.UchPriceLongChf.ToString(),
				", UchPriceShort=",
				this.UchPriceShort.ToString(),
				", UchPriceShortRur=",
				this.UchPriceShortRur.ToString(),
				", UchPriceShortUsd=",
				this.UchPriceShortUsd.ToString(),
				", UchPriceShortEur=",
				this.UchPriceShortEur.ToString(),
				", UchPriceShortGbp=",
				this.UchPriceShortGbp.ToString(),
				", UchPriceShortChf=",
				this.UchPriceShortChf.ToString(),
				", Volume=",
				this.Volume.ToString(),
				", CAP4LASTPL=",
				this.CAP4LASTPL.ToString(),
				", SubAccNalPos=",
				this.SubAccNalPos.ToString(),
				", NKD=",
				this.NKD.ToString()
			});
		}
	}
}
