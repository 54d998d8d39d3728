/*
 * Computes the allowed range and starting value of a robot's position, and defines stop rules that
 * halt a worker on a losing streak or a capital drawdown. StartPositionCounter holds two limit
 * strategies keyed by LimitsControl and uses the selected one. Each time MaxLongPosition,
 * MinShortPosition or the instrument changes, it asks that strategy for a MinMaxCurrent, writes
 * back CurrentPosition and raises MinMaxUpdated with the bounds. The percent strategy's balance
 * stays zero until SetBalance is called, so its converted limits stay zero until then.
 * StopRulesList checks its rules in order, returns the first triggered StopRuleAction, and
 * round-trips the rules through XML as lists of named doubles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Core.Extensions;
using TA;
using TA.Script;

namespace MTS
{

    /// <summary>
    /// Result of a limit strategy: the range a position control may span and the position value
    /// clamped into it, signed so that short positions are negative.
    /// </summary>
    public class MinMaxCurrent
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal CurrentValue { get; set; }
    }

    /// <summary>
    /// Limits counted in units of the instrument: the smallest step is one lot, and the maximum
    /// position is how many units the capital buys at a price.
    /// </summary>
    public class ByQuantityLimitControlStrategy : IPositionLimitControlStrategy
    {
        private IPositionDataAccess positionDataAccess;

        public ByQuantityLimitControlStrategy(IPositionDataAccess positionDataAccess)
        {
            this.positionDataAccess = positionDataAccess;
        }

        public string Unit => "шт.";

        /// <summary>
        /// The smallest settable limit is one lot, so StartPositionCounter.SetInstrument raises
        /// limits below it to this value.
        /// </summary>
        public decimal GetMinValue(decimal lotSize)
        {
            return lotSize;
        }

        /// <summary>
        /// Whole units affordable: capital divided by price, truncated by the int cast, e.g. 10000
        /// / 3 gives 3333. A zero price returns 0 instead of reaching the decimal division, which
        /// would throw.
        /// </summary>
        public int GetMaxPosition(decimal initCapital, decimal currentPrice)
        {
            if (currentPrice != 0)
            {
                return (int)(initCapital / currentPrice);
            }
            return 0;
        }

        /// <summary>
        /// Works on one side with positive numbers: currentLong is the held size, maxLong the limit
        /// and current the value to clamp. The range is 0 up to the smaller of held size and limit,
        /// e.g. held 10, limit 5, current 7 gives range 0..5 and current 5.
        /// </summary>
        private MinMaxCurrent CheckOneSign(decimal currentLong, decimal maxLong, decimal current, int lotSize, bool useStartPositionChecked)
        {
            MinMaxCurrent result = new MinMaxCurrent
            {
                CurrentValue = current
            };
            if (currentLong <= maxLong)
            {
                result.MinValue = 0;
                result.MaxValue = currentLong;
            }
            else
            {
                result.MinValue = 0;
                result.MaxValue = maxLong;
                if (current > maxLong)
                {
                    result.CurrentValue = maxLong;
                }
            }
            // Without the start-position option the caller's value is discarded and the held size
            // capped by the limit is used, e.g. held 3, limit 5 gives 3.
            if (!useStartPositionChecked)
            {
                result.CurrentValue = Math.Min(currentLong, maxLong);
            }
            // Final clamp for the first branch, where the caller's value may exceed the held size,
            // e.g. held 3, limit 5, current 4 gives 3.
            if (result.CurrentValue > result.MaxValue)
            {
                result.CurrentValue = result.MaxValue;
            }
            return result;
        }

        /// <summary>
        /// A long position is clamped directly; a short one goes through CheckOneSign as positive
        /// numbers and its value is negated back. With no position held, CurrentValue stays 0.
        /// Whatever branch ran, the bounds returned are -minShort..maxLong, so only CurrentValue
        /// depends on the held position.
        /// </summary>
        public MinMaxCurrent GetNewCurrentValue(CurrentPosition currentPosition, decimal minShort, decimal maxLong, decimal current, int lotSize, bool useStartPositionChecked)
        {
            MinMaxCurrent result = new MinMaxCurrent();
            if (currentPosition.LongPosition > 0)
            {
                result = CheckOneSign(currentPosition.LongPosition, maxLong, current, lotSize, useStartPositionChecked);
            }
            else if (currentPosition.ShortPosition > 0)
            {
                // The caller's signed short value is flipped so the clamp works on positive sizes,
                // e.g. current -4 is clamped as 4 and returned as -4.
                result = CheckOneSign(currentPosition.ShortPosition, minShort, -1 * current, lotSize, useStartPositionChecked);
                result.CurrentValue *= -1;
                result.MinValue = -1 * result.MaxValue;
                result.MaxValue = 0;
            }
            // These two lines replace the bounds set in either branch, e.g. minShort 5 and maxLong
            // 10 give -5..10 whatever is held.
            result.MinValue = -1 * minShort;
            result.MaxValue = maxLong;
            return result;
        }

        /// <summary>
        /// Quantity limits do not use the balance, so this call has no effect.
        /// </summary>
        public void SetBalance(decimal balance)
        {
        }
    }

    /// <summary>
    /// Limits expressed as a percent of the balance. GetNewCurrentValue converts them to lot counts
    /// using the position's UchPrice and the balance given to SetBalance.
    /// </summary>
    public class ByPercentOfBalanceLimitControlStrategy : IPositionLimitControlStrategy
    {
        private IPositionDataAccess positionDataAccess;
        /// <summary>
        /// Set only by SetBalance; until then it is 0, and every converted limit is 0.
        /// </summary>
        private decimal balance;

        public ByPercentOfBalanceLimitControlStrategy(IPositionDataAccess positionDataAccess)
        {
            this.positionDataAccess = positionDataAccess;
        }

        public string Unit => "%";

        /// <summary>
        /// Percent limits move in steps of one percent, whatever the lot size.
        /// </summary>
        public decimal GetMinValue(decimal lotSize)
        {
            return 1;
        }

        /// <summary>
        /// The cap is 100 percent for any capital or price.
        /// </summary>
        public int GetMaxPosition(decimal initCapital, decimal currentPrice)
        {
            return 100;
        }

        /// <summary>
        /// Same clamping as the quantity strategy: range 0 up to the smaller of held size and
        /// limit, with the current value clamped into it. Without the start-position option, the
        /// current value is replaced by that smaller value.
        /// </summary>
        private MinMaxCurrent CheckOneSign(decimal currentLong, decimal maxLong, decimal current, int lotSize, bool useStartPositionChecked)
        {
            MinMaxCurrent result = new MinMaxCurrent
            {
                CurrentValue = current
            };
            if (currentLong <= maxLong)
            {
                result.MinValue = 0;
                result.MaxValue = currentLong;
            }
            else
            {
                result.MinValue = 0;
                result.MaxValue = maxLong;
                if (current > maxLong)
                {
                    result.CurrentValue = maxLong;
                }
            }
            if (!useStartPositionChecked)
            {
                result.CurrentValue = Math.Min(currentLong, maxLong);
            }
            if (result.CurrentValue > result.MaxValue)
            {
                result.CurrentValue = result.MaxValue;
            }
            return result;
        }

        public MinMaxCurrent GetNewCurrentValue(CurrentPosition currentPosition, decimal minShort, decimal maxLong, decimal current, int lotSize, bool useStartPositionChecked)
        {
            int maxLongValue = 0;
            int maxShortValue = 0;
            // Each percent becomes a lot count: balance times percent over 100, divided by
            // UchPrice and truncated, then integer-divided by lot size. E.g. balance 100000,
            // maxLong 10, price 250, lot 10 gives 40, then 4. A zero price or lot size leaves both
            // limits at 0.
            if (currentPosition.UchPrice != 0 && lotSize != 0)
            {
                maxLongValue = (int)(balance * maxLong / 100 / currentPosition.UchPrice) / lotSize;
                maxShortValue = (int)(balance * minShort / 100 / currentPosition.UchPrice) / lotSize;
            }
            MinMaxCurrent result = new MinMaxCurrent();
            // Unlike the quantity strategy, the bounds returned here come from the held position.
            // A long gives 0..min(held, limit), a short gives -min(held, limit)..0, and no
            // position returns all zeros.
            if (currentPosition.LongPosition > 0)
            {
                result = CheckOneSign(currentPosition.LongPosition, maxLongValue, current, lotSize, useStartPositionChecked);
            }
            else if (currentPosition.ShortPosition > 0)
            {
                result = CheckOneSign(currentPosition.ShortPosition, maxShortValue, -1 * current, lotSize, useStartPositionChecked);
                result.CurrentValue *= -1;
                result.MinValue = -1 * result.MaxValue;
                result.MaxValue = 0;
            }
            return result;
        }

        /// <summary>
        /// Stores the balance used by later GetNewCurrentValue calls.
        /// </summary>
        public void SetBalance(decimal balance)
        {
            this.balance = balance;
        }
    }

    /// <summary>
    /// Holds the editor's long and short limits for one instrument and account, and keeps
    /// CurrentPosition within what the chosen strategy allows. Setting either limit or calling
    /// SetInstrument recomputes the values through UpdateValues.
    /// </summary>
    public class StartPositionCounter
    {
        private IPositionDataAccess positionDataAccess;

        /// <summary>
        /// One strategy per LimitsControl value; the keys also supply the names returned by
        /// GetLimitControlNames.
        /// </summary>
        private Dictionary<LimitsControl, IPositionLimitControlStrategy> positionCounterStrategies;

        private LimitsControl currentControl;

        private enumStrategyEditorMode mode;

        private int idfi;

        private string account;

        /// <summary>
        /// Position read in SetInstrument, with its UchPrice rounded; it is null until then, and
        /// UpdateValues passes CurrentPosition.Null in its place.
        /// </summary>
        private CurrentPosition currnetTradePosition;

        /// <summary>
        /// Backing fields for MaxLongPosition and MinShortPosition; writing them directly skips
        /// UpdateValues.
        /// </summary>
        private decimal maxLongPosition;

        private decimal minShortPosition;

        /// <summary>
        /// Strategy in use; it starts as the first dictionary value and is changed by
        /// SetNewStrategy.
        /// </summary>
        private IPositionLimitControlStrategy CurrentPositionCounter { get; set; }

        public int Idfi => idfi;

        public int LotSize { get; private set; }

        public double PriceStep { get; private set; }

        public StartPositionCounter(IPositionDataAccess positionDataAccess)
        {
            // LotSize is 1 until SetInstrument reads the instrument's own lot size.
            LotSize = 1;
            this.positionDataAccess = positionDataAccess;
            positionCounterStrategies = new Dictionary<LimitsControl, IPositionLimitControlStrategy>();
            positionCounterStrategies.Add(LimitsControl.ByQuantity, new ByQuantityLimitControlStrategy(positionDataAccess));
            positionCounterStrategies.Add(LimitsControl.ByPercentOfLimit, new ByPercentOfBalanceLimitControlStrategy(positionDataAccess));
            CurrentPositionCounter = positionCounterStrategies.Values.First();
        }

        /// <summary>
        /// Raised by UpdateValues with the minimum and maximum the position control may take.
        /// </summary>
        public event Action<decimal, decimal> MinMaxUpdated;

        /// <summary>
        /// Step for the limit controls: one lot under quantity limits, 1 under percent limits.
        /// </summary>
        public decimal Increment => CurrentPositionCounter.GetMinValue(LotSize);

        /// <summary>
        /// Pushes the same balance into every strategy, so a later SetNewStrategy finds the percent
        /// strategy already set. It does not run UpdateValues, so the bounds change only at the
        /// next limit or instrument change.
        /// </summary>
        public void SetBalance(MTSWorker worker)
        {
            // A tested robot's balance is its start capital, any other's the one the data access gives.
            decimal balance = (decimal)positionDataAccess.GetBalance();
            if (worker.IsTest)
            {
                balance = (decimal)worker.StartCapital;
            }
            foreach (LimitsControl key in positionCounterStrategies.Keys)
            {
                positionCounterStrategies[key].SetBalance(balance);
            }
        }

        public List<string> GetLimitControlNames()
        {
            List<string> list = new List<string>();
            foreach (LimitsControl key in positionCounterStrategies.Keys)
            {
                // Each key's Description attribute text becomes the displayed name.
                list.Add(((Enum)key).GetDescriptionAttribute().Description);
            }
            return list;
        }

        public void SetNewStrategy(string name)
        {
            // The name is converted to a LimitsControl through the Core.Extensions helper, then
            // handled by the overload below.
            LimitsControl limitType = (LimitsControl)((Enum)LimitsControl.Default).GetEnumValueByDesc(name);
            SetNewStrategy(limitType);
        }

        /// <summary>
        /// Switches the strategy without recomputing: Unit and Increment change at once, the bounds
        /// only after the next limit change or SetInstrument. A value that is not a key throws
        /// KeyNotFoundException.
        /// </summary>
        public void SetNewStrategy(LimitsControl limitType)
        {
            currentControl = limitType;
            CurrentPositionCounter = positionCounterStrategies[limitType];
        }

        public string Unit => CurrentPositionCounter.Unit;

        /// <summary>
        /// Remembers the editor mode; the current-position control is shown only in NewActiveMode.
        /// </summary>
        public void Init(enumStrategyEditorMode mode)
        {
            this.mode = mode;
            CurrentPositionControlVisible = (mode == enumStrategyEditorMode.NewActiveMode);
        }

        /// <summary>
        /// Loads the lot size and price step, raises both limits to at least one step, reads the
        /// account's position and recomputes. The step comes from whichever strategy is current
        /// when this runs.
        /// </summary>
        public void SetInstrument(int idfi, string account, bool resetPositions)
        {
            this.idfi = idfi;
            this.account = account;
            LotSize = positionDataAccess.GetLotSize(idfi);
            PriceStep = positionDataAccess.GetPriceStep(idfi);
            decimal lotSize = CurrentPositionCounter.GetMinValue(LotSize);
            // Both limits are reset to one step when requested, or when both are below it, e.g.
            // lot 10 with limits 0 and 5 gives 10 and 10. Each assignment runs UpdateValues
            // through the setter.
            if (resetPositions || (MinShortPosition < lotSize && MaxLongPosition < lotSize))
            {
                MinShortPosition = lotSize;
                MaxLongPosition = lotSize;
            }
            // When a limit is at least one step, the other is raised only if it is nonzero, e.g.
            // lot 10 with short 5 and long 20 gives 10 and 20, while short 0 and long 20 keep
            // short at 0.
            if (MinShortPosition > 0 && MinShortPosition < lotSize)
            {
                MinShortPosition = lotSize;
            }
            if (MaxLongPosition > 0 && MaxLongPosition < lotSize)
            {
                MaxLongPosition = lotSize;
            }
            CurrentPosition currentPosition = positionDataAccess.GetPosition(idfi, account, false);
            // One decimal place is used when the price step is zero.
            int decimalDigits = 1;
            if (PriceStep != 0.0)
            {
                // The digit count is the number of decimal places of PriceStep. For example, a
                // step of 0.01 gives 2, so the price is rounded to 2 places.
                decimalDigits = (decimal.GetBits((decimal)PriceStep)[3] >> 16) & 0xFF;
            }
            // The rounded price goes both into UchPrice and into the stored position, which the
            // percent strategy divides by.
            currentPosition.UchPrice = Math.Round(currentPosition.UchPrice, decimalDigits);
            UchPrice = currentPosition.UchPrice;
            currnetTradePosition = currentPosition;
            UpdateValues();
        }

        /// <summary>
        /// Largest position the strategy allows for the capital at the instrument's current price;
        /// under percent limits this is 100 regardless.
        /// </summary>
        public int GetMaxPosition(decimal initCapital)
        {
            decimal currentPrice = (decimal)positionDataAccess.GetCurrentPrice(idfi).Price;
            return CurrentPositionCounter.GetMaxPosition(initCapital, currentPrice);
        }

        /// <summary>
        /// Same as GetMaxPosition but divides by the instrument's initial margin, e.g. capital
        /// 50000 over margin 2000 gives 25 under quantity limits.
        /// </summary>
        public int GetMaxPositionInitialMargin(decimal initCapital)
        {
            decimal currentPrice = (decimal)positionDataAccess.GetCurrentPrice(idfi).InitialMargin;
            return CurrentPositionCounter.GetMaxPosition(initCapital, currentPrice);
        }

        /// <summary>
        /// Reads the price for the idfi given, not the one stored by SetInstrument.
        /// </summary>
        public double GetCurrentPrice(int idfi)
        {
            return positionDataAccess.GetCurrentPrice(idfi).Price;
        }

        /// <summary>
        /// Passes the stored position, the raw limits and the present CurrentPosition to the
        /// current strategy, writes the clamped value back and raises MinMaxUpdated with the
        /// bounds. Setting CurrentPosition or UseStartPositionChecked alone does not trigger this.
        /// </summary>
        private void UpdateValues()
        {
            MinMaxCurrent minMaxCurrent =
                CurrentPositionCounter.GetNewCurrentValue(currnetTradePosition ?? TA.Script.CurrentPosition.Null,
                    minShortPosition, maxLongPosition, CurrentPosition, LotSize, UseStartPositionChecked);
            CurrentPosition = minMaxCurrent.CurrentValue;
            if (MinMaxUpdated != null)
            {
                MinMaxUpdated(minMaxCurrent.MinValue, minMaxCurrent.MaxValue);
            }
        }

        /// <summary>
        /// When false, UpdateValues replaces CurrentPosition with the held size capped by the
        /// limit; when true, the value already set is kept, clamped into the range.
        /// </summary>
        public bool UseStartPositionChecked
        {
            get;
            set;
        }

        /// <summary>
        /// Signed start position: negative values are short, as the strategies return them.
        /// </summary>
        public decimal CurrentPosition
        {
            get;
            set;
        }

        public CurrentPosition CurrentTradePosition
        {
            get
            {
                return currnetTradePosition;
            }
        }

        /// <summary>
        /// Setting runs UpdateValues, so it raises MinMaxUpdated and may change CurrentPosition.
        /// </summary>
        public decimal MaxLongPosition
        {
            get
            {
                return maxLongPosition;
            }
            set
            {
                maxLongPosition = value;
                UpdateValues();
            }
        }

        /// <summary>
        /// Kept as a positive size; the strategies negate the short-side results they build from
        /// it.
        /// </summary>
        public decimal MinShortPosition
        {
            get
            {
                return minShortPosition;
            }
            set
            {
                minShortPosition = value;
                UpdateValues();
            }
        }

        /// <summary>
        /// Price as rounded in SetInstrument; setting it here does not change the stored position.
        /// </summary>
        public decimal UchPrice
        {
            get;
            set;
        }

        public bool CurrentPositionControlVisible { get; private set; }
    }

    /// <summary>
    /// Stop rule that fires when the loss sequence taken from the worker's report reaches
    /// maxLossSequence.
    /// </summary>
    public class LossTradesSequenceRule : IStopRule
    {

        private readonly int maxLossSequence;
        private readonly bool closePosition;
        private double lastPrice;

        public int MaxLossSequence => maxLossSequence;

        public bool ClosePosition => closePosition;

        public static string ShortName => "По убыточным сделкам";

        public static string Description => "Остановка при превышении количества убыточных сделок подряд";

        public RuleType RuleType => RuleType.LossTradesSequence;

        public LossTradesSequenceRule(int maxLossSequence, bool closePosition)
        {
            this.maxLossSequence = maxLossSequence;
            this.closePosition = closePosition;
        }

        /// <summary>
        /// Builds the rule from saved parameters as written by Serialize; either key missing
        /// throws. The count is truncated to int, and closePosition is true for any nonzero value.
        /// </summary>
        public LossTradesSequenceRule(Dictionary<string, double> parameters)
        {
            if (parameters == null)
                throw new Exception("parameters == null");

            if (!parameters.ContainsKey("maxLossSequence"))
                throw new Exception("miss maxLossSequence parameter");

            if (!parameters.ContainsKey("closePosition"))
                throw new Exception("miss closePosition parameter");

            maxLossSequence = (int)parameters["maxLossSequence"];
            closePosition = Convert.ToBoolean(parameters["closePosition"]);
        }

        /// <summary>
        /// This rule has no time window, so time never blocks it.
        /// </summary>
        public bool TimeOk(DateTime serverDateTime)
        {
            return true;
        }

        /// <summary>
        /// Returns null when the rule does not fire. The threshold is inclusive, e.g. a limit of 3
        /// and a sequence of 3 stops the worker.
        /// </summary>
        public StopRuleAction CheckRule(DateTime serverDateTime, double price, IWorkerReport workerReport)
        {
            if (workerReport.StateOfWork == WorkingStates.Stopped && this.lastPrice == price)
            {
                return null;
            }
            int lossSequence = GetCurrentValueInt(workerReport);
            if (lossSequence >= maxLossSequence)
            {
                string errorMessage = string.Format("Число убыточных сделок подряд достигло указанной величины {0}", maxLossSequence);
                return new StopRuleAction(LossTradesSequenceRule.ShortName, closePosition, errorMessage);
            }
            return null;
        }

        /// <summary>
        /// Reads the loss-direction sequence from the report draft, truncated to int.
        /// </summary>
        private static int GetCurrentValueInt(IWorkerReport workerReport)
        {
            return (int)workerReport.CurrentReport.ReportDraft.getMaxSequence(ReportTradesDirections.Loss);
        }

        public static string GetCurrentValue(IWorkerReport workerReport)
        {
            return GetCurrentValueInt(workerReport).ToString();
        }

        /// <summary>
        /// The interface member forwards to the static method, which can also be called without a
        /// rule instance.
        /// </summary>
        string IStopRule.GetCurrentValue(IWorkerReport workerReport)
        {
            return LossTradesSequenceRule.GetCurrentValue(workerReport);
        }

        /// <summary>
        /// Stores both values as doubles under the keys the dictionary constructor reads; the flag
        /// becomes 1 or 0.
        /// </summary>
        public RuleSaveObject Serialize() {
            var ruleSaveObject = new RuleSaveObject{
                RuleType = this.RuleType
            };
            ruleSaveObject.AddParameter("maxLossSequence", maxLossSequence);
            ruleSaveObject.AddParameter("closePosition", Convert.ToDouble(closePosition));
            return ruleSaveObject;
        }

        /// <summary>
        /// Short name and summary; StopRulesList.GetChanges compares these strings to find edited
        /// rules.
        /// </summary>
        public string[] RuleNameDescription()
        {
            return new string[]{ShortName, $"сделок подряд : {maxLossSequence}; закрывать : {(closePosition ? "Да" : "Нет")}"};
        }
    }

    /// <summary>
    /// Stop rule that fires when the report's drawdown plus virtual profit or loss falls below
    /// minus maxDrawDown, optionally only inside a time-of-day window.
    /// </summary>
    public class MaxDrawDownRule : IStopRule
    {
        private readonly double maxDrawDown;
        private readonly bool closePosition;
        private readonly bool useTime;
        /// <summary>
        /// These stay zero when the parameter constructor finds no time keys.
        /// </summary>
        private readonly TimeSpan timeFrom = TimeSpan.Zero;
        private readonly TimeSpan timeTo = TimeSpan.Zero;
        private double lastPrice;

        public double MaxDrawDown => maxDrawDown;

        public bool ClosePosition => closePosition;

        public bool UseTime => useTime;

        public TimeSpan TimeFrom => timeFrom;

        public TimeSpan TimeTo => timeTo;

        public static string ShortName => "По просадке";

        public static string Description => "Остановка при достижении указанной просадки капитала робота";

        public RuleType RuleType => RuleType.MaxDrawDown;

        public MaxDrawDownRule(double maxDrawDown, bool closePosition, bool useTime, TimeSpan timeFrom, TimeSpan timeTo)
        {
            this.maxDrawDown = maxDrawDown;
            this.closePosition = closePosition;
            this.useTime = useTime;
            this.timeFrom = timeFrom;
            this.timeTo = timeTo;
        }

        public MaxDrawDownRule(Dictionary<string, double> parameters)
        {
            if (parameters == null)
                throw new Exception("parameters == null");

            if (!parameters.ContainsKey("maxDrawDown"))
                throw new Exception("miss maxDrawDown parameter");

            if (!parameters.ContainsKey("closePosition"))
                throw new Exception("miss closePosition parameter");

            // closePosition is true for any nonzero stored value.
            maxDrawDown = (double)parameters["maxDrawDown"];
            closePosition = Convert.ToBoolean(parameters["closePosition"]);

            // check to compatibility. does not break if missing time parameter
            if (parameters.ContainsKey("useTime") && parameters.ContainsKey("timeFrom") && parameters.ContainsKey("timeTo"))
            {
                useTime = Convert.ToBoolean(parameters["useTime"]);
                // Times are stored as minutes since midnight, e.g. 600 becomes 10:00.
                timeFrom = TimeSpan.FromMinutes(parameters["timeFrom"]);
                timeTo = TimeSpan.FromMinutes(parameters["timeTo"]);
            }
        }

        /// <summary>
        /// Writes all five keys, with times as total minutes, so a reloaded rule takes the full
        /// branch of the parameter constructor.
        /// </summary>
        public RuleSaveObject Serialize() {
            var ruleSaveObject = new RuleSaveObject{
                RuleType = this.RuleType
            };
            ruleSaveObject.AddParameter("maxDrawDown", maxDrawDown);
            ruleSaveObject.AddParameter("closePosition", Convert.ToDouble(closePosition));
            ruleSaveObject.AddParameter("useTime", Convert.ToDouble(useTime));
            ruleSaveObject.AddParameter("timeFrom", timeFrom.TotalMinutes);
            ruleSaveObject.AddParameter("timeTo", timeTo.TotalMinutes);
            return ruleSaveObject;
        }

        /// <summary>
        /// The window excludes both ends and does not wrap midnight: 10:00 to 18:00 rejects exactly
        /// 10:00, and a window with TimeFrom after TimeTo never passes.
        /// </summary>
        public bool TimeOk(DateTime serverDateTime)
        {
            if (!this.useTime)
            {
                return true;
            }

            TimeSpan serverDateTimeOfDay = serverDateTime.TimeOfDay;
            if (serverDateTimeOfDay > TimeFrom && serverDateTimeOfDay < TimeTo)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fires only inside the window and only when the combined value is negative with a
        /// magnitude strictly above the limit, e.g. with limit 500, -500 passes and -500.01 stops.
        /// </summary>
        public StopRuleAction CheckRule(DateTime serverDateTime, double price, IWorkerReport workerReport)
        {
            if (workerReport.StateOfWork == WorkingStates.Stopped && this.lastPrice == price)
            {
                return null;
            }
            if (!TimeOk(serverDateTime))
            {
                return null;
            }
            double currentDrawDown = GetCurrentValueDouble(workerReport);
            if (currentDrawDown < 0 && Math.Abs(currentDrawDown) > maxDrawDown)
            {
                string errorMessage = $"Максимальная просадка превысила указанную величину {maxDrawDown}";

                return new StopRuleAction(ShortName, closePosition, errorMessage);
            }
            return null;
        }

        /// <summary>
        /// Drawdown from the report plus unrealised result; negative values are losses.
        /// </summary>
        private static double GetCurrentValueDouble(IWorkerReport workerReport)
        {
            return workerReport.CurrentReport.ReportDraft.currentDrawDown + workerReport.VirtualProfitLoss;
        }
        /// <summary>
        /// Shows a loss as a positive amount rounded to two places, e.g. -123.456 gives 123.46, and
        /// any non-negative value as 0.
        /// </summary>
        public static string GetCurrentValue(IWorkerReport workerReport) {
            double drawDown = GetCurrentValueDouble(workerReport);
            if (drawDown >= 0) {
                return "0";
            }
            return Math.Round(Math.Abs(drawDown), 2).ToString();
        }

        string IStopRule.GetCurrentValue(IWorkerReport workerReport)
        {
            return MaxDrawDownRule.GetCurrentValue(workerReport);
        }

        /// <summary>
        /// Minutes are zero-padded but hours are not, e.g. 9:05 - 18:30; any change to this text
        /// shows up as an edit in GetChanges.
        /// </summary>
        public string[] RuleNameDescription()
        {
            string text = $"макс. просадка : {maxDrawDown}; закрывать : {(closePosition ? "Да" : "Нет")};";
            if (UseTime)
            {
                text += $" время: {timeFrom.Hours}:{timeFrom.Minutes:00} - {timeTo.Hours}:{timeTo.Minutes:00}";
            }
            return new string[2]
            {
                ShortName,
                text
            };
        }
    }

    /// <summary>
    /// XML form of one rule: its type plus a flat list of named doubles that the rule constructors
    /// read back.
    /// </summary>
    public class RuleSaveObject
    {
        /// <summary>
        /// Each parameter is written as an ElementParameters element, with key and value as
        /// attributes.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ElementParameters")]
        public List<RuleSaveObjectParameter> ElementParameters { get; set; }

        public RuleType RuleType;

        /// <summary>
        /// Duplicate names are kept as separate entries; CreateByDeserialize's ToDictionary throws
        /// ArgumentException on them.
        /// </summary>
        public void AddParameter(string name, double value)
        {
            this.ElementParameters.Add(new RuleSaveObjectParameter {
                key = name,
                value = value
            });
        }

        /// <summary>
        /// Creating the list here lets AddParameter work on a new object; XmlSerializer also needs
        /// this parameterless constructor.
        /// </summary>
        public RuleSaveObject() {
            ElementParameters = new List<RuleSaveObjectParameter>();
        }
    }

    public class RuleSaveObjectParameter {
        [XmlAttribute]
        public string key;

        [XmlAttribute]
        public double value;
    }

    /// <summary>
    /// What a fired rule reports: its name, whether to close the position, and the message to show.
    /// </summary>
    public class StopRuleAction
    {
        public string RuleName { get; private set; }

        public bool ClosePosition { get; private set; }

        public string ErrorMessage { get; private set; }

        public StopRuleAction(string ruleName, bool closePosition, string errorMessage)
        {
            this.RuleName = ruleName;
            this.ClosePosition = closePosition;
            this.ErrorMessage = errorMessage;
        }
    }

    /// <summary>
    /// Ordered stop rules with XML persistence. The list may be null; some members treat that as
    /// empty and others return null.
    /// </summary>
    public class StopRulesList
    {
        private readonly List<IStopRule> stopRules;

        public System.Collections.ObjectModel.ReadOnlyCollection<IStopRule> GetStopRules()
        {
            // A null list is presented as an empty read-only collection.
            return (stopRules != null) ? stopRules.AsReadOnly() : new List<IStopRule>().AsReadOnly();
        }

        public int Count => stopRules?.Count ?? 0;

        public StopRulesList(List<IStopRule> stopRules) {
            this.stopRules = stopRules;
        }

        /// <summary>
        /// Rules run in list order, and the first non-null action is returned without checking
        /// later rules. The loop reads the field directly, so a null list throws
        /// NullReferenceException here.
        /// </summary>
        public StopRuleAction CheckStopRules(DateTime serverDateTime, double price, IWorkerReport workerReport) {
            foreach (var stopRule in this.stopRules) {
                var result = stopRule.CheckRule(serverDateTime, price, workerReport);
                if (result != null) {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares by rule type. Types only in this list are reported as removed, types only in
        /// the new list as new, and shared types as old -&gt; new when their description strings
        /// differ. Each shared rule is matched with the first rule of its type in the new list.
        /// </summary>
        public string GetChanges(StopRulesList newList) {
            var resultString = new System.Text.StringBuilder();
            var newListRules = newList.GetStopRules();

            // Except removes duplicate types, but the loop still lists every rule of a removed
            // type.
            var removed = stopRules.Select(r => r.RuleType).Except(newListRules.Select(r => r.RuleType));
            foreach (var rule in stopRules.Where(r => removed.Contains(r.RuleType))) {
                var ruleDescription = string.Join(":", rule.RuleNameDescription());

                resultString.Append($" #Удалено -> {ruleDescription}");
            }

            var created = newListRules.Select(r => r.RuleType).Except(stopRules.Select(r => r.RuleType));
            foreach (var rule in newListRules.Where(r => created.Contains(r.RuleType))) {
                var ruleDescription = string.Join(":", rule.RuleNameDescription());

                resultString.Append($" #Новое -> {ruleDescription}");
            }

            var same = newListRules.Select(r => r.RuleType).Intersect(stopRules.Select(r => r.RuleType));
            foreach (var sameRule in stopRules.Where(r => same.Contains(r.RuleType))) {
                var sameRuleDescription = string.Join(":", sameRule.RuleNameDescription());
                var newRule = newList.GetStopRules().First(r => r.RuleType == sameRule.RuleType);
                var newRuleDescription = string.Join(":", newRule.RuleNameDescription());

                if (sameRuleDescription != newRuleDescription) {
                    resultString.Append($" #{sameRuleDescription} -> {newRuleDescription}");
                }
            }

            return resultString.ToString();
        }

        /// <summary>
        /// Reads a list of RuleSaveObject from XML and builds one rule per known type; entries with
        /// no parameter list or another RuleType are skipped. A missing required key makes a rule
        /// constructor throw, which ends the whole load.
        /// </summary>
        public static StopRulesList CreateByDeserialize(string str) {
            var stopRules = new List<IStopRule>();
            var serializer = new XmlSerializer(typeof(List<RuleSaveObject>));
            List<RuleSaveObject> rulesSaveObject = null;
            using (StringReader reader = new StringReader(str)) {
                rulesSaveObject = serializer.Deserialize(reader) as List<RuleSaveObject>;
            }

            foreach (var rule in rulesSaveObject) {
                if (rule.ElementParameters != null) {
                    // Duplicate keys in one entry make ToDictionary throw ArgumentException.
                    var ps = rule.ElementParameters.ToDictionary(k => k.key, v => v.value);
                    switch (rule.RuleType) {
                        case RuleType.MaxDrawDown: {
                            stopRules.Add(new MaxDrawDownRule(ps));
                            break;
                        }
                        case RuleType.LossTradesSequence: {
                            stopRules.Add(new LossTradesSequenceRule(ps));
                            break;
                        }
                    }
                }
            }
            return new StopRulesList(stopRules);
        }

        /// <summary>
        /// Writes the rules as XML in list order, with the empty namespace mapping suppressing the
        /// default xsi and xsd declarations; a null list gives null.
        /// </summary>
        public string Serialize() {
            if (stopRules == null) {
                return null;
            } else {
                var ruleSaveObjects = new List<RuleSaveObject>();
                foreach (var rule in stopRules) {
                    ruleSaveObjects.Add(rule.Serialize());
                }

                var serializer = new XmlSerializer(typeof(List<RuleSaveObject>));
                var settings = new System.Xml.XmlWriterSettings {
                    Encoding = System.Text.Encoding.UTF8
                };
                // StringWriter collects the text, and its ToString still works after Close.
                using (var stream = new StringWriter()) {
                    var xmlns = new System.Xml.Serialization.XmlSerializerNamespaces();
                    xmlns.Add("", "");
                    serializer.Serialize(stream, ruleSaveObjects, xmlns);

                    stream.Close();
                    return stream.ToString();
                }
            }
        }

        /// <summary>
        /// One short-name and summary pair per rule for display; null when the list is null.
        /// </summary>
        public List<string[]> GetStopRulesStrings() {
            if (stopRules == null) {
                return null;
            }
            var list = new List<string[]>();
            foreach (var item in stopRules) {
                list.Add(item.RuleNameDescription());
            }
            return list;
        }
    }

}
