namespace TA.Script
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;
    using Core;

    using TA.Script.MultiInput;

    public class ScriptedStrategy : ScriptedCode
    {
        private IWorker _Worker;

        public IWorker Worker
        {
            get { return _Worker; }
            set { _Worker = value; }
        }

        public bool IsReady => currentInputStrategy.IsReady;

        public bool FastReturnInTest => currentInputStrategy.FastReturnInTest;

        private double _LongLimit = 1.0;

        private double _ShortLimit = -1.0;
        private IInputStrategy currentInputStrategy;

        public ScriptedStrategy()
        {
            UseClosedBar = true;
            OneSignalOnBar = true;
            UseEnterMKT = false;
            currentInputStrategy = new OneInputStrategy(this);
            UseCloseLMT = false;
        }

        public MTSReaction ReactionMode => currentInputStrategy.ReactionMode;

        public String StrategyName
        {
            get { return Name; }
            set { Name = value; }
        }

        public Boolean UseClosedBar { get; set; }

        public Boolean OneSignalOnBar { get; set; }

        public Boolean UseEnterMKT { get; set; }

        public Boolean UseCloseLMT { get; set; }

        public bool ClearQueueOnCancelFilled { get; set; }

        public Boolean IsTestMode => _Worker.IsTest;

        public int LiveBarTimeout { get; set; }

        public String DefaultSecurity { get; set; }

        public Double LongLimit
        {
            get { return GetLongLimit(); }
            set { SetLongLimit(value, false); }
        }

        /// <summary>
        /// The property setter passes doWorker = false, so assigning LongLimit from a script
        /// changes only the local field and not the worker.
        /// </summary>
        protected void SetLongLimit(double value, bool doWorker = true)
        {
            _LongLimit = value;
            if (doWorker && Worker != null)
                Worker.SetLongLimit(value);
        }

        /// <summary>
        /// When a worker is attached its limit wins over the local field, so a value set with
        /// doWorker = false is not read back while a worker exists.
        /// </summary>
        protected double GetLongLimit()
        {
            if (Worker != null)
                return Worker.GetLongLimit();
            return _LongLimit;
        }

        public double ShortLimit
        {
            get
            {
                return GetShortLimit();
            }
            set
            {
                SetShortLimit(value, false);
            }
        }

        /// <summary>
        /// Same rule as SetLongLimit: the property setter never forwards the value to the worker.
        /// </summary>
        protected void SetShortLimit(double value, bool doWorker = true)
        {
            _ShortLimit = value;
            if (doWorker && Worker != null)
                Worker.SetShortLimit(value);
        }

        protected double GetShortLimit()
        {
            if (Worker != null)
                return Worker.GetShortLimit();
            return _ShortLimit;
        }

        public virtual void OnUpdate()
        {
            if (AO(AllInputs["Input1"], 5d, 34d, 0)[0] > 0)
                EnterLong();

            if (AO(AllInputs["Input1"], 5d, 34d, 0)[0] < 0)
                EnterShort();
        }

        public override DateTime BarDate(string name, int index = 0)
        {
            // GetLongTime returns seconds, which are turned back into a DateTime before the date
            // or time part is taken.
            var bar = currentInputStrategy.GetLongTime(name, index);
            return DataPoint.DateTimeFromSeconds(bar).Date;
        }

        public override TimeSpan BarTime(string name, int index = 0)
        {
            var bar = currentInputStrategy.GetLongTime(name, index);
            return DataPoint.DateTimeFromSeconds(bar).TimeOfDay;
        }

        public LimitsControl FixedLimitType { get; set; }
        public WorkingModes WorkingMode { get; set; }
        public bool SignalsAllowed { get; set; }

        protected void AddTime(DateTime time)
        {
            // Contains is a linear scan, so adding many points costs time in proportion to the
            // size of Times.
            if (!Times.Contains(time))
                Times.Add(time);
        }

        public void AddOnePoint(string inputName, DataPoint pt)
        {
            AddTime(pt.DateTime);
            // The point is passed with an as-cast, so a DataPoint that is not an
            // OhlcvDataPointEntity arrives as null while its time is still added to Times.
            AddPoint2Input(inputName, pt as OhlcvDataPointEntity);
        }

        public bool NewBar { get; private set; }

        public DateTime Execute(IDictionary<string, List<DataPoint>> series, Dictionary<string, bool> newBar)
        {
            return this.Execute(series, newBar, new LastClosePoints());
        }

        /// <summary>
        /// Runs one evaluation pass over new bars: merges their times into Times, loads each input,
        /// trims times past the worker's last closed point, clears indicator caches, then evaluates
        /// at the last remaining index. Any exception is logged, stops the strategy and returns
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Execute(IDictionary<string, List<DataPoint>> series, Dictionary<string, bool> newBar, LastClosePoints lastClosePoints)
        {
            DateTime ret = DateTime.MinValue;
            SetNewBar(newBar);
            try
            {
                int limit = 0;
                // Only times strictly later than the last known time are appended, so re-sending
                // bars already seen adds no duplicates; with an empty Times every incoming time
                // counts.
                DateTime maxt = Times.Count > 0 ? Times.Last() : DateTime.MinValue;
                // Times from all inputs are merged, deduplicated and sorted, so two inputs with
                // bars at 10:00 and 10:05 and 10:05 and 10:10 give 10:00, 10:05, 10:10.
                var allTimes = series.Values
                                     .SelectMany(x => x)
                                     .Select(x => x.DateTime)
                                     .Distinct()
                                     .Where(t => (t > maxt))
                                     .OrderBy(x => x)
                                     .Select(x => x).ToList();
                foreach (var t in allTimes)
                    Add2Times(t);

                foreach (var entry in series)
                    InitInput(entry.Key, entry.Value);

                // Must run after the inputs are loaded and before limit is taken, so the evaluated
                // index never points at a time later than the worker's last closed point.
                CorrectTimes();
                // Cached indicator values are dropped so CalculateIndicators in DoExecution
                // recomputes them over the updated Times.
                foreach (var tid in Indicators)
                    tid.ClearCalculatedPoints();
                limit = Times.Count;
                // The caller's LastClosePoints is cloned so the per-input corrections below do not
                // change the caller's object.
                var closedPoints = lastClosePoints.Clone();
                foreach (var entry in series)
                    closedPoints.CorrectInputMin(entry.Key, entry.Value.Last().DateTime);
                // The index is Times.Count - 1, the newest bar; with an empty Times it is -1.
                ret = DoExecution(limit - 1, true, true, closedPoints);
            }
            catch (Exception ex)
            {
                Worker.Log($"Ошибка при выполнении кода стратегии {this.StrategyName}: {ex.Message};\nСтратегия будет остановлена.", RobotMessageCategory.Error);
                // A script error is treated as fatal for this run: the strategy is stopped rather
                // than left running with a broken signal path.
                this.Stop();
                LogFileManager.AddError($"{nameof(ScriptedStrategy)}.{nameof(Execute)}", ex);
            }
            return ret;
        }

        public void SetNewBar(Dictionary<string, bool> newBar)
        {
            // True when the dictionary has any entry at all, even if every value is false.
            this.NewBar = newBar.Values.Any();
            // With no entries every input is marked as having no new bar; otherwise only the named
            // inputs change and an unknown key throws from the indexer.
            if (newBar.IsEmpty())
                foreach (var bar in AllInputs.Values)
                    bar.SetNewBarValue(false);
            else
                foreach (var tf in newBar.Keys)
                    this.AllInputs[tf].SetNewBarValue(newBar[tf]);
        }

        /// <summary>
        /// Order matters: indicators are calculated first, then the index and closed points are
        /// set, so OnUpdate in ProcessEvaluation reads values for the current bar.
        /// </summary>
        public DateTime DoExecution(int currentIndex, bool signals, bool calculate, LastClosePoints lastClosedPoints)
        {
            if (calculate)
                CalculateIndicators();
            var currentInput = this.AllInputs;

            CurrentIndex = currentIndex;
            this.SetLastClosedPoints(lastClosedPoints);
            SignalsAllowed = signals;
            ProcessEvaluation();
            return CurrentTime;
        }

        private void CorrectTimes()
        {
            // DateTime.MinValue means no closed point is known yet, and then nothing is trimmed.
            // Times must be a List<DateTime> here, or the cast gives null and the call throws.
            if (Worker.LastClosedPoint > DateTime.MinValue)
                (Times as List<DateTime>).RemoveAll(d => (d > Worker.LastClosedPoint));
        }

        public void CancelStopLoss()
        {
            if (Worker == null)
            {
                LogFileManager.AddError("Worker is absent!");
                throw new Exception($"Стратегия {this.Name}: Неустранимая ошибка!");
            }

            Worker.ProcessWaitingOrder(CurrentTime, 0, AvailableActions.CancelStopLoss, SignalPriceType.Price);
        }

        /// <param name="priceType">тип цены</param>
        /// <param name="value">Значение для стоп-заявки в валюте цены инструмента. 
        /// Для фьючерса значение стоп-заявки задается в пунктах цены. Если необходимо стоп-заявка c шагом 0.5 пункта, то передаем значение 0.5</param>
        public void StopLoss(double value, SignalPriceType priceType)
        {
            if (Worker == null)
            {
                LogFileManager.AddError("Worker is absent!");
                throw new Exception($"Стратегия {this.Name}: Неустранимая ошибка!");
            }

            Worker.ProcessWaitingOrder(CurrentTime, value, AvailableActions.StopLoss, priceType);
        }

        /// <summary> Закрыть всю позицию в лонг. Открыть позицию в шорт по цене price </summary>
        /// <param name="price">цена, по которой будем пытаться открыть позицию в шорт,лимитированным приказом; Если price==0, значит открываем позицию в шорт первым доступным ордером (например, лимит или маркет, в зависимости от сетинга таймфрейма).</param>
        public void ReverseToLong(double price)
        {
            ProcessSignal(AvailableActions.ReverseToLong, 0, price);
        }

        /// <summary> Закрыть всю позицию в шорт. Открыть позицию в лонг по цене price </summary>
        /// <param name="price">цена, по которой будем пытаться открыть позицию в лонг,лимитированным приказом; Если price==0, значит открываем позицию в лонг первым доступным ордером</param>
        public void ReverseToShort(double price)
        {
            ProcessSignal(AvailableActions.ReverseToShort, 0, price);
        }

        /// <summary> Установка трейлинг-стопов
        /// <para>Стоп-заявка будет помещена при рассчитанном среднем цвн позиции, присвоенным ей автоматически</para> </summary>
        /// <param name="value">отступ от цвн; значение для трейлинг-стопа, в валюте цены инструмента, абсолютное
        /// <para>Минимально допустимое можно получить з параметра РКТТТ - шаг цены</para></param>
        /// <param name="priceType">тип цены, в котором задано значение <param name="value">.
        /// Если он задан по шагам цены, то расчетное значение будет округлено до ближайшего, кратного шагу цены</param></param>
        public void TrailingStopLoss(double value, SignalPriceType priceType)
        {
            if (Worker == null)
            {
                LogFileManager.AddError("Worker is absent!");
                throw new Exception($"Стратегия {this.Name}: Неустранимая ошибка!");
            }

            Worker.ProcessWaitingOrder(CurrentTime, value, AvailableActions.TrailingStopLoss, priceType);
        }

        /// <summary> Передать алгоритму условный приказ "стоп-стоп"</summary>
        /// <param name="valueSTP">значение цены для условного приказа "СТОП", в пунктах цены</param>
        /// <param name="valueTP">значение цены для дополнительного приказа "ТЕЙК-ПРОФИТ", противоположного к "СТОП", в пунктах цены</param>
        /// <param name="priceType">тип цены, в котором задано значение <param name="value">.
        /// Если он задан по шагам цены, то расчетное значение будет округлено до ближайшего, кратного шагу цены</param></param>
        public void BreakingStop(double valueSTP, double valueTP, SignalPriceType priceType)
        {
            if (Worker == null)
            {
                LogFileManager.AddError("Worker is absent!");
                throw new Exception($"Стратегия {this.Name}: Неустранимая ошибка!");
            }

            Worker.ProcessWaitingOrder(CurrentTime, valueSTP, AvailableActions.BreakingStop, priceType, valueTP);
        }

        public double GetBid(AdsInput input = null)
            => input == null
                ? Worker.GetPrice(Input.IdFI, PriceControlType.Bid)
                : Worker.GetPrice(input.IdFI, PriceControlType.Bid);

        public double GetAsk(AdsInput input = null)
            => input == null
                ? Worker.GetPrice(Input.IdFI, PriceControlType.Offer)
                : Worker.GetPrice(input.IdFI, PriceControlType.Offer);

        public double GetLast(AdsInput input = null)
            => input == null
                ? Worker.GetPrice(Input.IdFI, PriceControlType.Last)
                : Worker.GetPrice(input.IdFI, PriceControlType.Last);

        public ExchangeQuoteClient GetQuote(AdsInput input = null)
            => input == null
                ? Worker.GetQuote(Input.IdFI)
                : Worker.GetQuote(input.IdFI);

        public FinInfoExtEntity GetFinInfo(AdsInput input = null)
            => input == null
                ? Worker.GetFinInfo(Input.IdFI)
                : Worker.GetFinInfo(input.IdFI);

        public double GetCurrencyPosition(RazdelGroupType razdelGroupType)
        {
            if (PositionData == null)
                return 0;
            else
                return PositionData.GetCurrencyPosition(Worker.IdSubAccount, razdelGroupType);
        }

        public CurrentBalance GetCurrentBalance(RazdelGroupType razdelGroupType, string subAccount = null)
        {
            if (PositionData == null)
                return CurrentBalance.Null;
            else
                return string.IsNullOrWhiteSpace(subAccount)
                    ? PositionData.GetBalance(Worker.IdSubAccount, razdelGroupType)
                    : PositionData.GetBalance(subAccount, razdelGroupType);
        }

        public CurrentPosition GetPosition(RazdelGroupType razdelGroupType, string ticker)
        {
            if (PositionData == null)
                return TA.Script.CurrentPosition.Null;
            else
                return PositionData.GetPosition(Worker.IdSubAccount, razdelGroupType, ticker);
        }

        public void CancelActiveOrders(bool leaveStop)
        {
            Worker.CancelActiveOrders(leaveStop);
        }

#pragma warning disable 1591
        /// <summary>
        /// Common path for all order signals. A null price means the current close is used; NaN or
        /// infinity, including a missing close, throws instead of sending an order. A quantity of 0
        /// is passed on as it stands.
        /// </summary>
        private void ProcessSignal(AvailableActions signal, int quantity, double? price = null)
        {
            if (this.Worker == null)
            {
                LogFileManager.AddError("Worker is absent!");
                throw new Exception($"Стратегия {this.Name}: Неустранимая ошибка!");
            }

            // Only market-style calls leave price null; limit and stop calls always pass a value,
            // which is 0 when the script gives none.
            if (!price.HasValue)
                price = this.Close(0);
            if (Double.IsNaN(price.Value) || Double.IsInfinity(price.Value))
            {
                LogFileManager.AddError("Wrong price value for strategy");
                throw new Exception($"Стратегия {this.Name}: Не удалось получить актуальное значение цены инструмента для формирования заявки!");
            }

            this.Worker.ProcessSignal(this.CurrentTime, price.Value, signal, quantity);
        }

        public void EnterLong(object quantity = null)
        {
            // The quantity is cut toward zero by the int cast, so 2.9 lots becomes 2; a null
            // quantity becomes 0.
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.EnterLong, value);
        }
        /// <summary> Открыть позицию в лонг. </summary>
        /// <param name="price">цена, по которой будем пытаться открыть позицию в лонг,лимитированным приказом</param>
        /// <returns></returns>
        /// <example>LONGLMT("Input",load_asc.Open(),1)
        /// - будет процесс включен после закрытия бара, на котором проведено открытие позиции в лонг. Цена открытия позиции в лонг - цена открытия загруженного 
        /// таймфрейма

        /// <example>LONGLMT("Input",load_asc.Open()*(1-0.05/100),1)

        /// - будет процесс включен на закрытии бара, на котором проведено открытие позиции в лонг. 
        /// Цена открытия позиции в лонг на 0.05 % ниже цены открытия загруженного таймфрейма.</example>
        public void EnterLongLimit(object price, object quantity = null)
        {
            var price2 = AdsFuncParameter.ExtractDouble(price, 0);
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.EnterLongLimit, value, price2);
        }

        public void EnterLongStop(object price, object quantity = null)
        {
            var price2 = AdsFuncParameter.ExtractDouble(price, 0);
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.EnterLongStop, value, price2);
        }

        /// <summary> Продать лоты из портфеля (закрыть позицию в лонг по рынку)  </summary>
        /// <param name="quantity">количество лотов</param>
        /// <returns></returns>
        /// <example>CLOSELONG("Input2",1) - закрывает длинную позицию из 1 лота инструмента с торгового графика Input2</example>

        public void CloseLong(object quantity = null)
        {
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.CloseLong, value);
        }
        /// <summary> Закрыть позицию в лонг. </summary>
        /// <param name="price">цена, по которой будем пытаться закрыть позицию в лонг,лимитированным приказом</param>
        /// <returns></returns>
        /// <example>CLOSELONGLMT("Input",load_asc.Open(),1)
        /// - будет процесс включен после закрытия бара, на котором проведено открытие позиции в лонг. Цена закрытия позиции в лонг - цена открытия загруженного 
        /// таймфрейма

        /// <example>CLOSELONGLMT("Input",load_asc.Open()*(1-0.05/100),1)

        /// - будет процесс включен на закрытии бара, на котором проведено открытие позиции в лонг. 
        /// Цена закрытия позиции в лонг на 0.05 % ниже цены открытия загруженного таймфрейма.</example>
        public void CloseLongLimit(object price, object quantity = null)
        {
            var price2 = AdsFuncParameter.ExtractDouble(price, 0);
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.CloseLongLimit, value, price2);
        }

        /// <summary> Закрыть позицию в шорт. </summary>
        /// <param name="price">цена, по которой будем пытаться закрыть позицию в лонг,лимитированным приказом</param>
        /// <returns></returns>
        /// <example>CLOSESHORTLMT("Input",load_asc.Open(),1)
        /// - будет процесс включен после закрытия бара, на котором проведено открытие позиции в шорт. Цена закрытия позиции в лонг - цена открытия 
        /// загруженного таймфрейма

        /// <example>CLOSESHORTLMT("Input",load_asc.Open()*(1+0.05/100),1)

        /// - будет процесс включен на закрытии бара, на котором проведено открытие позиции в шорт. 
        /// Цена закрытия позиции в лонг на 0.05 % выше цены открытия загруженного таймфрейма.</example>
        public void CloseShortLimit(object price, object quantity = null)
        {
            var price2 = AdsFuncParameter.ExtractDouble(price, 0);
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.CloseShortLimit, value, price2);
        }

        /// <summary>Открыть позицию в шорт по рынку </summary>
        /// <param name="quantity">количество лотов</param>
        /// <returns></returns>
        /// <example>SHORT("Input2",1) - открывает короткую позицию из 1 лота инструмента с торгового графика Input2</example>
        public void EnterShort(object quantity = null)
        {
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.EnterShort, value);
        }
        /// <summary> Открыть позицию в шорт. </summary>
        /// <param name="price">цена, по которой будем пытаться открыть позицию в шорт,лимитированным приказом</param>
        /// <returns></returns>
        public void EnterShortLimit(object price, object quantity = null)
        {
            var price2 = AdsFuncParameter.ExtractDouble(price, 0);
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.EnterShortLimit, value, price2);
        }

        public void EnterShortStop(object price, object quantity = null)
        {
            var price2 = AdsFuncParameter.ExtractDouble(price, 0);
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.EnterShortStop, value, price2);
        }

        /// <summary> Закрыть позицию в шорт по рынку. </summary>
        /// <param name="quantity">количество лотов</param>
        /// <returns></returns>
        /// <example>CLOSESHORT("Input2",1) - закрывает короткую позицию из 1 лота инструмента с торгового графика Input2</example>
        public void CloseShort(object quantity = null)
        {
            var value = (int)AdsFuncParameter.ExtractDouble(quantity, 0);
            ProcessSignal(AvailableActions.CloseShort, value);
        }
        /// <summary> Принудительное закрытие позиции. </summary> 
        /// <returns></returns>
        public void ClosePosition()
        {
            ProcessSignal(AvailableActions.ClosePosition, 0);
        }

#pragma warning restore 1591
        /// <summary> Остановка алгоритма
        /// <para>Позиция будет закрыта по рынку на начале следующего бара</para></summary>
        public void Stop()
        {
            // Without a worker nothing happens. The first flag is true in both stop methods; the
            // second one decides whether stops are left in place.
            if (Worker != null)
                Worker.Stop(true, false);
        }

        // Force stopping routine without closing the position
        public void StopLeaveStops()
        {
            if (Worker != null)
                Worker.Stop(true, true);
        }

        /// <summary> Средняя цена позиции </summary>
        /// <returns></returns>
        public double AverPrice()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetAveragePrice(this, CurrentTime);

            return ret;
        }

        /// <summary> Возвращает количество лотов в позиции, отрицательное число лотов обозначает позицию в шорт</summary>
        /// <returns></returns>
        public double CurrentPosition()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetCurrentPosition(this, CurrentTime);
            return ret;
        }


        /// <summary> Возвращает допустимое количество лотов доступных для открытия позиции в лонг </summary>
        /// <returns></returns>
        public double MaxLongAllowed()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetMaxLongAllowed(this, CurrentTime);
            return ret;
        }

        /// <summary> Возвращает допустимое количество лотов доступных для открытия позиции в шорт </summary>
        /// <returns></returns>
        public double MaxShortAllowed()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetMaxShortAllowed(this, CurrentTime);
            return ret;
        }
        /// <summary> Возвращает текущий размер позиции в денежном выражении </summary>
        /// <returns></returns>
        public double LotSize()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetLotSize(this, CurrentTime);
            return ret;
        }

        public double GetPriceStep()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetPriceStep(this, CurrentTime);
            return ret;
        }
        public double GetPriceStepCost()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetPriceStepCost(this, CurrentTime);
            return ret;
        }

        /// <summary> Возвращает текущий результат по позиции в приросте стоимости по текущей цене </summary>
        /// <returns></returns>
        public double CurrentPL()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetCurrentPL(this, CurrentTime);
            return ret;

        }
        /// <summary> Возвращает сумму реализованного результата по закртым позициям</summary>
        /// <returns></returns>
        public double RealizedPL()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetRealizedPL(this, CurrentTime);
            return ret;

        }
        public double RealizedPLAfterCommission()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetRealizedPLAfterCommission(this, CurrentTime);
            return ret;
        }
        public double CurrentPLper()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetCurrentPLper(this, CurrentTime);
            return ret;

        }
        /// <summary> Возвращает сумму реализованного результата по n-закрытым позициям
        /// # - закрытая позиция, # - текущая открытая позиция
        /// EnterLong(),CloseLong(),EnterShort(),CloseShort(),#
        /// # - закрытая позиция, # - текущая открытая позиция</summary>
        /// <param name="index">- 0, текущая реализованная прибыль по всем закрытым позицям
        /// 1 - реализованная прибыль по последнему закрытию позиции, то есть в данном случае 
        /// цене закрытия позиции в шорт
        /// 2 -реализованная прибыль по предпоследнему закрытию позиции, то есть в данном случае 
        /// цене закрытия позиции в лонг 
        /// 3 - реализованная прибыль по третьему от конца закрытию позиции, то есть в данном случае 
        /// цене закрытия позиции в шорт 
        /// 4 - реализованная прибыль по четвертому от конца закрытию позиции, цена закрытия позиции в лонг 
        /// 5 - реализованная прибыль по пятому от конца закрытию позиции, цена закрытия позиции в шорт 
        /// 6 - реализованная прибыль по шестому от конца закрытию позиции, цена закрытия позиции в лонг 
        /// 7 - и так далее</param>
        /// <returns></returns>
        public double RealizedPL(int index)
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetRealizedPL(this, CurrentTime, Math.Abs(index));
            return ret;

        }
        /// <summary> Возвращает сумму реализованного результата по n-закрытым позициям с учетом комиссии
        /// <see cref="ScriptedStrategy.RealizedPL(int)"/>
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double RealizedPLAfterCommission(int index)
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetRealizedPLAfterCommission(this, CurrentTime, Math.Abs(index));
            return ret;
        }
        public int RealizedPLCount()
        {
            int ret = 0;
            if (Worker != null)
                ret = Worker.GetRealizedPLCount(this, CurrentTime);
            return ret;
        }


        public double GetMoney()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetMoney();
            return ret;
        }
        /// <summary> Возвращает количество лотов в реальной позиции на брокерском счете, отрицательное число лотов обозначает позицию в шорт</summary>
        /// <returns></returns>
        public double CurrentPositionReal()
        {
            double ret = 0;
            if (Worker != null)
                ret = Worker.GetCurrentPositionReal(this, CurrentTime);
            return ret;
        }

        /// <summary>
        /// Returns the values of a raw double stream or, failing that, the main stream of an
        /// indicator with that alias. Bounded mode keeps only points from the first time in Times
        /// to CurrentTime, in seconds. Returns null when neither exists. Times must not be empty,
        /// or Times[0] throws.
        /// </summary>
        private IList<double> GetInputByStream(string stream, bool bounded = true)
        {
            var calcPoints = this.GetDoubles(stream);
            var startTime = DataPoint.SecondsFromDateTime(this.Times[0]);
            var currentTime = DataPoint.SecondsFromDateTime(CurrentTime);
            if (calcPoints != null)
            {
                // Unbounded mode returns every stored value, including those after CurrentTime.
                if (bounded == false) return calcPoints.Values;
                var list = calcPoints
                    .Where(x => x.Key >= startTime && x.Key <= currentTime)
                    .Select(x => x.Value).ToList();
                return list;
            }

            var indicator = this.GetIndicator(stream);
            if (indicator != null)
                indicator.CalculatedPoints.TryGetValue(indicator.MainStream, out calcPoints);
            if (calcPoints == null) return null;
            // Indicator values are returned without the time bounds applied to raw streams.
            return calcPoints.Values;
        }

        public bool IsUp(string stream, double count, double barsBackward = 0)
        {
            var values = GetInputByStream(stream);
            // When the source is not a List<double>, such as the Values of a SortedList, the
            // values are copied into a new list before IsUpDown is called.
            return values == null ? false : IsUpDown(values as List<double> ?? values.ToList(), (int)count, 1, (int)barsBackward);
        }

        public bool IsDown(string stream, double count, double barsBackward = 0)
        {
            var values = GetInputByStream(stream);
            return values == null ? false : IsUpDown(values as List<double> ?? values.ToList(), (int)count, -1, (int)barsBackward);
        }


        public double MinValue(string stream, int count, int barsBackward = 0)
        {
            var values = GetInputByStream(stream);
            return ExtremumValue(values, count, barsBackward, list => list.Min());
        }

        public double MaxValue(string stream, int count, int barsBackward = 0)
        {
            var values = GetInputByStream(stream);
            return ExtremumValue(values, count, barsBackward, list => list.Max());
        }

        public AdsIndicatorDefinition GetIndicator(string name)
        {
            AdsIndicatorDefinition ret = null;
            foreach (var indDef in Indicators)
                if (indDef.Alias == name)
                {
                    ret = indDef;
                    break;
                }

            return ret;
        }


        /// <summary>
        /// Detects a crossing between the previous and the current value: in direction 1, stream1
        /// was below stream2 at index -1 and above it at index 0. Equal values on either bar give
        /// no cross, and any NaN gives false. The count argument is not used.
        /// </summary>
        public bool Cross(IndicatorResult stream1, IndicatorResult stream2, int count, int direction)
        {
            var ret = false;
            var a = stream1.GetValue(stream1.Default, 0); var na = stream1.GetValue(stream1.Default, -1);
            var b = stream2.GetValue(stream2.Default, 0); var nb = stream2.GetValue(stream2.Default, -1);

            ret = !(Double.IsNaN(na) || Double.IsNaN(a) || Double.IsNaN(nb) || Double.IsNaN(b)) && (na - nb) * direction < 0 && (a - b) * direction > 0;
            return ret;
        }

        public bool CrossAbove(IndicatorResult stream1, IndicatorResult stream2, int count = 1) => this.Cross(stream1, stream2, count, 1);
        public bool CrossBelow(IndicatorResult stream1, IndicatorResult stream2, int count = 1) => this.Cross(stream1, stream2, count, -1);

        /// <summary> Возвращает цену закрытия (close) указанного шага инструмента, предложенного рынком </summary>
        /// <param name="index">порядковый номер</param>
        /// <returns>цена закрытия (close) указанного таймфрейма или code23 указанного таймфрейма в зависимости от того задан таймфрейм или code23</returns>

        public double Close(int index)
        {
            // Reads the Close stream of the trading input, named like "<TradingName>.Close".
            var name = String.Join(".", this.TradingName, "Close");
            return this.GetValue4Doubles(name, index);
        }

        public void Log(string text, RobotMessageCategory category, RobotMessageInitiator initiator = RobotMessageInitiator.TradingAlgorithms) => _Worker.Log(text, category, initiator);

        public override bool ProcessEvaluation()
        {
            (this as IScriptedStrategy).OnUpdate();
            return base.ProcessEvaluation();
        }

        public override bool ProcessInitialization()
        {
            (this as IScriptedStrategy).Initialize();
            return base.ProcessInitialization();
        }

        protected override AdsInput AddInput(string name, Inputs type, int timeframe = 1, bool trading = true, string code = "")

        {
            AdsInput ret = null;
            // Inputs are bound by reflection to a public property with the same name; with no such
            // property the input is not initialized and null is returned.
            var prop = this.GetType().GetProperty(name);
            if (prop != null)
            {
                ret = prop.GetValue(this, null) as AdsStrategyInput;
                if (ret == null)
                    ret = prop.GetValue(this, null) as AdsInput;
                this.InitializeInput(name, type, timeframe, trading, code, ret);
            }

            if (ret != null)
                ret.IsForTrading = trading;

            // Once a second input is added, the strategy switches to the multi-input mode for
            // good; it never switches back.
            if (this.AllInputs.Count > 1 && this.currentInputStrategy is OneInputStrategy)
                this.currentInputStrategy = new MultiInputStrategy(this);
            return ret;
        }

        public void SetLastClosedPoints(LastClosePoints lastClosedPoints)
        {
            currentInputStrategy.SetLastClosedPoints(lastClosedPoints);
        }

        public override int GetCurrentIndex(string name) => currentInputStrategy.GetCurrentIndex(name);

        public override IList<DateTime> GetTimes(string name) => currentInputStrategy.GetTimes(name);

        public override double GetValue4Doubles(string name, int index)
        {
            double ret = double.NaN;
            var time = currentInputStrategy.GetLongTime(name, index);
            SortedList<long, double> values;
            // A time of 0 or less, or an unknown stream, gives NaN; so does a time with no stored
            // value, because ret is set back to NaN when TryGetValue finds nothing.
            if (time > 0 && DoublePoints.TryGetValue(name, out values))
                if (!values.TryGetValue(time, out ret))
                    ret = double.NaN;
            return ret;
        }

        public override SELRABEX.Common.DataStructures.DataPoint GetValue4Candles(string name, int index)
        {
            DataPoint ret = null;
            var time = currentInputStrategy.GetLongTime(name, index);

            if (time > 0)
            {
                SortedList<long, SELRABEX.Common.DataStructures.DataPoint> value = null;
                // The default input is read from its own collection, not from OhlcPoints.
                if (name == DefaultInput)
                    value = DefaultOhlcPoints;
                else
                    OhlcPoints.TryGetValue(name, out value);
                if (value != null)
                    value.TryGetValue(time, out ret);
            }
            return ret;
        }

        /// <summary>
        /// The inputs and point stores are shared by reference with the template, not copied; the
        /// parameters stay this strategy's own, which its script reads. The Worker is set first so
        /// that the limit setters below find it, though with doWorker = false they still only set
        /// the local fields.
        /// </summary>
        public void ApplyTemplate(ScriptedStrategy template)
        {
            this._Worker = template.Worker;
            UseClosedBar = template.UseClosedBar;
            OneSignalOnBar = template.OneSignalOnBar;
            DefaultSecurity = template.DefaultSecurity;
            LongLimit = template.LongLimit;
            ShortLimit = template.ShortLimit;
            FixedLimitType = template.FixedLimitType;
            WorkingMode = template.WorkingMode;
            SignalsAllowed = template.SignalsAllowed;
            AllInputs = template.AllInputs;
            OhlcPoints = template.OhlcPoints;
            DoublePoints = template.DoublePoints;
        }

        public void SwitchToTestCalculation()
        {
            // The library storage is rebuilt on the new calculator so that both use the same
            // instance.
            indicatorCalculator = new IndicatorCalculatorTestingWithRefactoring(this);
            _LIB = new LibStorage(indicatorCalculator);
        }

        public List<SignalOrderPairInfo> GetActiveOrders(bool onlyWorkingStatuses = true)
        {
            return Worker.GetActiveOrders(onlyWorkingStatuses);
        }

        /// <summary> Получить сигнал по идентификатору </summary>
        /// <param Name="id">идентификатор сигнала</param>
        /// <returns></returns>
        public ISignalInfo GetSignalInfo(int id)
        {
            return Worker.GetSignalInfo(id);
        }

        public ISignalInfo GetLastSignalInfo()
        {
            return Worker.GetLastSignalInfo();
        }

        public IList<ISignalInfo> GetSignalInfo(SignalType signalType, int quantityFromEnd = 0)
        {
            return Worker.GetSignalInfo(signalType, quantityFromEnd);
        }

        public double OrderSlippage => Worker.OrderSlippage;

        protected override void ShowMessage(string text, bool popup, ClientMessageFlags type)
        {
            base.ShowMessage(text, popup, type);
            // Popup messages are also sent to chat; this needs a Worker, or it throws.
            if (popup)
                Worker.NotifyInChat(text);
        }

        public bool GetServersStatus(int i)
        {
            return this._Worker.GetServersStatus(i);
        }

        public string GetServersStatus()
        {
            return this._Worker.GetServersStatus();
        }

        protected override void Dispose(bool disposing)
        {
            // The worker is detached first, so any later order call here throws its "Worker is
            // absent" error instead of acting.
            this._Worker = null;

            if (this.Indicators != null)
            {
                foreach (var ind in this.Indicators)
                    if (ind.Indicator is IndFromScript indfs && indfs._Indicator != null)
                        indfs._Indicator.Dispose();

                this.Indicators.Clear();
            }


            base.Dispose(disposing);
        }
    }
}
