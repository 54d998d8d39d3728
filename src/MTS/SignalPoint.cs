/*
 * Represents one trading signal of a strategy and the life of the order it produces: the requested
 * action and size, the prices, the current execution state, and the position, profit and equity
 * figures attached to it. Static action sets classify AvailableActions values, and a static table
 * caches each action's description text for display. The state changes through transition methods
 * such as Accepted, Updated or Cancelled, most of which keep certain current states. The
 * OperationState setter routes into those methods and ignores every change once the state is
 * Fullfilled. The point also serializes itself field by field, copies itself, fills a data row and
 * exposes EQUITY as its numeric value.
 */
using SELRABEX.Common.DataStructures;
using Core.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TA.Script;

namespace MTS
{
    public class SignalPoint : DataPoint, IArrowPoint, IDataRow, TA.ISignalInfo
    {
        public static ReadOnlyCollection<AvailableActions> EnterLongActions = new ReadOnlyCollection<AvailableActions>(new AvailableActions[] { 
            AvailableActions.EnterLong, 
            AvailableActions.EnterLongLimit, 
            AvailableActions.EnterLongStop });

        public static ReadOnlyCollection<AvailableActions> EnterShortActions = new ReadOnlyCollection<AvailableActions>(new AvailableActions[]{
            AvailableActions.EnterShort,
            AvailableActions.EnterShortLimit,
            AvailableActions.EnterShortStop});

        public static ReadOnlyCollection<AvailableActions> SlippageActions = new ReadOnlyCollection<AvailableActions>(new AvailableActions[] { AvailableActions.EnterLong, AvailableActions.EnterShort, AvailableActions.ExitLong, AvailableActions.ExitShort, AvailableActions.ExitLongShort });
        /// <summary>
        /// EnterActions also counts the two limit and stop reversal actions as entries. The plain
        /// ReverseLongShort and ReverseShortLong are in none of the enter or exit sets.
        /// </summary>
        public static ReadOnlyCollection<AvailableActions> EnterActions = new ReadOnlyCollection<AvailableActions>(new AvailableActions[] { AvailableActions.EnterLong, AvailableActions.EnterLongLimit, AvailableActions.EnterLongStop, AvailableActions.EnterShort, AvailableActions.EnterShortLimit, AvailableActions.EnterShortStop,   AvailableActions.ReversShortLongLimit, AvailableActions.ReversShortLongStop });
        public static ReadOnlyCollection<AvailableActions> ExitActions = new ReadOnlyCollection<AvailableActions>(new AvailableActions[] { AvailableActions.ExitLong, AvailableActions.ExitLongLimit, AvailableActions.ExitShort, AvailableActions.ExitShortLimit, AvailableActions.ExitLongShort, AvailableActions.ExitStock, AvailableActions.ExitFuture, AvailableActions.ExitStop });
        /// <summary>
        /// ExitStock, ExitFuture and ExitStop appear both here and in ExitActions, which lets
        /// KillActiveOrderActions remove them.
        /// </summary>
        public static ReadOnlyCollection<AvailableActions> StopActions = new ReadOnlyCollection<AvailableActions>(new[] { AvailableActions.ExitStock, AvailableActions.ExitFuture, AvailableActions.ExitStop, AvailableActions.TrailingStop, AvailableActions.StopLossTakeProfit });
        public static ReadOnlyCollection<AvailableActions> ReverseActions = new ReadOnlyCollection<AvailableActions>(new[] { AvailableActions.ReverseLongShort, AvailableActions.ReverseShortLong });
        /// <summary>
        /// ActionName and ActionTypeName use this set to decide whether ActionSuperType replaces
        /// ActionType for display.
        /// </summary>
        public static ReadOnlyCollection<AvailableActions> SuperTypeActions = new ReadOnlyCollection<AvailableActions>(new[] { AvailableActions.ReverseLongShort, AvailableActions.ReverseShortLong, AvailableActions.ReversShortLongLimit, AvailableActions.ReversShortLongStop });
        public static ReadOnlyCollection<AvailableActions> EnterStopActions = new ReadOnlyCollection<AvailableActions>(new[] { AvailableActions.EnterLongStop, AvailableActions.EnterShortStop });
        public static ReadOnlyCollection<AvailableActions> EnterLimitActions = new ReadOnlyCollection<AvailableActions>(new[] { AvailableActions.EnterLongLimit, AvailableActions.EnterShortLimit });
        public static ReadOnlyCollection<AvailableActions> ExitLimitActions = new ReadOnlyCollection<AvailableActions>(new[] { AvailableActions.ExitLongLimit, AvailableActions.ExitShortLimit });

        /// <summary>
        /// Static initializers run in textual order, so this must stay declared after the lists it
        /// reads. It evaluates to ExitLong, ExitShort and ExitLongShort: ExitActions minus the
        /// three stop exits and the two limit exits.
        /// </summary>
        public static ReadOnlyCollection<AvailableActions> KillActiveOrderActions = ExitActions.Except(StopActions).Except(ExitLimitActions).ToList().AsReadOnly();
        /// <summary>
        /// The static constructor fills this table with one entry per enum value, so ActionName
        /// lookups find every defined AvailableActions value.
        /// </summary>
        private static Dictionary<AvailableActions, string> AvailableActionNames = new Dictionary<AvailableActions, string>();

        /// <summary>
        /// Хеш-код формируется из объекта стратегии и идентификатора сигнала (которые однозначно задают сигнал в пределах всего хранилища)
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Two points of the same strategy and SignalID hash alike even if every other field
            // differs. With no strategy attached, the strategy part is 0. For example, MTSID 7 and
            // SignalID 3 give 7 + 23 * 3 = 76, because int.GetHashCode returns the value itself.
            int stratHash = MTS != null ? MTS.MTSID : 0;
            return stratHash.GetHashCode() + 23 * SignalID.GetHashCode();
        }

        static SignalPoint()
        {
            // Runs once at type load after the static field initializers. It stores each action's
            // description text so display code can read names from the table.
            foreach (AvailableActions a in Enum.GetValues(typeof(AvailableActions)))
            {
                string nameDescription = a.GetEnumDescriptionAttribute().Text;
                AvailableActionNames[a] = nameDescription;
            }
        }

        #region Поля

        /// <summary>
        /// Ссылка на объект расчета стратегии
        /// </summary>
        private IWorkerReport _MTS;
        /// <summary>
        /// Наименование стратегии
        /// </summary>
        public string _strategyName;
        /// <summary>
        /// Идентификатор стратегии
        /// </summary>
        public int _strategyID;
        /// <summary>
        /// Идентификатор сигнала
        /// </summary>
        private int _SignalID;
        /// <summary>
        /// Идентификатор базового сигнала
        /// </summary>
        private int _ParentSignalID;

        /// <summary>
        /// Размер операции
        /// </summary>
        private int _OperationSize;
        /// <summary>
        /// Результат выполнения операции
        /// </summary>
        private enumOperationState _operationState;

        /// <summary>
        /// Прибыль/Убыток
        /// </summary>
        private double _ProfitLoss;
        /// <summary>
        /// Максимальная просадка
        /// </summary>
        private double _DrawDown;

        private double _drawingPrice;

        private double _reservePrice;
        #endregion

        #region Свойства

        /// <summary>
        /// Ссылка на объект расчета стратегии
        /// </summary>
        public IWorkerReport MTS
        {
            get { return _MTS; }
            // Assignment goes through SetMTS, which stores the new reference only when it differs.
            set { SetMTS(value, ""); }
        }

        public void SetMTS(IWorkerReport value, string where)
        {
            // Replacing the strategy changes what StrategyName, StrategyID, IDFI and the other
            // MTS-backed properties return, since they read through this reference.
            if (!ReferenceEquals(_MTS , value))
            {
                _MTS = value;
            }
        }

        /// <summary>
        /// Ссылка на элемент образующий точку на графике устанавливаемая подсистемой отображения графика при прорисовке барного сигнала
        /// </summary>
        public SignalPoint Signal
        {
            // Returns the point itself, so code asking for the element behind a chart point gets
            // this same object.
            get { return this; }
        }

        /// <summary>
        /// Текст сигнала
        /// </summary>
        public string SignalTextComment { get; internal set; }

        public bool OrderCancelledNotified { get; internal set; }
        
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Наименование стратегии
        /// </summary>
        public string StrategyName
        {
            // An attached strategy always wins. The stored name is returned only when MTS is null,
            // as after deserializing into a fresh point, because Deserialize fills _strategyName
            // but never sets MTS.
            get { return MTS != null ? MTS.StrategyName : _strategyName; }
            set { _strategyName = value; }
        }

        /// <summary>
        /// Счет инструмента по которому формируется сигнал (для обработки при реальной торговли)
        /// </summary>
        public string Portfolio
        {
            get
            {
                // Needs MTS to be attached; unlike StrategyName there is no stored fallback. The
                // same holds for SymbolObject and NameMarketBoard.
                return MTS.Account;
            }
        }

        /// <summary>
        /// Имя базового инструмента по которому формируется сигнал (для обработки при реальной торговли)
        /// </summary>
        public string SymbolObject
        {
            get
            {
                return MTS.TradingSecurity.SymbolObject;
            }
        }

        /// <summary>
        /// Код класса базового инструмента по которому формируется сигнал (для обработки при реальной торговли)
        /// </summary>
        public string NameMarketBoard
        {
            get
            {
                return MTS.TradingSecurity.NameMarketBoard;
            }
        }

        /// <summary>
        /// Дата и время сигнала
        /// </summary>
        public string SignalTime
        {
            // DateTime here is the inherited point time, not the System type. In a .NET custom
            // format, '/' becomes the current culture's date separator, so the output depends on
            // culture; the year has two digits and the clock is 24-hour.
            get { return DateTime.ToString("dd/MM/yy HH:mm:ss"); }
        }

        /// <summary>
        /// Дата и время операции
        /// </summary>
        public DateTime OperationTime { get; set; }

        /// <summary>
        /// Идентификатор МТС
        /// </summary>
        [Description("Идентификатор МТС")]
        public int StrategyID
        {
            // Same fallback rule as StrategyName: an attached MTS overrides the stored
            // _strategyID.
            get { return MTS != null ? MTS.MTSID : _strategyID; }
            set { _strategyID = value; }
        }

        /// <summary>
        /// Идентификатор сигнала
        /// </summary>
        [Description("Идентификатор сигнала")]
        public int SignalID
        {
            get { return _SignalID; }
            set { SetSignaID(value); }
        }

        private void SetSignaID(int value)
        {
            if (_SignalID != value)
            {
                _SignalID = value;
            }
        }

        /// <summary>
        /// id сигнала (в контексте данного объекта Signal id равен SignalID)
        /// </summary>
        public int SID
        {
            get { return SignalID; }
        }

        /// <summary>
        /// Идентификатор базового сигнала
        /// </summary>
        [Description("Идентификатор базового сигнала")]
        public int ParentSignalID
        {
            get { return _ParentSignalID; }
            set { SetParentSignalID(value); }
        }

        private void SetParentSignalID(int value)
        {
            _ParentSignalID = value;
        }

        /// <summary>
        /// Код торгуемого инструмента
        /// </summary>
        [Description("Торгуемый инструмент")]
        public int IDFI
        {
            // Returns 0 when no strategy is attached instead of reading the trading security.
            get { return MTS != null ? MTS.TradingSecurity.IdFI : 0; }
        }

        /// <summary>
        /// Направление заявки
        /// </summary>
        [Description("Направление заявки")]
        public enumOrderType OrderType { get; set; }
        public string OrderTypeName
        {
            get
            {
                var d = OrderType.GetDescriptionAttribute();
                return d.Description;
            }
        }

        /// <summary>
        /// Действие
        /// </summary>
        [Description("Тип действия")]
        public AvailableActions ActionType { get; set; }
        public AvailableActions ActionSuperType { get; set; }

        public string ActionName
        {
            get
            {
                // A super type is shown only when it is one of the reversal actions in
                // SuperTypeActions, otherwise the base ActionType name is used. For example,
                // ActionType EnterLong with ActionSuperType ReverseShortLong displays the
                // reversal's name.
                if (SuperTypeActions.Contains(ActionSuperType))
                {
                    return AvailableActionNames[ActionSuperType];
                }
                return AvailableActionNames[ActionType];
            }
            set
            {
            }
        }

        public string ActionTypeName
        {
            get
            {
                // Same choice as ActionName, but the description is read from the enum attribute
                // on each call instead of from the cached table.
                if (SuperTypeActions.Contains(ActionSuperType))
                {
                    return ActionSuperType.GetDescriptionAttribute().Description;
                }
                return ActionType.GetDescriptionAttribute().Description;
            }
            set
            {

            }
        }
        /// <summary>
        /// Уровень цены при котором срабатывает условие формирования заявки
        /// </summary>
        [Description("Сигнальная цена")]
        public double SignalPrice { get; set; }

        /// <summary>
        /// Размер операции
        /// </summary>
        [Description("Объем операции")]
        public int OperationSize
        {
            get { return _OperationSize; }
            set { SetOperationSize(value); }
        }

        private void SetOperationSize(int value)
        {
            // Keeps the comment text in step with the size by rewriting every occurrence of the
            // old size followed by "шт". For example, changing 10 to 15 turns "Buy 10шт" into "Buy
            // 15шт". This must run before _OperationSize changes, because the old value is the
            // search key; a null or blank comment is left alone.
            if (!string.IsNullOrWhiteSpace(SignalTextComment))
            {
                SignalTextComment = SignalTextComment.Replace(_OperationSize.ToString() + "шт", value.ToString() + "шт");
            }

            _OperationSize = value;
        }

        /// <summary>
        /// Цена заявки
        /// </summary>
        [Description("Цена заявки")]
        public double OrderPrice { get; set; }

        /// <summary>
        /// Set only by KillOrders and never cleared, even when the kill call leaves the state
        /// unchanged.
        /// </summary>
        public bool WasKill { get; private set; }

        /// <summary>
        /// Результат выполнения операции
        /// </summary>
        public enumOperationState OperationState
        {
            get { return _operationState; }
            set { SetOperationState(value); }
        }
        private void SetOperationState(enumOperationState value)
        {
            // Assigning the current state again does nothing and does not touch LastUpdate.
            if (_operationState == value)
                return;

            // Fullfilled is final for this setter: later assignments change neither the state nor
            // LastUpdate.
            if (_operationState == enumOperationState.Fullfilled)
                return;

            // Listed states go through their transition method, which may keep the current state.
            // For example, assigning Accepted while Updated leaves Updated. Only states not listed
            // are stored directly.
            switch (value)
            {
                case enumOperationState.ChekNotifiedPlaceOrder:
                    Check4Orders();
                    break;
                case enumOperationState.CheckKillOrders:
                    KillOrders();
                    break;
                case enumOperationState.Accepted:
                    Accepted();
                    break;
                case enumOperationState.Cancelled:
                    Cancelled();
                    break;
                case enumOperationState.Fullfilled:
                    Fullfilled();
                    break;
                case enumOperationState.Ignored:
                    Ignored();
                    break;
                case enumOperationState.Rejected:
                    Rejected();
                    break;
                case enumOperationState.Updated:
                    Updated();
                    break;
                case enumOperationState.WaitExecution:
                    WaitExecution();
                    break;
                default:
                    _operationState = value;
                    break;
            }

            // The transition methods already stamp LastUpdate; this stamp also covers the default
            // branch.
            LastUpdate = DateTime.Now;
        }

        /// <summary>
        /// Результат выполнения операции
        /// </summary>
        [Description("Результат выполнения операции")]
        public String OperationResult
        {
            get { return OperationState.GetDescriptionAttribute().Description; }
        }

        /// <summary>
        /// Цена исполненения
        /// </summary>
        [Description("Цена исполненения")]
        public double OperationPrice { get; set; }

        /// <summary>
        /// Остаток
        /// </summary>
        [Description("Остаток")]
        public int OperationRest { get; set; }

        public int OperationExecuted
        {
            // Derived from size and rest, e.g. size 10 with rest 3 gives 7 executed.
            get { return OperationSize - OperationRest; }
        }

        /// <summary>
        /// Позиция
        /// </summary>
        [Description("Позиция")]
        public long CurrentPosition { get; set; }

        /// <summary>
        /// Средневзвешенная цена
        /// </summary>
        [Description("Средневзвешенная цена")]
        public double AveragePrice { get; set; }

        /// <summary>
        /// Комиссия по сделкам
        /// </summary>
        [Description("Комиссия по сделкам")]
        public double Commission { get; set; }

        /// <summary>
        /// Прибыль/Убыток
        /// </summary>
        [Description("Прибыль/Убыток")]
        public double ProfitLoss
        {
            get { return _ProfitLoss; }
            set { _ProfitLoss = value; }
        }

        /// <summary>
        /// Капитал
        /// </summary>
        [Description("Изменение капитала")]
        public double EQUITY { get; set; }

        /// <summary>
        /// Максимальная просадка
        /// </summary>
        [Description("Draw Down")]
        public double DrawDown
        {
            get { return _DrawDown; }
            set { SetDrawDown(value); }
        }

        private void SetDrawDown(double value)
        {
            if (!Equals(value, _DrawDown))
            {
                _DrawDown = value;
            }
        }

        /// <summary>
        /// Максимальный размер капитала
        /// </summary>    
        public double MaxEquity { get; set; }

        /// <summary>
        /// Максимальная просадка, задачей этого параметра является сбор максимального значения просадки на итоговых графиках
        /// </summary>
        public double MaxDrawDown { get; set; }

        /// <summary>
        /// Количество сделок
        /// </summary>
        public int TradesCount { get; set; }

        /// <summary>
        /// Время входа в позицию
        /// </summary>
        public DateTime EnterTime { get; set; }

        /// <summary>
        /// Время выхода из позиции
        /// </summary>
        public DateTime ExitTime { get; set; }

        #endregion

        #region IBinarySerializable Members

        public override void Serialize(SELRABEX.Common.Helpers.BinaryWriterNullable writer, SELRABEX.Common.Helpers.EntityType typeId)
        {
            // Field order here must match Deserialize exactly. StrategyID and StrategyName are
            // written through their getters, so an attached strategy's values are persisted.
            // ActionSuperType, DrawingPrice, ReservePrice, SignalTextComment, PriceAdditional and
            // WasKill are not part of the stream.
            writer.Write(StrategyID);
            writer.Write(StrategyName);
            writer.Write(DateTime);
            writer.Write(OperationTime);
            writer.Write(SignalID);
            writer.Write(ParentSignalID);
            writer.Write((Int32)OrderType);
            writer.Write((Int32)ActionType);
            writer.Write(SignalPrice);
            writer.Write(OperationSize);
            // The raw field is written, matching the direct field read in Deserialize.
            writer.Write((Int32)_operationState);
            writer.Write(OrderPrice);
            writer.Write(OperationPrice);
            writer.Write(OperationRest);
            writer.Write(CurrentPosition);
            writer.Write(AveragePrice);
            writer.Write(Commission);
            writer.Write(ProfitLoss);
            writer.Write(EQUITY);
            // LastUpdate is stored as its raw tick count.
            writer.Write(LastUpdate.Ticks);
            writer.Write(TradesCount);
            writer.Write(DrawDown);
            writer.Write(MaxEquity);
            writer.Write(MaxDrawDown);
            writer.Write(EnterTime);
            writer.Write(ExitTime);
        }

        public override void Deserialize(SELRABEX.Common.Helpers.BinaryReaderNullable reader, SELRABEX.Common.Helpers.EntityType typeId)
        {
            _strategyID = reader.ReadInt32();
            _strategyName = reader.ReadString();
            DateTime = reader.ReadDateTime();
            // Identity is derived from the restored time instead of being read from the stream.
            Identity = SecondsFromDateTime(DateTime);
            OperationTime = reader.ReadDateTime();
            SignalID = reader.ReadInt32();
            ParentSignalID = reader.ReadInt32();
            OrderType = (enumOrderType)reader.ReadInt32();
            ActionType = (AvailableActions)reader.ReadInt32();
            SignalPrice = reader.ReadDouble();
            // On a freshly constructed point SignalTextComment is still empty, so the setter's
            // comment rewrite does nothing here.
            OperationSize = reader.ReadInt32();

            // Assigned to the field directly, so the transition rules in SetOperationState cannot
            // alter or refuse the stored state.
            _operationState = (enumOperationState)reader.ReadInt32();
            
            OrderPrice = reader.ReadDouble();
            OperationPrice = reader.ReadDouble();
            OperationRest = reader.ReadInt32();
            CurrentPosition = reader.ReadInt64();
            AveragePrice = reader.ReadDouble();
            Commission = reader.ReadDouble();
            ProfitLoss = reader.ReadDouble();
            EQUITY = reader.ReadDouble();
            long ticks = reader.ReadInt64();
            // Only the tick count was saved, so the restored value has DateTimeKind.Unspecified
            // whatever kind it had before.
            LastUpdate = new DateTime(ticks);
            TradesCount = reader.ReadInt32();
            DrawDown = reader.ReadDouble();
            MaxEquity = reader.ReadDouble();
            MaxDrawDown = reader.ReadDouble();
            EnterTime = reader.ReadDateTime();
            ExitTime = reader.ReadDateTime();
        }
        #endregion

        public SignalPoint()
        {
            // Every constructor chains here first, so each point starts with LastUpdate at the
            // local construction time.
            LastUpdate = DateTime.Now;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SignalPoint(int newSignalId, IWorkerReport mts, enumOrderType orderType,
                    AvailableActions action, double signalPrice, int size, long pos, string where)
            :this()
        {
            // Reads mts.MTSID directly, so mts must not be null. The stored ID serves as the
            // fallback if MTS is later detached.
            _strategyID = mts.MTSID;
            SignalID = newSignalId;
                
            SetMTS(mts, where);

            OrderType = orderType;
            ActionType = action;
            SignalPrice = signalPrice;
            OperationSize = size;
            // A new signal has nothing executed yet: rest equals size, so OperationExecuted is 0.
            OperationRest = size;
            CurrentPosition = pos;
            AveragePrice = 0;
            OperationPrice = 0;
            ProfitLoss = 0;
            Commission = 0;
            EQUITY = 0;
            // Written to the field, so the setter's transition logic is bypassed.
            _operationState = default(enumOperationState);
            TradesCount = 0;
            EnterTime = DateTime.MaxValue;
            ExitTime = DateTime.MinValue;
        }

        /// <summary>
        /// Конструктор копии
        /// </summary>
        public SignalPoint(SignalPoint point, string where)
            : this()
        {
            DateTime = point.DateTime;
            Identity = point.Identity;
            // The strategy ID is taken from the attached strategy, or from the stored value when none is attached.
            _strategyID = point.StrategyID;
            // The field is copied rather than the property, but MTS is copied too, so the copy
            // still reports the same StrategyName as the source.
            _strategyName = point._strategyName;
            SignalID = point.SignalID;
            ParentSignalID = point.ParentSignalID;
            OperationTime = point.OperationTime;
            SetMTS(point.MTS, where);
            OrderType = point.OrderType;
            ActionType = point.ActionType;
            ActionSuperType = point.ActionSuperType;
            SignalPrice = point.SignalPrice;
            // OperationSize is set while SignalTextComment is still empty, so no rewrite happens;
            // the source comment is copied verbatim at the end.
            OperationSize = point.OperationSize;
            OperationRest = point.OperationRest;
            CurrentPosition = point.CurrentPosition;
            AveragePrice = point.AveragePrice;
            OperationPrice = point.OperationPrice;
            ProfitLoss = point.ProfitLoss;
            Commission = point.Commission;
            EQUITY = point.EQUITY;
            // The source state is copied raw, bypassing SetOperationState, so even Fullfilled or
            // Rejected carries over unchanged. LastUpdate, WasKill, OrderCancelledNotified and
            // PriceAdditional are not copied and keep their constructor values.
            _operationState = point.OperationState;
            TradesCount = point.TradesCount;
            DrawDown = point.DrawDown;
            MaxEquity = point.MaxEquity;
            MaxDrawDown = point.MaxDrawDown;
            EnterTime = point.EnterTime;
            ExitTime = point.ExitTime;
            DrawingPrice = point.DrawingPrice;
            OrderPrice = point.OrderPrice;
            ReservePrice = point.ReservePrice;
            SignalTextComment = point.SignalTextComment;
        }

        public override DataPoint Copy()
        {
            // Field-by-field copy through the copy constructor; the MTS reference is shared with
            // the source, not cloned.
            return new SignalPoint(this, "Copy");
        }

        public override string ToString()
        {
            // ActionName is used here, so a reversal super type shows in place of the base action.
            return String.Format("StrategyID={0}; SignalID={1}; State={2}; OperationPrice={3}; LastUpdate={4}; Action={5}",
                StrategyID, SignalID, OperationState.GetDescriptionAttribute().Description, OperationPrice, LastUpdate, ActionName);
        }
        public long GetID()
        {
            // Widens SignalID to long; unlike GetHashCode, the strategy is not part of this ID.
            return SignalID;
        }


        #region IArrowPoint Members

        public bool IsStatusFilled
        {
            // Both flags depend on membership in SignalProcessor's state sets. IsStatusTerminal is
            // true for any state not listed there as non-terminal.
            get { return SignalProcessor.FilledStates.Contains(OperationState); }
        }
        public bool IsStatusTerminal
        {
            get { return SignalProcessor.NonTerminalStatuses.Contains(OperationState) == false; }
        }

        public bool Filled
        {
            // Here Filled means the action is an entry action, not that the order executed;
            // IsStatusFilled reports execution.
            get { return EnterActions.Contains(ActionType); }
        }

        public bool Up
        {
            get { return OrderType == enumOrderType.Up; }
        }

        public double? PriceAdditional { get; set; }

        public double PriceOfSignal
        {
            get { return SignalPrice; }
        }

        public double PriceOfOrder
        {
            get { return OrderPrice; }
        }

        public double PriceOfTrade
        {
            get { return OperationPrice; }
        }

        public int SizeOfOrder
        {
            get { return OperationSize; }
        }

        public string Text
        {
            get { return ""; }
        }

        public double DrawingPrice
        {
            get { return _drawingPrice; }
            set { _drawingPrice = value; }
        }
        #endregion

        #region IDataPoint Members

        public static implicit operator double(SignalPoint value)
        {
            // The conversion dereferences value, so a null SignalPoint cannot be converted. It
            // yields EQUITY, the same number as AsValue.
            return value.EQUITY;
        }

        public override double AsValue { get { return EQUITY; } }

        public override double this[string stream]
        {
            get { return GetValueOfStream(stream); }
        }

        private double GetValueOfStream(string stream)
        {
            // Only the stream names "DD" and "PL" are known, and the match is case-sensitive. Any
            // other name, including null, gives NaN.
            switch (stream)
            {
                case "DD":
                    return DrawDown;
                case "PL":
                    return ProfitLoss;
            }
            return Double.NaN;
        }
        #endregion

        public double ReservePrice
        {
            get { return _reservePrice; }
            set { _reservePrice = value; }
        }

        public void Rejected()
        {
            // Overwrites any state, even Fullfilled, when called directly; only the OperationState
            // setter blocks it after Fullfilled.
            _operationState = enumOperationState.Rejected;
            LastUpdate = DateTime.Now;
        }

        public void Accepted()
        {
            // An Updated or Fullfilled point keeps its state, but LastUpdate is stamped in every
            // case.
            if (_operationState != enumOperationState.Updated && _operationState != enumOperationState.Fullfilled)
                _operationState = enumOperationState.Accepted;

            LastUpdate = DateTime.Now;
        }

        public void Updated()
        {
            // Only Fullfilled blocks this, so Updated may replace Cancelled, Rejected or Ignored.
            if (_operationState != enumOperationState.Fullfilled)
                _operationState = enumOperationState.Updated;

            LastUpdate = DateTime.Now;
        }

        public void Fullfilled()
        {
            // Overwrites any state. After this, the OperationState setter ignores all further
            // assignments.
            _operationState = enumOperationState.Fullfilled;
            LastUpdate = DateTime.Now;
        }

        public void WaitExecution()
        {
            // A pending CheckKillOrders is not replaced by WaitExecution, and neither is
            // Fullfilled.
            if (_operationState != enumOperationState.Fullfilled && _operationState != enumOperationState.CheckKillOrders)
                _operationState = enumOperationState.WaitExecution;

            LastUpdate = DateTime.Now;
        }

        public void Cancelled()
        {
            // Fullfilled, Rejected and Ignored are kept. For example, cancelling a Rejected point
            // only stamps LastUpdate.
            if (_operationState != enumOperationState.Fullfilled && _operationState != enumOperationState.Rejected && _operationState != enumOperationState.Ignored)
                _operationState = enumOperationState.Cancelled;

            LastUpdate = DateTime.Now;
        }

        public void KillOrders()
        {
            // WasKill is set even when the state is kept. For example, a Cancelled point stays
            // Cancelled, but WasKill becomes true.
            if (_operationState != enumOperationState.Fullfilled && _operationState != enumOperationState.Cancelled && _operationState != enumOperationState.Rejected && _operationState != enumOperationState.Ignored)
                _operationState = enumOperationState.CheckKillOrders;

            WasKill = true;
            LastUpdate = DateTime.Now;
        }

        public void Check4Orders()
        {
            // Kept in the same states as KillOrders, plus CheckKillOrders itself, so a place-order
            // check never replaces a pending kill.
            if (_operationState != enumOperationState.Fullfilled && _operationState != enumOperationState.Cancelled && _operationState != enumOperationState.Rejected && _operationState != enumOperationState.Ignored && _operationState != enumOperationState.CheckKillOrders)
                _operationState = enumOperationState.ChekNotifiedPlaceOrder;

            LastUpdate = DateTime.Now;
        }

        public void Ignored()
        {
            // Like Rejected, this overwrites any state when called directly.
            _operationState = enumOperationState.Ignored;
            LastUpdate = DateTime.Now;
        }

        public void PopulateRow(DataRow row)
        {
            // The row must already contain every one of these columns, because the DataRow indexer
            // throws for an unknown column name. MTS and Signal store object references, and
            // Signal is this point itself.
            row["StrategyName"] = StrategyName;
            row["OrderTypeName"] = OrderTypeName;
            row["ActionName"] = ActionName;
            row["OperationSize"] = OperationSize;
            row["OperationExecuted"] = OperationExecuted;
            row["OperationPrice"] = OperationPrice;
            row["OperationResult"] = OperationResult;
            row["SID"] = SID;
            row["MTS"] = MTS;
            row["Signal"] = Signal;
            row["StrategyID"] = StrategyID;
            row["SignalPrice"] = SignalPrice;
            row["SignalTime"] = SignalTime;
            row["CurrentPosition"] = CurrentPosition;
            row["OrderPrice"] = OrderPrice;
        }

        /// <summary>
        /// Reflects only the current state, so it turns false if a later Updated replaces
        /// Cancelled.
        /// </summary>
        public bool OrderCancelled { get { return OperationState == enumOperationState.Cancelled; } }


        /// <summary>
        /// Explicit interface member returning the inherited point time; it is reachable only
        /// through an ISignalInfo reference.
        /// </summary>
        DateTime TA.ISignalInfo.DateTime
        {
            get { return DateTime; }
        }
    }
}
