/*
 * Computes a sub-account's money, balance, portfolio value and margin figures from inherited
 * position data, with a separate formula for SELT/MICEX and for FORTS, and zero for other groups.
 * Merge folds trade positions into one balance. CreateAggregatedBalance and MergeBalance build a
 * summed balance across several of them. An aggregated instance returns stored totals from its
 * main getters instead of recomputing them, and also sums the raw inputs. CreateSdkEntity copies
 * the resulting figures into an SDK object keyed by group and sub-account.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class ClientSubAccountBalance : ClientTradePosition
    {
        /// <summary>
        /// When set, Money, Balance, BalanceInitial, PortfolioValue, Requirements and
        /// ImmediateRequirements return the totals below. Only CreateAggregatedBalance sets it.
        /// </summary>
        private bool _useAggregatedValues;
        /// <summary>
        /// These totals are accumulated by MergeBalance from each source's computed getters.
        /// </summary>
        private double _moneyAggregated;
        private double _balanceAggregated;
        private double _balanceInitialAggregated;
        private double _portfolioValueAggregated;
        private double _requirementsAggregated;
        private double _immediateRequirementsAggregated;
        public ClientGTSubAccountEntity ClientGTSubAccount;

        public override EntityType TypeID
        {
            get { return EntityType.ClientSubAccountBalance; }
        }

        public double MoneyInitial { get; set; }

        public double Money
        {
            get
            {
                if (_useAggregatedValues) return _moneyAggregated;

                // FORTS ignores daily trade volumes. Other groups add sells and subtract buys,
                // e.g. MoneyInitial 1000, sell 200, buy 50, in 10, out 0 gives 1160.
                var currency = IdBalanceGroup;
                if (currency == RazdelGroupType.FORTS)
                    return MoneyInitial + MoneyTrnIn - MoneyTrnOut;
                else
                    return MoneyInitial + DailySellVolume - DailyBuylVolume + MoneyTrnIn - MoneyTrnOut;
            }
        }

        public double Balance
        {
            get
            {
                if (_useAggregatedValues) return _balanceAggregated;
                // Because NKD returns zero for SELT, SELT balance is just TorgPosCostRur, while
                // MICEX adds accrued interest. Unlisted groups give 0.
                switch (IdBalanceGroup)
                {
                    case RazdelGroupType.SELT:
                    case RazdelGroupType.MICEX:
                    {
                        return TorgPosCostRur + NKD;
                    }
                    case RazdelGroupType.FORTS:
                    {
                        return Money + DailyPL;
                    }
                }

                return 0;
            }
        }

        public double BalanceInitial
        {
            get
            {
                if (_useAggregatedValues) return _balanceInitialAggregated;
                // SELT/MICEX start from the rouble cost of the opening position. FORTS starts from
                // opening money.
                switch (IdBalanceGroup)
                {
                    case RazdelGroupType.SELT:
                    case RazdelGroupType.MICEX:
                    {
                        return BackPosCostRur;
                    }
                    case RazdelGroupType.FORTS:
                    {
                        return MoneyInitial;
                    }
                }

                return 0;
            }
        }

        public double PortfolioCost { get; set; }

        public double PortfolioValue
        {
            get
            {
                if (_useAggregatedValues) return _portfolioValueAggregated;
                // A nonzero PortfolioCost overrides the computed SELT/MICEX value. For FORTS the
                // value equals Balance, i.e. Money + DailyPL.
                switch (IdBalanceGroup)
                {
                    case RazdelGroupType.SELT:
                    case RazdelGroupType.MICEX:
                        {
                        if (PortfolioCost != 0) return PortfolioCost;
                        return TorgPosCostRurForPortfolio + LongTorgPosLiquidRur - ShortTorgPosRur;
                    }
                    case RazdelGroupType.FORTS:
                    {
                        return Balance;
                    }
                }

                return 0;
            }
        }

        public double PortfolioValueWithOrders
        {
            get
            {
                return this.PortfolioValue;
            }
        }

        public double InitialMarginWithOrders { get; set; }
        public double MarginRequirement { get; set; }
        public double BackPL { get; set; }
        public double MoneyTrnIn { get; set; }
        public double MoneyTrnOut { get; set; }
        public double AccountLongRur { get; set; }
        public double AccountShortRur { get; set; }
        public double AccountTodayPositionRur { get; set; }
        public double AccountFSFRShortRur { get; set; }
        public double AccountFSFRLongRur { get; set; }


        public double GT { get; set; }
        public double FullGT { get; set; }

        /// <summary>
        /// The requirement is how far the initial margin exceeds the available value, floored at
        /// zero. For example, InitialMargin 500 and PortfolioValue 300 give 200, and a value of 600
        /// gives 0. The FORTS branch equals InitialMargin minus FORTS Balance.
        /// </summary>
        public double Requirements
        {
            get
            {
                if (_useAggregatedValues) return _requirementsAggregated;

                switch (IdBalanceGroup)
                {
                    case RazdelGroupType.SELT:
                    case RazdelGroupType.MICEX:
                    {
                        return Math.Max(InitialMargin - PortfolioValue, 0);
                    }
                    case RazdelGroupType.FORTS:
                    {
                        return Math.Max(InitialMargin - Money - DailyPL , 0);
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same shape as Requirements, but SELT/MICEX use MinimumMargin and FORTS uses
        /// MarginRequirement.
        /// </summary>
        public double ImmediateRequirements
        {
            get
            {
                if (_useAggregatedValues) return _immediateRequirementsAggregated;
                switch (IdBalanceGroup)
                {
                    case RazdelGroupType.SELT:
                    case RazdelGroupType.MICEX:
                    {
                        return Math.Max(MinimumMargin - PortfolioValue, 0);
                    }
                    case RazdelGroupType.FORTS:
                    {
                        return Math.Max(MarginRequirement - Money - DailyPL, 0);
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// ORDMARGE, EXMARGE, SHORTOFMARGE and MCALL in the Balance region compute the same values
        /// as these four properties.
        /// </summary>
        public double OrdersMargin
        {
            get { return Math.Max(0, FullGT - GT); }
        }

        /// <summary>
        /// ExtMargin and MarginShortfall are mirror images, so at most one is nonzero. Money 100
        /// with FullGT 150 gives shortfall 50 and ExtMargin 0.
        /// </summary>
        public double ExtMargin
        {
            get { return Math.Max(0, Money - FullGT); }
        }

        public double MarginShortfall
        {
            get { return Math.Max(0, FullGT - Money); }
        }

        public double MarginCall
        {
            get { return Math.Max(0, GT - Money); }
        }

        public double AccountFSFRMargin
        {
            get
            {
                // Today's position counts in the denominator only when positive. For example, long
                // 100, today 50, short 30 gives 100·(50+100−30)/150 = 80. A zero denominator
                // yields 0 instead of dividing.
                double num = AccountFSFRLongRur + Math.Max(AccountTodayPositionRur, 0);
                return (num == 0) ? 0 : 100 * (AccountTodayPositionRur + AccountFSFRLongRur - AccountFSFRShortRur) / num;
            }
        }

        #region Balance

        public double FullPL
        {
            get { return NPL + BackPL; }
        }

        public double FSFRMARGE
        {
            get
            {
                // Same percentage as AccountFSFRMargin built on inherited members, returning 0
                // when the denominator sum is zero.
                return (FSFRLONGRUR + TodayPosLong == 0) ? 0 : 100 * (TodayPos + FSFRLONGRUR - FSFRSHORTRUR) / (FSFRLONGRUR + TodayPosLong);
            }
        }

        public double ORDMARGE
        {
            get { return Math.Max(FullGT - GT, 0); }
        }

        public double EXMARGE
        {
            get { return Math.Max(Money - FullGT, 0); }
        }

        public double SHORTOFMARGE
        {
            get { return Math.Max(FullGT - Money, 0); }
        }

        public double MCALL
        {
            get { return Math.Max(GT - Money, 0); }
        }
        #endregion Balance

        /// <summary>
        /// These overrides point the inherited readings at the ForBalance variants, which
        /// MergeBalance sums, so an aggregated balance reports summed NPL, DailyPL and positions.
        /// </summary>
        public override double NPL { get { return NplForBalance; } }

        public override double TorgPosUch
        {
            get
            {
                return TorgPosUchForBalance;
            }
        }

        public override double DailyPL
        {
            get { return DailyPLForBalance; }
        }

        public override double TorgPosRur
        {
            get
            {
                return TorgPosRurForBalance;
            }
        }

        public override double NPLPercent { get { return NplPercentForBalance; } }

        public override double NKD
        {
            get
            {
                var currency = IdBalanceGroup;
                // Accrued coupon interest applies only to the None and MICEX groups. Currency
                // and futures always report zero.
                if (currency == RazdelGroupType.None || currency == RazdelGroupType.MICEX)
                    return NkdForBalance;
                return 0;
            }
        }

        public override double LongPositionRur
        {
            get { return LongBalance; }
        }

        public override double ShortPositionRur
        {
            get { return ShortBalance; }
        }

        public double DailyPLPercent
        {
            get
            {
                // Written as !(x > 0) so that zero, negative and NaN initial balances all return
                // 0. DailyPL 50 over BalanceInitial 1000 gives 5.
                if (!(BalanceInitial > 0)) return 0;
                return 100 * DailyPL / Math.Abs(BalanceInitial);
            }
        }

        public ClientSubAccountBalance CreateAggregatedBalance()
        {
            // The copy carries only the identifiers. All figures come from MergeBalance, and
            // further balances can be merged into the result.
            var entity = new ClientSubAccountBalance()
            {
                _useAggregatedValues = true,
                IdAccount = this.IdAccount,
                IdSubAccount = this.IdSubAccount,
                SubAccountRazdel = this.SubAccountRazdel
            };

            entity.MergeBalance(this);
            return entity;
        }

        public void MergeBalance(ClientSubAccountBalance balance)
        {
            // Values are read through the source's getters. A plain source contributes its
            // group-derived figures, and an aggregated source contributes its stored totals, so
            // aggregates can be nested.
            _balanceAggregated += balance.Balance;
            _balanceInitialAggregated += balance.BalanceInitial;
            _moneyAggregated += balance.Money;
            _requirementsAggregated += balance.Requirements;
            _immediateRequirementsAggregated += balance.ImmediateRequirements;
            _portfolioValueAggregated += balance.PortfolioValue;

            // Raw inputs are summed as well, because members not covered by the aggregated flag,
            // such as DailyPL, NPL and the margin fields, still read these.
            MoneyInitial += balance.MoneyInitial;
            MoneyTrnIn += balance.MoneyTrnIn;
            MoneyTrnOut += balance.MoneyTrnOut;
            LongPositionRur += balance.LongPositionRur;
            ShortPositionRur += balance.ShortPositionRur;
            LongBalance += balance.LongBalance;
            ShortBalance += balance.ShortBalance;
            DailyBuylVolume += balance.DailyBuylVolume;
            DailySellVolume += balance.DailySellVolume;
            SubAccNalPos += balance.SubAccNalPos;

            InitialMarginWithOrders += balance.InitialMarginWithOrders;
            MarginRequirement += balance.MarginRequirement;
            InitialMargin += balance.InitialMargin;
            MinimumMargin += balance.MinimumMargin;
            NPLtoMarketCurPrice += balance.NPLtoMarketCurPrice;
            NplForBalance += balance.NplForBalance;
            // NKD is overridden here, so its setter belongs to the base class. The getter of the
            // source balance returns zero outside the None and MICEX groups.
            NKD += balance.NKD;
            DailyPLtoMarketCurPrice += balance.DailyPLtoMarketCurPrice;
            DailyPLForBalance += balance.DailyPLForBalance;
            BackPosCost += balance.BackPosCost;
            BackPosCostRur += balance.BackPosCostRur;
            BackPos += balance.BackPos;
            BackPosRurForBalance += balance.BackPosRurForBalance;
            NKDLiquidRur += balance.NKDLiquidRur;
            NKDRurForPortfolio += balance.NKDRurForPortfolio;
            NkdForBalance += balance.NkdForBalance;
            TorgPosCostRur += balance.TorgPosCostRur;
            TorgPosCostRurForPortfolio += balance.TorgPosCostRurForPortfolio;
            LongPositionLiquidRur += balance.LongPositionLiquidRur;
            ShortPositionRur += balance.ShortPositionRur;
            LongTorgPosLiquidRur += balance.LongTorgPosLiquidRur;
            VariationMargin += balance.VariationMargin;
            SpbexPortfolioValueAggregated += balance.SpbexPortfolioValueAggregated;
            MicexPortfolioValueAggregated += balance.MicexPortfolioValueAggregated;
        }

        public override void Merge(ClientTradePosition pos)
        {
            // For rouble positions, the opening cost and transfers become money for the balance.
            if (pos.IsRur)
            {
                MoneyInitial += pos.BackPosCost;
                MoneyTrnIn += pos.TrnIn;
                MoneyTrnOut += pos.TrnOut;
            }

            // Rouble and FORTS positions have their long and short values and daily volumes
            // subtracted here, before base.Merge runs.
            if (pos.IsRur || pos.IdBalanceGroup == RazdelGroupType.FORTS)
            {
                LongPositionRur -= pos.LongPositionRur;
                ShortPositionRur -= pos.ShortPositionRur;
                DailyBuylVolume -= pos.DailyBuylVolume;
                DailySellVolume -= pos.DailySellVolume;
            }
            // Portfolio values are collected from every position, whatever its group.
            SpbexPortfolioValueAggregated += pos.SpbexPortfolioValue;
            MicexPortfolioValueAggregated += pos.MicexPortfolioValue;
            base.Merge(pos);
        }

        internal ClientSdkSubAccountBalance CreateSdkEntity(RazdelGroupType razdelGroupType)
        {
            var balance = new ClientSdkSubAccountBalance
            {
                Key =  ((long)razdelGroupType << 32) + this.IdSubAccount,
                IdRazdelGroupType = razdelGroupType,

                Balance = Balance,
                CodeSubAccount = CodeSubAccount,
                DailyPl = DailyPL,
                DailyPlPercent = DailyPLPercent,
                IdSubAccount = IdSubAccount,
                ImmediateRequirements = ImmediateRequirements,
                InitialMargin = InitialMargin,
                InitialMarginWithOrders = InitialMarginWithOrders,
                LongPositionRur = LongPositionRur,
                MarginRequirement = MarginRequirement,
                MinimumMargin = MinimumMargin,
                Money = Money,
                NKD = NKD,
                NPL = NPLtoMarketCurPrice,
                NPLPercent = NPLPercent,
                PortfolioValue = PortfolioValue,
                PortfolioValueWithOrders = PortfolioValueWithOrders,
                Requirements = Requirements,
                ShortPositionRurMinus = ShortPositionRurMinus
            };
            return balance;
        }

        public double InitialMarginCorrected
        {
            get
            {
                return InitialMargin;
            }
        }

        public double MinimumMarginCorrected
        {
            get
            {
                var currency = IdBalanceGroup;
                // FORTS uses MarginRequirement here, the same margin ImmediateRequirements uses
                // for FORTS.
                if (currency == RazdelGroupType.FORTS)
                    return MarginRequirement;
                else
                    return MinimumMargin;
            }
        }

        /// <summary>
        /// Filled per position by Merge and summed across balances by MergeBalance.
        /// </summary>
        public double MicexPortfolioValueAggregated { get; set; }

        public double SpbexPortfolioValueAggregated { get; set; }
    }
}
