namespace TA.Script
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using SELRABEX.Common.DataStructures;

    using Core;

    using TA.Script.MultiInput;

    #endregion

    /// <summary>
    /// Интерфейс описывает код, который создается пользователем в визарде
    /// </summary>
    public interface IScriptedCode
    {
        /// <summary>
        /// Runs before InitializeAndPrepare is called. The bool result reports whether
        /// initialization succeeded, so callers have something to test before going on.
        /// </summary>
        bool ProcessInitialization();

        /// <summary>
        /// Receives both the simple value series keyed by long time and the candle list, so one
        /// entry point serves simple-price and candle inputs. The inThread flag tells the
        /// implementation whether it runs on a separate thread.
        /// </summary>
        bool InitializeAndPrepare(
            SortedList<long, double> pointsSimple,
            List<DataPoint> pointsCandle,
            bool inThread);

        /// <summary>
        /// Имя скрипта
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Фабрика алгоритмов связывания точек
        /// </summary>
        IDrawingPointAlgorithmFactory DrawingPointAlgorithmFactory { get; set; }

        /// <summary>
        /// Проверка версии компилятора скрипта и версии движка
        /// </summary>
        /// <param name="version">версия</param>
        /// <returns>true - версии индикаторов совпадают</returns>
        bool CheckCompilerVersion(string version);

        /// <summary>
        /// Проверка версии кода скрипта
        /// </summary>
        /// <param name="hash">from storage</param>
        /// <returns>true - версии кода совпадают</returns>
        bool CheckScriptHash(string hash);

        /// <summary>
        /// Prepare
        /// </summary>
        void Prepare();

        /// <summary>
        /// Возвращает параметры скрипта
        /// </summary>
        /// <returns>параметры</returns>
        List<AdsFuncParameter> GetParameters();

        /// <summary>
        /// Возвращает глобальные переменные скрипта
        /// </summary>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<AdsPropertyStr> GetGlobalVariables(int mtsid);

        /// <summary>
        /// Устанавливает глобальные переменные скрипта
        /// </summary>
        /// <param name="globalVars">
        /// The global vars.
        /// </param>
        void SetGlobalVariables(List<AdsPropertyStr> globalVars);

        /// <summary>
        /// Gets or sets the sound manager.
        /// </summary>
        ISoundManager SoundManager { get; set; }

        /// <summary>
        /// Gets or sets the messages manager.
        /// </summary>
        IMessagesManager MessagesManager { get; set; }
    }

    /// <summary>
    /// Интерфейс описывает код, который создается пользователем в визарде для инородных индикаторов 
    /// (Ручное создание)
    /// </summary>
    public interface IScriptedIndicator
    {
        /// <summary>
        /// В этом методе инициализируем индикатор в движке - beforestart
        /// </summary>
        void Initialize();

        /// <summary>
        /// В этом методе вычисляем значение индикатора для каждой обрабатываемой точки
        /// </summary>
        void Evaluate();
    }

    /// <summary>
    /// Интерфейс описывает код, который создается пользователем в визарде для торговых систем 
    /// </summary>
    public interface IScriptedStrategy
    {
        /// <summary>
        /// В этом методе производим инициализацию нужных нам значений
        /// </summary>
        void Initialize();

        /// <summary>
        /// В этом методе производим "тик" интерпретатора
        /// </summary>
        void OnUpdate();
    }

    /// <summary>
    /// Этот интерфейс обязан реализовывать стоп-сигнал
    /// </summary>
    public interface IStopAction
    {
        /// <summary>
        /// Selects how a stop signal's price value is read. It can be an absolute price, a shift
        /// from the average (accounting) price, or a percent of that price.
        /// </summary>
        SignalPriceType SPriceType { get; set; }
    }

    /// <summary>
    /// Этот интерфейс описывает работника в роботе
    /// </summary>
    public interface IWorker
    {
        /// <summary>
        /// Time of the last completed bar for the worker as a whole. GetLastClosedPoint below
        /// answers the same question for one named input stream when several inputs exist.
        /// </summary>
        DateTime LastClosedPoint { get; set; }

        /// <summary>
        /// Для работы планировщика и пользовательских скриптов в мультиданных
        /// </summary>
        /// <param name="name">имя входного потока индикатора или стратегии</param>
        /// <returns>время завершенного бара входного потока</returns>
        DateTime GetLastClosedPoint(string name);

        /// <summary>
        /// Queues an order that waits for its price. The meaning of value follows priceType.
        /// addPrice is optional and stays null when no extra price applies.
        /// </summary>
        void ProcessWaitingOrder(DateTime time, double value, AvailableActions action, SignalPriceType priceType, double? addPrice = null);

        /// <summary>
        /// Quantity is passed explicitly, so one signal can trade any size. Pass stop = true to
        /// mark the signal as coming from a stop.
        /// </summary>
        void ProcessSignal(DateTime time, double price, AvailableActions signal, int quantity, bool stop = false);

        /// <summary>
        /// By default active orders are killed on stop. leaveStop lets stop orders survive when
        /// orders are killed.
        /// </summary>
        bool Stop(bool killOrders = true, bool leaveStop = false);

        /// <summary>
        /// Возвращает учетную цену
        /// </summary>
        double GetAveragePrice(ScriptedStrategy strategy, DateTime time);

        /// <summary>
        /// Every position and money query takes the strategy and a time, so one worker can answer
        /// for the strategy's state at a given moment.
        /// </summary>
        double GetCurrentPosition(ScriptedStrategy strategy, DateTime time);

        /// <summary>
        /// The upper bound for a long position, in quantity. It pairs with MaxShortAllowed and the
        /// long and short limit accessors below.
        /// </summary>
        double GetMaxLongAllowed(ScriptedStrategy strategy, DateTime time);

        double GetMaxShortAllowed(ScriptedStrategy strategy, DateTime time);

        /// <summary>
        /// Lot size, price step and step cost together turn a price move into money. For example, a
        /// move of 5 steps at a step cost of 2 gives 10 per lot.
        /// </summary>
        double GetLotSize(ScriptedStrategy strategy, DateTime time);

        double GetPriceStep(ScriptedStrategy strategy, DateTime time);

        double GetPriceStepCost(ScriptedStrategy strategy, DateTime time);

        /// <summary>
        /// A separate query from GetCurrentPosition. The shown enum describes the current position
        /// as virtual accounting by strategy, and this overload is named as the real position.
        /// </summary>
        double GetCurrentPositionReal(ScriptedStrategy strategy, DateTime time);

        double GetCurrentPL(ScriptedStrategy strategy, DateTime time);

        /// <summary>
        /// The same unrealized profit as GetCurrentPL, expressed as a percentage.
        /// </summary>
        double GetCurrentPLper(ScriptedStrategy strategy, DateTime time);

        double GetRealizedPL(ScriptedStrategy strategy, DateTime time);

        /// <summary>
        /// The indexed form reads one entry of realized profit. Valid indexes are expected to range
        /// from 0 to GetRealizedPLCount minus 1.
        /// </summary>
        double GetRealizedPL(ScriptedStrategy scriptedStrategy, DateTime CurrentTime, int index);

        double GetRealizedPLAfterCommission(ScriptedStrategy strategy, DateTime time);

        double GetRealizedPLAfterCommission(ScriptedStrategy scriptedStrategy, DateTime CurrentTime, int index);

        int GetRealizedPLCount(ScriptedStrategy scriptedStrategy, DateTime CurrentTime);

        /// <summary>
        /// The price kind defaults to Close, so callers that want another price kind must pass one
        /// explicitly.
        /// </summary>
        double GetPrice(int idFI, PriceControlType type = PriceControlType.Close);

        ExchangeQuoteClient GetQuote(int idFI);

        FinInfoExtEntity GetFinInfo(int idFI);

        double GetMoney();

        /// <summary>
        /// Category and initiator go with every message, so robot log entries can be filtered by
        /// kind and by source.
        /// </summary>
        void Log(string text, RobotMessageCategory category, RobotMessageInitiator initiator = RobotMessageInitiator.TradingAlgorithms);
        /// <summary>
        /// Writes to a named log file. When no fileName is given, the default name "robotInfo" is
        /// used.
        /// </summary>
        void LogRobotFile(string msg, string fileName = "robotInfo");

        void LogCurrentPosition();

        /// <summary>
        /// The long and short limits are read and written as separate values, so each side can be
        /// changed without touching the other.
        /// </summary>
        double GetLongLimit();
        void SetLongLimit(double value);
        double GetShortLimit();
        void SetShortLimit(double value);
        /// <summary>
        /// This overload asks about the server at index i. The parameterless overload returns a
        /// combined status as a string.
        /// </summary>
        bool GetServersStatus(int i);
        DateTime GetServerTime();
        string GetServersStatus();
        void CancelActiveOrders(bool leaveStop);
        int IdSubAccount { get; }
        /// <summary>
        /// The flag narrows the result to orders whose status is still working.
        /// </summary>
        List<SignalOrderPairInfo> GetActiveOrders(bool onlyWorkingStatuses);
        ISignalInfo GetSignalInfo(int id);
        ISignalInfo GetLastSignalInfo();
        /// <summary>
        /// A quantityFromEnd of 0 is the default. A positive value asks for that many signals
        /// counted from the newest.
        /// </summary>
        IList<ISignalInfo> GetSignalInfo(SignalType signalType, int quantityFromEnd = 0);
        double OrderSlippage { get; }
        void NotifyInChat(string message);
        bool IsTest { get; }
    }

    #region Script Indicators extra classes

    /// <summary>
    /// The three lists hold the names added, removed and changed within one script category, all
    /// reported in a single notification.
    /// </summary>
    public delegate void OnStorageChangedHandler(
        ScriptCategory category,
        List<String> added,
        List<String> removed,
        List<String> changed);

    public delegate void ManagerInitilizedDelegate();

    /// <summary>
    /// The changing-handlers below report a veto through the out canceled flag. Setting it to true
    /// is meant to stop the pending change.
    /// </summary>
    public delegate void IndicatorSeriesIsChanging(
        AdsIndicatorDefinition sender,
        IConditionable newSeries,
        out bool canceled);

    /// <summary>
    /// newType is nullable, so a change may affect only the name and leave the type as it is.
    /// </summary>
    public delegate void InputIsChanging(
        AdsInput sender,
        string newName,
        DataPointsEnum? newType,
        out bool canceled);

    public delegate void ParameterIsChanging(
        AdsFuncParameter sender,
        string newName,
        enumAllowedTypes? newType,
        out bool canceled);
   
    #endregion

    #region Enums

    /// <summary>
    /// Типы объектов, которые создаются в визарде скриптов
    /// </summary>
    public enum ScriptedCodeType
    {
        Indicator,
        Strategy,
        // The name the strategy library uses.
        MTS = Strategy
    }


    /// <summary>
    /// Splits scripts into templates and user-made items, once for indicators and once for trading
    /// systems (MTS).
    /// </summary>
    public enum ScriptCategory { scTemplates, scMyIndicators, scTemplatesMTS, scMyMTS, Mts = scMyMTS, Strategy = scMyMTS, Indicator = scMyIndicators }

    /// <summary>
    /// Этот статус возвразается из метода Evaluate для маркировки ошибок при вычислениях
    /// </summary>
    public enum IndicatorErrors
    {
        /// <summary>
        /// Ошибка исполнения хитровыделанного индикатора
        /// </summary>
        Unhandled,

        /// <summary>
        /// Ошибка исполнения хитровыделанного индикатора
        /// </summary>
        Indicator,

        /// <summary>
        /// Ошибка исполнения параметра хитровыделанного индикатора
        /// </summary>
        Parameter,

        /// <summary>
        /// Marks an error in an input stream, next to the indicator and parameter cases above.
        /// </summary>
        Input
    }

    /// <summary>
    /// Режимы работы робота
    /// </summary>
    public enum WorkingStates
    {
        /// <summary>
        /// The Description text is the label shown to users, so changing it changes the display
        /// without touching stored enum names.
        /// </summary>
        [Description("Работает")]
        Running,
        [Description("Приостановлено")]
        Paused,
        [Description("Остановлено")]
        Stopped,
        [Description("Завершено")]
        Finished,
        [Description("Ожидание")]
        Waiting,
        [Description("Закрытие")]
        Closing,
        [Description("Архив")]
        Archive,
        // Names the workers (MTS) use: a test or a live robot that runs is Running (the replay
        // loops and the stop-rule check go on while the state is None or Started).
        [Description("Работает")] None = Running,
        [Description("Работает")] Idle = Running,
        [Description("Работает")] Started = Running,
        [Description("Работает")] Working = Running,
        [Description("Работает")] Normal = Running,
        [Description("Работает")] RobotStarted = Running,
        [Description("Приостановлено")] RobotIsPused = Paused,
        [Description("Ожидание")] RobotIsWaiting = Waiting,
        [Description("Остановлено")] RobotWasStopped = Stopped,
        [Description("Остановлено")] TestingStopped = Stopped,
        [Description("Завершено")] WorkFinished = Finished,
        [Description("Закрытие")] FinishOrdersForEndStoping = Closing,
        [Description("Исключен из работы")] ExcludedFromWork = 7,
        [Description("Не работает")] NotWorking = 8
    }


    /// <summary>
    /// Типы параметров
    /// </summary>
    public enum enumAllowedTypes
    {
        /// <summary>
        /// Each member carries two attributes: a display Description and an EnumDescription holding
        /// a key and a short type name. Keep both in step when adding a member.
        /// </summary>
        [Description("int")]
        [EnumDescription("Parameters.Integer", "int")]
        Integer,

        [Description("double")]
        [EnumDescription("Parameters.Double", "double")]
        Double,

        [Description("string")]
        [EnumDescription("Parameters.String", "string")]
        String,

        [Description("bool")]
        [EnumDescription("Parameters.Boolean", "bool")]
        Boolean,

        [Description("color")]
        [EnumDescription("Parameters.Color", "color")]
        Color,
        // Names the chart window (GUI.Charting) uses.
        FPT_INT = Integer, FPT_DOUBLE = Double, et_int = Integer, et_double = Double, et_string = String, et_bool = Boolean,
        // Name the queue indicator settings (GUI.QueueIndicatorPreferences) use.
        atInt32 = Integer,
    }

    /// <summary>
    /// Read together with IStopAction.SPriceType and IWorker.ProcessWaitingOrder to decide how a
    /// price argument is read.
    /// </summary>
    public enum SignalPriceType
    {
        [Description("Цена")]
        [EnumDescription("Цена", null)]
        Price,

        [Description("Сдвиг от учетной цены")]
        [EnumDescription("Сдвиг от учетной цены", null)]
        DeltaFromAveragePrice,

        [Description("Процент от учетной цены")]
        [EnumDescription("Процент от учетной цены", null)]
        DeltaInPercentFromAveragePrice,

        [Description("Сдвиг от учетной цены")] [EnumDescription("Сдвиг от учетной цены", null)] Points = DeltaFromAveragePrice,
        [Description("Процент от учетной цены")] [EnumDescription("Процент от учетной цены", null)] Percent = DeltaInPercentFromAveragePrice
    }


    /// <summary>
    /// Режимы управления ограничениями
    /// </summary>
    public enum LimitsControl
    {
        /// <summary>
        /// The declaration order of the members fixes their implicit values 0 to 4. Inserting a
        /// member shifts every later value.
        /// </summary>
        [Description("Фиксированное количество")]
        [EnumDescription("LimitsControl.ByQuantity", "Quantity")]
        ByQuantity,

        [Description("Фиксированная сумма")]
        [EnumDescription("LimitsControl.ByMoney", "Money")]
        ByMoney,

        [Description("Фиксированный процент")]
        [EnumDescription("LimitsControl.ByPercent", "Percent")]
        ByPercent,

        [Description("Процент от суммы")]
        [EnumDescription("LimitsControl.ByPersentOfSumm", "PercentOfSumm")]
        ByPercentOfSumm,

        [Description("Процент от счета")]
        [EnumDescription("LimitsControl.ByPersentOfBalance", "PercentOfBalance")]
        ByPercentOfBalance,

        // Names the workers and the position counter (MTS) use.
        [Description("Фиксированное количество")] [EnumDescription("LimitsControl.ByQuantity", "Quantity")] Quantity = ByQuantity,
        [Description("Фиксированное количество")] [EnumDescription("LimitsControl.ByQuantity", "Quantity")] ABSOLUTE = ByQuantity,
        [Description("Фиксированное количество")] [EnumDescription("LimitsControl.ByQuantity", "Quantity")] Default = ByQuantity,
        [Description("Процент от счета")] [EnumDescription("LimitsControl.ByPersentOfBalance", "PercentOfBalance")] PercentOfBalance = ByPercentOfBalance,
        [Description("Процент от счета")] [EnumDescription("LimitsControl.ByPersentOfBalance", "PercentOfBalance")] ByPercentOfLimit = ByPercentOfBalance,
        [Description("Процент от счета")] [EnumDescription("LimitsControl.ByPersentOfBalance", "PercentOfBalance")] L4 = ByPercentOfBalance
    }

    /// <summary>
    /// Типы входных потоков индикаторов
    /// </summary>
    public enum Inputs
    {
        /// <summary>
        /// Правка 2008-11-11: добавлен новый входной поток для поддержки нумерации типов внутренних массивов
        /// </summary>
        Price = 100,

        /// <summary>
        /// PackedCandle - возможно следует вкомпоновать в него OpenInterest и Volume потоки
        /// </summary>
        Candle = 101
    }

    /// <summary>
    /// OHLCV Streams
    /// </summary>
    public enum OhlcvStreams
    {
        /// <summary>
        /// The explicit values make these members usable as fixed stream indexes: 0 to 3 for OHLC,
        /// then volume, open interest and the ask and bid volumes.
        /// </summary>
        Open = 0,
        High = 1,
        Low = 2,
        Close = 3,
        Volume = 4,
        OpenInterest = 5,
        VolumeAsk = 6,
        VolumeBid = 7
    }
    /// <summary>
    /// Реакция роботов и скриптов при поступлении новых данных (интервальные или тиковые)
    /// </summary>
    public enum MTSReaction
    {
        /// <summary>
        /// Values are fixed at 0 and 1, so a stored reaction mode keeps its meaning if the members
        /// are reordered.
        /// </summary>
        [Description("Каждая сделка")]
        OnPrice = 0,
        [Description("Закрытие бара")]
        OnBar = 1,
        // The data processor's (MTS) names: live-only recalculates on every update, mixed on a closed bar.
        [Description("Каждая сделка")] LiveOnly = OnPrice,
        [Description("Закрытие бара")] Mixed = OnBar
    }

    /// <summary>
    /// Пользовательские входные потоки
    /// Смотри также IdArtPlusOp
    /// </summary>
    public enum enumInputTypes
    {
        /// <summary>
        /// Shares the value of Inputs.Candle, which is 101, so a user input type converts to the
        /// internal input kind by a plain cast.
        /// </summary>
        [Description("OHLC")]
        OHLC = (int)Inputs.Candle
    }

    /// <summary>
    /// Функции вычисления значений 
    /// для символьных выражений условий
    /// </summary>
    public enum enumValues
    {
        /// <summary>
        /// The second argument of EnumDescription names the class that evaluates this choice.
        /// </summary>
        [Description("Значение")]
        [EnumDescription("Числовое значение", typeof(AdsValue))]
        Value,

        [Description("true")]
        [EnumDescription("Истина", typeof(AdsConstant))]
        True,

        [Description("false")]
        [EnumDescription("Ложь", typeof(AdsConstant))]
        False
    }

    /// <summary>
    /// Функции вычисления значений 
    /// для управления деньгами
    /// </summary>
    public enum enumMoneyFunctions
    {
        /// <summary>
        /// Текущее кол-во бумаг по стратегии (виртуальный учет)
        /// </summary>
        [Description("Текущая позиция")]
        [EnumDescription("Текущее кол-во бумаг по стратегии (виртуальный учет)", typeof(AdsMoney))]
        CurrentPosition,

        /// <summary>
        /// Максимально возможная позиция по стратегии (кол-во бумаг)
        /// </summary>
        [Description("Максимальный лонг")]
        [EnumDescription("Максимально возможная позиция по стратегии (кол-во бумаг)", typeof(AdsMoney))]
        MaxLongAllowed,

        /// <summary>
        /// Минимально возможная позиция по стратегии (кол-во бумаг)
        /// </summary>
        [Description("Максимальный шорт")]
        [EnumDescription("Минимально возможная позиция по стратегии (кол-во бумаг)", typeof(AdsMoney))]
        MaxShortAllowed,

        /// <summary>
        /// Средневзвешенная по объему цена открытия позиции
        /// </summary>
        [Description("Цена откр. позиции")]
        [EnumDescription("Средневзвешенная по объему цена открытия позиции", typeof(AdsMoney))]
        AverPrice,

        /// <summary>
        /// Нереализованная прибыль от средневзвешенной по объему цены открытия позиции
        /// </summary>
        [Description("НПУ")]
        [EnumDescription("Нереализованная прибыль от средневзвешенной по объему цены открытия позиции", typeof(AdsMoney))]
        CurrentPL,

        /// <summary>
        /// Нереализованная прибыль от средневзвешенной по объему цены открытия позиции, %
        /// </summary>
        [Description("НПУ, %")]
        [EnumDescription("Нереализованная прибыль от средневзвешенной по объему цены открытия позиции, %", typeof(AdsMoney))]
        CurrentPLper,

        /// <summary>
        /// Реализованная прибыль по стратегии 
        /// </summary>
        [Description("ПУ")]
        [EnumDescription("Реализованная прибыль по стратегии ", typeof(AdsMoney))]
        RealizedPL
    }

    /// <summary>
    /// Функции для работы с серийными данными
    /// </summary>
    public enum enumFunctions4Series
    {
        /// <summary>
        /// Кросс снизу вверх
        /// </summary>
        [Description("CrossAbove")]
        [EnumDescription("Пересечение снизу вверх", typeof(AdsArgumentedComparison))]
        CrossAbove,

        /// <summary>
        /// Кросс сверху вниз
        /// </summary>
        [Description("CrossBelow")]
        [EnumDescription("Пересечение сверху вниз", typeof(AdsArgumentedComparison))]
        CrossBelow,

        /// <summary>
        /// Движется вверх
        /// </summary>
        [Description("Растет")]
        [EnumDescription("Растет", typeof(AdsArgumentedChanges))]
        IsUp,

        /// <summary>
        /// Движется вниз
        /// </summary>
        [Description("Падает")]
        [EnumDescription("Падает", typeof(AdsArgumentedChanges))]
        IsDown,

        /// <summary>
        /// MinValue
        /// </summary>
        [Description("Минимальное значение")]
        [EnumDescription("MinValue", typeof(AdsArgumentedChanges))]
        MinValue,

        /// <summary>
        /// MaxValue
        /// </summary>
        [Description("Максимальное значение")]
        [EnumDescription("MaxValue", typeof(AdsArgumentedChanges))]
        MaxValue
    }

    /// <summary>
    /// Группы для деления по группам условий в редакторе
    /// </summary>
    public enum enumGroupsOfConditions
    {
        /// <summary>
        /// Explicit values keep each group's number stable when the list is edited.
        /// </summary>
        Indicators = 0,
        Inputs = 1,
        Money = 2,
        Times = 3,
        Mixed = 4,
        Parameters = 5
    }

    public enum enumOperationState
    {
        /// <summary>
        /// The first four states share the display text "Ждем", so the text cannot be turned back
        /// into a single state. Compare the enum values instead.
        /// </summary>
        [Description("Ждем")]
        SignalIn,

        [Description("Ждем")]
        Check4Orders,

        [Description("Ждем")]
        KillOrders,

        [Description("Ждем")]
        WaitExecution,

        [Description("Отправлен")]
        SendOrder,

        [Description("Отвергнут")]
        OrderRejected,

        [Description("Принят")]
        OrderAccepted,

        [Description("Частично")]
        OrderUpdated,

        [Description("Исполнен")]
        OrderFullfilled,

        [Description("Отменен")]
        OrderCanceled,

        [Description("Игнорируем")]
        OrderIgnored,

        // Names the signal processor (MTS) uses for the same states.
        [Description("Ждем")] ChekNotifiedPlaceOrder = Check4Orders,
        [Description("Ждем")] CheckKillOrders = KillOrders,
        [Description("Отвергнут")] Rejected = OrderRejected,
        [Description("Отвергнут")] Denied = OrderRejected,
        [Description("Отвергнут")] enOperationFailed = OrderRejected,
        [Description("Принят")] Accepted = OrderAccepted,
        // An accepted signal's order is the one sent: the emulator keeps and fills only Sent orders.
        [Description("Принят")] Sent = OrderAccepted,
        [Description("Принят")] Active = OrderAccepted,
        [Description("Частично")] Updated = OrderUpdated,
        [Description("Частично")] PartlyExecuted = OrderUpdated,
        [Description("Частично")] enOperationExecuted = OrderUpdated,
        [Description("Исполнен")] Fullfilled = OrderFullfilled,
        [Description("Исполнен")] Fulfilled = OrderFullfilled,
        [Description("Исполнен")] enOperationDone = OrderFullfilled,
        [Description("Отменен")] Cancelled = OrderCanceled,
        [Description("Игнорируем")] Ignored = OrderIgnored,
        [Description("Подтвержден")] Committed = 11,
        [Description("Подтвержден")] IsConfirmed = Committed,
        [Description("Не подтвержден")] NotCommitted = 12,
        [Description("Истек")] Expired = 13
    }

    /// <summary>
    /// Для правильной пересылки типа заявки на сервер
    /// insert in database
    /// </summary>
    public enum enumOrderType
    {
        /// <summary>
        /// The member names are what gets sent to the server, so renaming Buy or Sell changes what
        /// is sent.
        /// </summary>
        [Description("Buy")]
        Buy,

        [Description("Sell")]
        Sell,

        // Names the signal processor (MTS) reads as the order's side: the fill checks take a
        // Stop or Limit point as a buy and a Market or Reverse point as a sell.
        [Description("Buy")] otBuy = Buy,
        [Description("Buy")] Up = Buy,
        [Description("Buy")] Stop = Buy,
        [Description("Buy")] Limit = Buy,
        [Description("Sell")] otSell = Sell,
        [Description("Sell")] Market = Sell,
        [Description("Sell")] Reverse = Sell
    }

    /// <summary>
    /// Режимы выдачи серверных уведомлений
    /// </summary>
    public enum enumActionGroups
    {
        /// <summary>
        /// Собственно торговля
        /// </summary>
        Orders = 0,

        /// <summary>
        /// Отображение сообщений о состоянии торговых сдвигов
        /// </summary>
        Alerts = 1,

        /// <summary>
        /// Действия отрисовщика
        /// </summary>
        Drawing = 2
    }

    /// <summary>
    /// RW
    /// </summary>
    public enum enumBoolean
    {
        /// <summary>
        /// The values are explicit, so True is 1 and False is 0 even though True is declared first.
        /// </summary>
        [Description("Да")]
        [EnumDescription("true", "true")]
        True = 1,

        [Description("Нет")]
        [EnumDescription("false", "false")]
        False = 0
    }

    /// <summary>
    /// Правка 2008-11-11: расширение допустимых элементов перечня (остальные варианты для робота -- роботяги)
    /// полуавтомат нужен для ручных индикаторов -- проба
    /// Правка 2008-11-21: пояснения по варианту SemiAutomatic:
    /// Semiautomatic - это, каждый индикатор в мульти-режиме может быть запущен как робот, а может быть запущен
    /// для визуализации, каждый индикатор в мульти-режиме может быть запущен индивидуально так этот параметр
    /// всегда устанавливается
    /// Правка 2008-11-11: managed modes copy
    /// </summary>
    public enum WorkingModes
    {
        /// <summary>
        /// The numbers in EnumDescription match the implicit values 0 to 4, so reordering the
        /// members would break that match.
        /// </summary>
        [Description("Советник")]
        [EnumDescription("WorkingModes.Adviser", 0)]
        Adviser,

        [Description("Полуавтомат")]
        [EnumDescription("WorkingModes.SemiAutomatic", 1)]
        SemiAutomatic,

        [Description("Робот")]
        [EnumDescription("WorkingModes.Automatic", 2)]
        Automatic,

        [Description("Тестирование")]
        [EnumDescription("WorkingModes.Test", 3)]
        Test,

        [Description("Не определен")]
        [EnumDescription("WorkingModes.Undefined", 4)]
        Undefined,

        // Modes the MTS workers and the robot manager use (MTS, GUI).
        [Description("Робот")]
        Real,
        FromFile,
        OnlySgl,
        Report,
        // The saved robots' loader (MTS) names the modes the workers save (Test, Visualization, Real) so.
        [Description("Советник")] [EnumDescription("WorkingModes.Adviser", 0)] Visualization = Adviser,
        [Description("Советник")] [EnumDescription("WorkingModes.Adviser", 0)] Auto = Adviser,
        [Description("Тестирование")] [EnumDescription("WorkingModes.Test", 3)] Testing = Test,
        [Description("Робот")] Replay = Real
    }

    /// <summary>
    /// Типы сигналов
    /// </summary>
    public enum SignalType
    {
        /// <summary>
        /// All is the first member and therefore the default value of a SignalType.
        /// </summary>
        All,
        Close,
        Open
    }

    /// <summary>
    /// Типы проскальзывания при разработке в метатрейдер
    /// </summary>
    public enum SlippageTypes
    {
        /// <summary>
        /// Chooses whether slippage counts as a percent of price or as an absolute amount in
        /// rubles.
        /// </summary>
        [Description("Проценты")]
        Percents,

        [Description("Рубли")]
        Rubles,
        [Description("Проценты")] Percent = Percents,
        [Description("Проценты")] Percentage = Percents,
        [Description("Рубли")] POINTS = Rubles
    }

    /// <summary>
    /// Фигуры для точек на карте
    /// </summary>
    public enum PointFigure
    {
        /// <summary>
        /// The shapes for points on the chart, from markers and lines to arrows and bars.
        /// </summary>
        Circle,
        Square,
        HorizontalLine,
        VerticalLine,
        Up,
        Down,
        Left,
        Right,
        Bar
    }

    public enum LineStyles
    {
        /// <summary>
        /// Undefined is last, so it never becomes the default value. Solid, at 0, is the default.
        /// </summary>
        Solid,
        DashBig,
        DashSmall,
        Dot,
        Undefined
    }

    /// <summary>
    /// Inner System Sounds
    /// </summary>
    public enum InnerSystemSounds
    {
        /// <summary>
        /// The member names match the Windows system sound names, and the Russian labels are for
        /// display.
        /// </summary>
        [Description("Внимание")]
        [EnumDescription("Внимание", null)]
        Asterisk,

        [Description("Сирена")]
        [EnumDescription("Сирена", null)]
        Beep,

        [Description("Восклицание")]
        [EnumDescription("Восклицание", null)]
        Exclamation,

        [Description("Стоп")]
        [EnumDescription("Стоп", null)]
        Hand,

        [Description("Вопрос")]
        [EnumDescription("Вопрос", null)]
        Question
    }

    /// <summary>
    /// Chooses whether a position change is applied in full or in part.
    /// </summary>
    public enum PositionChangeMode
    {
        [Description("полное")]
        [EnumDescription("полное", null)]
        Full,

        [Description("частичное")]
        [EnumDescription("частичное", null)]
        Partial
    }

    #endregion

}
