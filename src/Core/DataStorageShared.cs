/*
 * Holds the client's shared reference and account data in static dictionaries and indexed lists,
 * and keeps them current from batches of serialized entities. UpdateTables is the single write
 * path: it runs under the global Locker, tracks each table's loaded version, routes every element
 * to its store by entity type, and raises OnTableLoaded for each changed table once the lock is
 * released. LoadDatabaseData fills the stores from local .db files at startup, and SaveDBData
 * writes them back. Many read helpers then chain these stores together, for example instrument id
 * to object to object type to object group. The ClientPersonalMessage updates are also buffered
 * for the GUI, which drains them through TryGetUpdatesForGUI.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

// ReSharper disable InconsistentNaming

namespace Core
{

    /// <summary>
    /// Exposes nearly everything through static members. The one private instance, Instance, only
    /// carries the GUI update buffer and the set of entity types that feed it, and its constructor
    /// is where the table parameter map is filled.
    /// </summary>
    public class DataStorageShared
    {
        /// <summary>
        /// Raised by TableLoaded. UpdateTables calls it once per changed entity type after the lock
        /// is released, and only when its generateEvent argument is true.
        /// </summary>
        public static event Action<EntityType> OnTableLoaded;
        /// <summary>
        /// Raised inside UpdateTables while Locker is still held, once for each FinInfoExt element.
        /// It passes the entity that ended up stored, which may be the older one if the incoming
        /// version was not newer. Handlers therefore run on the updating thread, and they hold up
        /// every other Locker user until they return.
        /// </summary>
        public static event Action<FinInfoExtEntity> OnFinInfoExt;

        /// <summary>
        /// Composite key of object id and market board, used by IdFIs to map a pair such as
        /// (object, board) to an instrument id. The implicit conversions let instruments, orders
        /// and operations be passed directly wherever a key is expected.
        /// </summary>
        public struct IdFiKey : IEquatable<IdFiKey>
        {
            public readonly int IdObject;

            public readonly MarketBoardType MarketBoardType;

            public IdFiKey(int idObject, MarketBoardType marketBoardType)
            {
                IdObject = idObject;
                MarketBoardType = marketBoardType;
            }

            /// <summary>
            /// Defers to ValueType.Equals, which compares the two fields of a boxed IdFiKey. The
            /// typed Equals below is the overload that dictionary lookups use through IEquatable.
            /// </summary>
            public override bool Equals(object obj) { return base.Equals(obj); }
            /// <summary>
            /// The shift binds tighter than the XOR, so the board value is moved into the upper
            /// bits before mixing. For example, IdObject 5 with a board whose numeric value is 3
            /// gives 5 ^ (3 &lt;&lt; 16) = 5 ^ 196608 = 196613.
            /// </summary>
            public override int GetHashCode() { return IdObject ^ (int)MarketBoardType << 16; }
            public bool Equals(IdFiKey other)
            {
                return IdObject == other.IdObject && MarketBoardType == other.MarketBoardType;
            }

            /// <summary>
            /// An int converts to a key whose board is the enum value 0. Such a key matches an
            /// IdFIs entry only if an instrument was registered with that board value.
            /// </summary>
            public static implicit operator IdFiKey(int id) { return new IdFiKey(id, 0); }
            /// <summary>
            /// This conversion is used when UpdateTables registers an instrument in IdFIs through
            /// GetOrAdd(fiEntity, ...). The key comes from the instrument's own IdObject and
            /// IdMarketBoard.
            /// </summary>
            public static implicit operator IdFiKey(FinInstrumentEntity instr)
            {
                return new IdFiKey(instr.IdObject, instr.IdMarketBoard);
            }
            /// <summary>
            /// This conversion lets GetPriceStep(ClientOrderEntity) resolve the order's instrument
            /// id through GetIdFI(IdFiKey).
            /// </summary>
            public static implicit operator IdFiKey(ClientOrderEntity order) { return new IdFiKey(order.IdObject, order.IdMarketBoard); }
            public static implicit operator IdFiKey(ClientOperationEntity oper)
            {
                return new IdFiKey(oper.IdObject, oper.IdMarketBoard);
            }
        }
        /// <summary>
        /// Ключ для ClientGTSubAccount и позиций. Поле Razdel отбрасывается, потому что оно нулевой для всех записей экзотических разделов. Если для разного вида торгов будет совпадать сочетание IdRazdelGroup-IdSubAccount, то надо делать иначе.
        /// </summary>
        public struct ClientGTKey : IEquatable<ClientGTKey>
        {
            public readonly int IdSubAccount;

            public readonly RazdelGroupType RazdelGroupType;

            public ClientGTKey(int idSubAccount, RazdelGroupType razdelGroupType)
            {
                IdSubAccount    = idSubAccount;
                RazdelGroupType = razdelGroupType;
            }

            public override bool Equals(object obj) { return Equals((ClientGTKey)obj); }
            /// <summary>
            /// The razdel group is shifted by 24 bits before the XOR with the sub-account id.
            /// Sub-account 10 in group 2 thus hashes to 10 ^ (2 &lt;&lt; 24) = 10 ^ 33554432 =
            /// 33554442.
            /// </summary>
            public override int GetHashCode() { return IdSubAccount ^ (int)RazdelGroupType << 24; }
            public bool Equals(ClientGTKey other)
            {
                return IdSubAccount == other.IdSubAccount && RazdelGroupType == other.RazdelGroupType;
            }

            /// <summary>
            /// A GT sub-account entity converts straight to its key. UpdateTables uses this to
            /// index ClientGTSubAccount by the entity itself.
            /// </summary>
            public static implicit operator ClientGTKey(ClientGTSubAccountEntity clientGt)
            {
                return new ClientGTKey(clientGt.IdSubAccount, clientGt.IdRazdelGroup);
            }
            public static implicit operator ClientGTKey(ClientSubAccPositionEntity pos)
            {
                // A position carries only IdRazdel, so the group is found through the primary
                // index of SubAccountRazdels. When no razdel is loaded for that id, a placeholder
                // with RazdelGroupType.None is used. The key then matches only entries stored
                // under group None.
                SubAccountRazdelEntity razdel = SubAccountRazdels.Primary[pos.IdRazdel] ?? new SubAccountRazdelEntity{ IdRazdelGroup = RazdelGroupType.None };
                return new ClientGTKey(pos.IdSubAccount, razdel.IdRazdelGroup);
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so this constructor runs before the static
        /// fields declared further down get their initial values. It must therefore touch only
        /// TableParamsDictionary, which has no initializer of its own, and the instance fields.
        /// </summary>
        private static readonly DataStorageShared Instance  = new DataStorageShared();
        #region public static fields

        /// <summary>
        /// Глобальный объект-маркировщик для операций с шаред-хранилищем
        /// </summary>
        public static object Locker = new object();

        /// <summary>
        /// Все клиентские счета
        /// </summary>
        public static ConcurrentDictionaryEx<int, ClientAccountEntity> ClientAccounts = new ConcurrentDictionaryEx<int, ClientAccountEntity>();

        /// <summary>
        /// Счета, участвующие ТОЛЬКО в микроинвестах
        /// </summary>
        private static HashSet<int> _microinvestAccounts = new HashSet<int>();

        /// <summary>
        /// Все Клиентские разделы
        /// </summary>
        public static ConcurrentDictionaryEx<int, ClientSubAccountEntity> ClientSubAccount = new ConcurrentDictionaryEx<int, ClientSubAccountEntity>();

        /// <summary>
        /// Финансовая информация по инструментам
        /// </summary>
        public static ConcurrentDictionaryEx<int, FinInfoExtEntity> FinInfoExt = new ConcurrentDictionaryEx<int, FinInfoExtEntity>();

        /// <summary>
        /// Словарь параметров таблиц сохраняемых между сессиями в локальной БД
        /// </summary>
        public static ConcurrentDictionaryEx<EntityType, TableParams> TableParamsDictionary;

        /// <summary>
        /// Словарь параметров таблиц, которые обновляются по требованию. Загружаются путем явного запроса от ядра к Node и записа от Node Server к ядру
        /// </summary>
        public static ConcurrentDictionaryEx<EntityType, TableParams> DelayedTableParamsDictionary    = new ConcurrentDictionaryEx<EntityType, TableParams>();
        /// <summary>
        /// Entity types whose incoming records are copied into _updatesForGui by CopyListToUpdates.
        /// The constructor adds only ClientPersonalMessage to it.
        /// </summary>
        private readonly HashSet<EntityType> _updatingEntities = new HashSet<EntityType>();

        /// <summary>
        /// Доступные объекты
        /// </summary>
        public static readonly ConcurrentDictionaryEx<int, ObjectEntity> Objects = new ConcurrentDictionaryEx<int, ObjectEntity>();

        /// <summary>
        /// Доступные объекты по ISIN
        /// </summary>
        public static readonly ConcurrentDictionary<string, ObjectEntity> ObjectsByISIN = new ConcurrentDictionary<string, ObjectEntity>();

        /// <summary>
        /// Доступные объекты по символу объекта
        /// </summary>
        public static readonly ConcurrentDictionary<string, ObjectEntity> ObjectsBySymbolObject = new ConcurrentDictionary<string, ObjectEntity>();

        /// <summary>
        /// Персональные сообщения клиенту
        /// </summary>
        public static ConcurrentDictionaryEx<int, ClientPersonalMessageEntity> PersonalMessages = new ConcurrentDictionaryEx<int, ClientPersonalMessageEntity>();

        /// <summary>
        /// Связь idFIBalance с idObject с массивом связанных entityIdObject для их быстрого поиска
        /// </summary>
        public static ConcurrentDictionaryEx<int, HashSet<int>> ObjectsForBalanceIdFI = new ConcurrentDictionaryEx<int, HashSet<int>>();

        /// <summary>
        /// Финансовые инструменты, идентификатор вычисляется как IdMarketBoard+IdObject
        /// </summary>
        public static ConcurrentDictionaryEx<int, FinInstrumentEntity> FinInstruments = new ConcurrentDictionaryEx<int, FinInstrumentEntity>();

        /// <summary>
        /// Торговые режимы
        /// </summary>
        public static ConcurrentDictionaryEx<MarketBoardType, MarketBoardEntity> MarketBoards = new ConcurrentDictionaryEx<MarketBoardType, MarketBoardEntity>();

        /// <summary>
        /// Торговые режимы по универсальному коду
        /// </summary>
        public static readonly ConcurrentDictionary<string, MarketBoardEntity> UniversalMarketBoards = new ConcurrentDictionary<string, MarketBoardEntity>();


        /// <summary>
        /// Типы рынка
        /// </summary>
        public static ConcurrentDictionaryEx<MarketType, MarketEntity> Markets = new ConcurrentDictionaryEx<MarketType, MarketEntity>();

        /// <summary>
        /// Все биржи
        /// </summary>
        public static ConcurrentDictionaryEx<int, ExchangeEntity> Exchanges = new ConcurrentDictionaryEx<int, ExchangeEntity>();

        /// <summary>
        /// Соответствие универсального кода биржи внутреннему коду.
        /// </summary>
        public static readonly ConcurrentDictionaryEx<string, string> UniversalExchanges = new ConcurrentDictionaryEx<string, string>();

        /// <summary>
        /// Клиентские разделы по группам
        /// </summary>
        public static ConcurrentDictionaryEx<ClientGTKey, ClientGTSubAccountEntity> ClientGTSubAccount = new ConcurrentDictionaryEx<ClientGTKey, ClientGTSubAccountEntity>();

        /// <summary>
        /// Сертификаты клиента
        /// </summary>
        public static ConcurrentDictionaryEx<long, ClientCertificateEntity> ClientCertificates = new ConcurrentDictionaryEx<long, ClientCertificateEntity>();

        /// <summary>
        /// Группы объектов (акции, облигации, валюта и т.д.)
        /// </summary>
        public static ConcurrentDictionaryEx<ObjectGroup, ObjectGroupEntity> ObjectGroups = new ConcurrentDictionaryEx<ObjectGroup, ObjectGroupEntity>();

        /// <summary>
        /// Типы Объектов
        /// </summary>
        public static ConcurrentDictionaryEx<ObjectType, ObjectTypeEntity> ObjectTypes = new ConcurrentDictionaryEx<ObjectType, ObjectTypeEntity>();

        /// <summary>
        /// Статусы торгового периода
        /// </summary>
        public static ConcurrentDictionaryEx<int, TradePeriodStatusEntity> TradePeriodStatuses = new ConcurrentDictionaryEx<int, TradePeriodStatusEntity>();

        /// <summary>
        /// Режимы расчетов
        /// </summary>
        public static ConcurrentDictionaryEx<int, SettleCodeEntity> SettleCodes = new ConcurrentDictionaryEx<int, SettleCodeEntity>();

        /// <summary>
        /// Статусы возможности выставления заявок
        /// </summary>
        public static ConcurrentDictionaryEx<int, AllowOrderStatusEntity> AllowOrderStatuses = new ConcurrentDictionaryEx<int, AllowOrderStatusEntity>();

        /// <summary>
        /// Сообщения о сделках
        /// </summary>
        public static ConcurrentDictionaryEx<int, NewsFlowEntity> NewsFlows = new ConcurrentDictionaryEx<int, NewsFlowEntity>();

        /// <summary>
        /// The numbers of this enum are positions in the index list passed to SubAccountRazdels
        /// below: Primary is 0, ByCode 1, IdSubAccountSingle 2, SubAccountRazdels 3. Reordering
        /// either side breaks lookups that select an index by number.
        /// </summary>
        public enum RazdelsIndexNumber
        {
            Primary,
            ByCode,
            IdSubAccountSingle,
            SubAccountRazdels
        }
        /// <summary>
        /// Разделы внутри субсчета. Индексированные по номеру раздела и по коду раздела
        /// </summary>
        public static IndexedListManager<int, SubAccountRazdelEntity> SubAccountRazdels = new IndexedListManager<int, SubAccountRazdelEntity>(
            new List<SubAccountRazdelEntity>(),
            new List<IIndex<SubAccountRazdelEntity>>
            {
                new UniqueIndexedList<int, SubAccountRazdelEntity>("Primary key", razdel => razdel.IdRazdel),
                new UniqueIndexedList<string, SubAccountRazdelEntity>("Code single key", razdel => razdel.CodeSubAccount),// there is unique (IdAccount, CodeSubAccount) pair
                new UniqueIndexedList<int, SubAccountRazdelEntity>("IdSubAccount single key", razdel => razdel.IdSubAccount),// there may be hidden partner razdels
                new IndexedList<int, SubAccountRazdelEntity>("SubAccount razdels", razdel => razdel.IdSubAccount),
            });
        public static ConcurrentDictionaryEx<int, ContragentEntity> Contragents = new ConcurrentDictionaryEx<int, ContragentEntity>();

        /// <summary>
        /// Словарь финансовых инструментов позволяет получить IdFi по ((IdObject, IdMarketBoard)
        /// </summary>
        public static ConcurrentDictionary<IdFiKey, int> IdFIs = new ConcurrentDictionary<IdFiKey, int>(); // idObject, marketBoardType => idFi

        /// <summary>
        /// Словарь IdFICollection позволяет получить IdFi по IdObject
        /// </summary>
        public static ConcurrentDictionaryEx<int, List<int>> IdFiForObjects = new ConcurrentDictionaryEx<int, List<int>>(); // idObject => idFiList

        /// <summary>
        /// A per-board view of AllowedSettleTypes, keyed by board and then by settle code id. It is
        /// filled lazily in the AllowedSettleCode branch of UpdateTables.
        /// </summary>
        public static ConcurrentDictionaryEx<MarketBoardType, ConcurrentDictionaryEx<int, AllowedSettleCodeEntity>> IdSettleCodesForMarketBoards = new ConcurrentDictionaryEx<MarketBoardType, ConcurrentDictionaryEx<int, AllowedSettleCodeEntity>>();

        /// <summary>
        /// A flat map of allowed order parameters by their own id. UpdateTableAllowedOrderParam
        /// writes each entity here and into the nested AllowedOrderParamsEx at the same time.
        /// </summary>
        public static ConcurrentDictionaryEx<int, AllowedOrderParamEntity> AllowedOrderParams = new ConcurrentDictionaryEx<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Key of AllowedPenaltyTypes, made of a board and a penalty type. Converting a bare
        /// MarketBoardType yields PenaltyType.Penalty, so AllowPenalty checks only that one penalty
        /// type.
        /// </summary>
        public struct AllowedPenaltyKey : IEquatable<AllowedPenaltyKey>
        {
            public readonly MarketBoardType MarketBoard;
            public readonly PenaltyType Penalty;

            public AllowedPenaltyKey(MarketBoardType marketBoard, PenaltyType penalty)
            {
                MarketBoard = marketBoard;
                Penalty = penalty;
            }

            public override bool Equals(object obj) { return base.Equals((AllowedPenaltyKey)obj); }
            /// <summary>
            /// The penalty value is shifted 16 bits and XORed with the board. Penalty 1 on board 7
            /// gives (1 &lt;&lt; 16) ^ 7 = 65543.
            /// </summary>
            public override int GetHashCode() { return (int)Penalty << 16 ^ (int)MarketBoard; }
            public bool Equals(AllowedPenaltyKey other)
            {
                return MarketBoard == other.MarketBoard && Penalty == other.Penalty;
            }

            /// <summary>
            /// Used implicitly by AllowPenalty, which passes a MarketBoardType to ContainsKey.
            /// </summary>
            public static implicit operator AllowedPenaltyKey(MarketBoardType marketBoard)
            {
                return new AllowedPenaltyKey(marketBoard, PenaltyType.Penalty);
            }
            public static implicit operator AllowedPenaltyKey(AllowedPenaltyTypeEntity e)
            {
                return new AllowedPenaltyKey(e.IdMarketBoard, e.IdPenaltyType);
            }
        }

        /// <summary>
        /// Штраф разрешен для
        /// </summary>
        public static ConcurrentDictionary<AllowedPenaltyKey, AllowedPenaltyTypeEntity> AllowedPenaltyTypes = new ConcurrentDictionary<AllowedPenaltyKey, AllowedPenaltyTypeEntity>();

        /// <summary>
        /// Key of AllowedDiscountTypes, built the same way as AllowedPenaltyKey. A bare board
        /// converts with DiscountType.NKD_Discount, so AllowDiscount tests only that discount type.
        /// </summary>
        public struct AllowedDiscountKey : IEquatable<AllowedDiscountKey>
        {
            public readonly MarketBoardType MarketBoard;
            public readonly DiscountType Discount;

            public AllowedDiscountKey(MarketBoardType marketBoard, DiscountType discount)
            {
                MarketBoard = marketBoard;
                Discount = discount;
            }

            public override bool Equals(object obj) { return base.Equals((AllowedDiscountKey)obj); }
            public override int GetHashCode() { return (int)Discount << 16 ^ (int)MarketBoard; }
            public bool Equals(AllowedDiscountKey other)
            {
                return MarketBoard == other.MarketBoard && Discount == other.Discount;
            }
            /// <summary>
            /// Used implicitly by AllowDiscount when it passes a MarketBoardType to ContainsKey.
            /// </summary>
            public static implicit operator AllowedDiscountKey(MarketBoardType marketBoard)
            {
                return new AllowedDiscountKey(marketBoard, DiscountType.NKD_Discount);
            }
            public static implicit operator AllowedDiscountKey(AllowedDiscountTypeEntity e)
            {
                return new AllowedDiscountKey(e.IdMarketBoard,e.IdDiscountType);
            }
        }

        /// <summary>
        /// Скидка разрешена для
        /// </summary>
        public static ConcurrentDictionary<AllowedDiscountKey, AllowedDiscountTypeEntity> AllowedDiscountTypes = new ConcurrentDictionary<AllowedDiscountKey, AllowedDiscountTypeEntity>();

        /// <summary>
        /// Режимы расчетов разрешены для
        /// </summary>
        public static ConcurrentDictionaryEx<int, AllowedSettleCodeEntity> AllowedSettleTypes = new ConcurrentDictionaryEx<int, AllowedSettleCodeEntity>();
        /// <summary>
        /// Allowed order parameters nested as object group, then market board, then document type,
        /// then parameter id. OrderTypesByIdFI walks the first two levels and then flattens the
        /// rest.
        /// </summary>
        public static ConcurrentDictionaryEx<ObjectGroup, ConcurrentDictionaryEx<MarketBoardType, ConcurrentDictionaryEx<DocumentType, ConcurrentDictionaryEx<int, AllowedOrderParamEntity>>>> AllowedOrderParamsEx = new ConcurrentDictionaryEx<ObjectGroup, ConcurrentDictionaryEx<MarketBoardType, ConcurrentDictionaryEx<DocumentType, ConcurrentDictionaryEx<int, AllowedOrderParamEntity>>>>();
        /// <summary>
        /// These positions must match the index list in the AllowedPriceControlTypes initializer:
        /// Primary 0, IdMarketBoard 1, MarketBoardPriceControl 2. IsContolParameterValid casts
        /// MarketBoardPriceControl to int to choose its index.
        /// </summary>
        public enum PriceControlIndexNumber
        {
            Primary,
            IdMarketBoard,
            MarketBoardPriceControl
        }
        /// <summary>
        /// Unique key of the MarketBoardPriceControl index, combining a board and a price control
        /// type. The index selector pc =&gt; pc relies on the implicit conversion from the entity.
        /// </summary>
        public struct AllowedPriceControlKey : IEquatable<AllowedPriceControlKey>
        {
            public readonly MarketBoardType MarketBoard;
            public readonly PriceControlType PriceControl;
            public AllowedPriceControlKey(MarketBoardType marketBoard, PriceControlType priceControl)
            {
                MarketBoard = marketBoard;
                PriceControl = priceControl;
            }

            public override bool Equals(object obj) { return Equals((AllowedPriceControlKey)obj); }
            public override int GetHashCode() { return (int)MarketBoard << 16 ^ (int)PriceControl; }
            public bool Equals(AllowedPriceControlKey other)
            {
                return MarketBoard == other.MarketBoard && PriceControl == other.PriceControl;
            }

            /// <summary>
            /// This conversion makes each AllowedPriceControlTypeEntity its own key in the unique
            /// board-and-control index.
            /// </summary>
            public static implicit operator AllowedPriceControlKey(AllowedPriceControlTypeEntity e)
            {
                return new AllowedPriceControlKey(e.IdMarketBoard, e.IdPriceControlType);
            }
        }

        /// <summary>
        /// Типы контроля цены, разрешенные на режимах торгов
        /// </summary>
        public static IndexedListManager<int, AllowedPriceControlTypeEntity> AllowedPriceControlTypes = new IndexedListManager<int, AllowedPriceControlTypeEntity>(new List<AllowedPriceControlTypeEntity>(),
                                                                                                                                                                 new List<IIndex<AllowedPriceControlTypeEntity>>
                                                                                                                                                                 {
                                                                                                                                                                     new UniqueIndexedList<int, AllowedPriceControlTypeEntity>("Primary key", pc => pc.IdAllowedPriceControlType),
                                                                                                                                                                     new IndexedList<MarketBoardType, AllowedPriceControlTypeEntity>("IdMarketBoard", pc => pc.IdMarketBoard),
                                                                                                                                                                     new UniqueIndexedList<AllowedPriceControlKey, AllowedPriceControlTypeEntity>("MarketBoardPriceControl", pc => pc),
                                                                                                                                                                 });

        /// <summary>
        /// Связь счетов и инструментов, выведенных из комплексов инструментов
        /// </summary>
        public static ConcurrentDictionaryEx<int, ClientObjectBalanceIdFiEntity> ObjectBalanceIdFIs = new ConcurrentDictionaryEx<int, ClientObjectBalanceIdFiEntity>();

        /// <summary>
        /// Дополнительная информация об инструментах, которая загружается по запросу
        /// </summary>
        public static ConcurrentDictionaryEx<int, ObjectExtEntity> ObjectExtEntities = new ConcurrentDictionaryEx<int, ObjectExtEntity>();

        /// <summary>
        /// Данные по денежным счетам клиента
        /// </summary>
        public static ConcurrentDictionaryEx<int, ClientMoneyAccountEntity> ClientMoneyAccounts = new ConcurrentDictionaryEx<int, ClientMoneyAccountEntity>();

        /// <summary>
        /// Группы чатов
        /// </summary>
        public static ConcurrentDictionaryEx<int, ChatGroupEntity> ChatGroups = new ConcurrentDictionaryEx<int, ChatGroupEntity>();

        #endregion
        /// <summary>
        /// The value returned by every GetIdFI overload when no instrument matches. Because it is a
        /// public mutable static, callers that compare against -1 directly depend on it staying -1.
        /// </summary>
        public static int DefaultIdFi = -1;
        /// <summary>
        /// Stays -1 until UpdateTables loads a RussianCurrency object whose symbol is
        /// CurrencyNames.RUB. isIdObjectRUR returns false for every id while it is -1.
        /// </summary>
        private static int idObjectRUR = -1;

        /// <summary>
        /// A lazy cache filled by GetIsinByIdFI. Entries are never removed or refreshed here.
        /// </summary>
        private static readonly ConcurrentDictionary<int, string> _IsinByIdFi = new ConcurrentDictionary<int, string>();
        /// <summary>
        /// A lazy cache filled by GetIdFIByIsin. Only successful non-zero results are stored.
        /// </summary>
        private static readonly ConcurrentDictionary<string, int> _IdFiByIsin = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// Buffer of entities waiting for the GUI. It is appended to under Locker in UpdateTables
        /// and swapped for a new list in TryGetUpdatesForGUI.
        /// </summary>
        private List<EntityBase> _updatesForGui = new List<EntityBase>();

        /// <summary>
        /// Runs after all static field initializers, so UniversalExchanges already exists here. It
        /// seeds three universal exchange codes with their internal codes.
        /// </summary>
        static DataStorageShared()
        {
            UniversalExchanges["SPBEX"] = "СПБ";
            UniversalExchanges["MICEX"] = "МБ";
            UniversalExchanges["ECL"]   = "ECL";
        }

        /// <summary>
        /// Fills TableParamsDictionary for every table this client keeps. It is called exactly
        /// once, through the Instance initializer.
        /// </summary>
        private DataStorageShared()
        {
            // UpdateTables reads TableParamsDictionary[type] for every element. Types that are
            // never registered here yield no params and so get no main version tracking.
            TableParamsDictionary = new ConcurrentDictionaryEx<EntityType, TableParams>();
            try
            {
                TableParamsDictionary[EntityType.Exchange]                = new TableParams(true);
                TableParamsDictionary[EntityType.MarketBoard]             = new TableParams(true);
                TableParamsDictionary[EntityType.MarketType]              = new TableParams(true);
                TableParamsDictionary[EntityType.ObjectGroup]             = new TableParams(true);
                TableParamsDictionary[EntityType.ObjectType]              = new TableParams(true);
                TableParamsDictionary[EntityType.ObjectEntity]            = new TableParams(true);
                TableParamsDictionary[EntityType.FinInstrument]           = new TableParams(true);
                TableParamsDictionary[EntityType.TradePeriodStatus]       = new TableParams(true);
                TableParamsDictionary[EntityType.SettleCode]              = new TableParams(true);
                TableParamsDictionary[EntityType.AllowOrderStatus]        = new TableParams(true);
                TableParamsDictionary[EntityType.NewsFlow]                = new TableParams(true);
                TableParamsDictionary[EntityType.SubAccountRazdel]        = new TableParams(true);
                TableParamsDictionary[EntityType.Contragent]              = new TableParams(true);
                TableParamsDictionary[EntityType.ClientGTSubAccount]      = new TableParams(true);
                TableParamsDictionary[EntityType.ClientSubAccount]        = new TableParams(true);
                TableParamsDictionary[EntityType.ClientObjectBalanceIdFi] = new TableParams(true);
                TableParamsDictionary[EntityType.ObjectExtEntity]         = new TableParams(true);
                TableParamsDictionary[EntityType.ClientCertificate]       = new TableParams(true);
                TableParamsDictionary[EntityType.AllowedOrderParam]       = new TableParams(true);
                TableParamsDictionary[EntityType.AllowedPenaltyType]      = new TableParams(true);
                TableParamsDictionary[EntityType.AllowedSettleCode]       = new TableParams(true);
                TableParamsDictionary[EntityType.AllowedPriceControlType] = new TableParams(true);
                TableParamsDictionary[EntityType.AllowedDiscountType]     = new TableParams(true);
                TableParamsDictionary[EntityType.ClientMoneyAccount]      = new TableParams(true);
                TableParamsDictionary[EntityType.ChatGroup]               = new TableParams(true);

                // Обновляемые по требованию
                TableParamsDictionary[EntityType.ClientPersonalMessage]   = new TableParams(false);
                TableParamsDictionary[EntityType.ClientSaleMarket]        = new TableParams(false);
                TableParamsDictionary[EntityType.ChartContainerVersion]   = new TableParams(false);

                // Only this type is routed into the GUI buffer. The other types are still stored,
                // but they never appear in TryGetUpdatesForGUI.
                _updatingEntities.Add(EntityType.ClientPersonalMessage);
            }
            catch (Exception e)
            {
                // If any registration throws, the entries after it are skipped and the failure is
                // only logged, so construction still completes.
                LogFileManager.AddError("Error filling TableParamsDictionary", e, "error");
            }
        }

        /// <summary>
        /// Заполнение масива обновлений для GUI и  его очистка
        /// </summary>
        /// <param name="updates"></param>
        /// <returns></returns>
        public static bool TryGetUpdatesForGUI(out IEnumerable<IGrouping<EntityType, EntityBase>> updates)
        {
            updates = null;

            // A quick emptiness test made before taking the lock, so an idle poll returns false
            // without contending for Locker.
            if (Instance._updatesForGui.Count <= 0)
                return false;

            lock (Locker)
            {
                // GroupBy is lazy, but it captures the current list object. The next line replaces
                // the field with a new list, so later UpdateTables calls add to the new list and
                // do not change what the caller groups.
                updates = Instance._updatesForGui.GroupBy(entity => entity.TypeID);
                Instance._updatesForGui = new List<EntityBase>();
            }

            return true;
        }

        /// <summary>
        /// Доступ к словарю
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entityType"></param>
        /// <param name="acceptRecord">Для ClientPersonalMessage - индикатор видимости письма. Для остальных данных не используется.</param>
        /// <returns></returns>
        public static IEnumerable<T> GetTable<T>(EntityType entityType, Func<EntityBase, bool> acceptRecord)
        {
            // Holding Locker while the result is copied with ToList means the caller gets a
            // snapshot that later UpdateTables calls cannot change. OfType<T> then silently drops
            // records that are not of type T.
            lock (Locker)
            {
                switch (entityType)
                {
                    case EntityType.ClientPersonalMessage:
                        return PersonalMessages.Values.Where(acceptRecord).ToList().OfType<T>();
                    case EntityType.ClientMoneyAccount:
                        return ClientMoneyAccounts.Values.Where(acceptRecord).ToList().OfType<T>();
                    case EntityType.ChatGroup:
                        return ChatGroups.Values.Where(acceptRecord).ToList().OfType<T>();

                    default:
                        // Tables other than the three above are not served here. The request is
                        // logged, and an empty sequence is returned instead of throwing.
                        LogFileManager.AddError("DataStorageShared GetTable not supported for entity " + entityType, null, "error");
                        return Enumerable.Empty<T>();
                }
            }
        }

        public static IEnumerable<EntityBase> GetTable(EntityType entityType)
        {
            // Returns every record of the table with no visibility filter, typed as EntityBase.
            return GetTable<EntityBase>(entityType, _ => true);
        }

        #region Методы класса
        #region Обслуживание словарных данных

        /// <summary>
        /// Buffers the batch for the GUI only when its declared type is registered in
        /// _updatingEntities. The test uses the batch's listType, not each element's own TypeID,
        /// which is why the grouping overload of UpdateTables matters.
        /// </summary>
        private static void CopyListToUpdates(EntityType type, IEnumerable<IADSerializable> entities)
        {
            if (Instance._updatingEntities.Contains(type))
            {
                Instance._updatesForGui.AddRange(entities.OfType<EntityBase>());
            }
        }

        /// <summary>
        /// Обновить списки из словаря
        /// </summary>
        /// <param name="entitiesList"></param>
        /// <param name="generateEvent"> </param>
        public static void UpdateTables(IEnumerable<IADSerializable> entitiesList, bool generateEvent)
        {

            // Splits a mixed batch by TypeID so that each call receives a homogeneous group. This
            // keeps the listType check in CopyListToUpdates accurate for every element. Groups are
            // processed in the order each type first appears in the input.
            foreach (var entityGroup in entitiesList.GroupBy(i => i.TypeID))
            {
                UpdateTables(entityGroup.Key, entityGroup, generateEvent);

            }

        }



        /// <summary>
        /// Обновить списки из словаря
        /// </summary>
        /// <param name="listType"></param>
        /// <param name="entitiesList"></param>
        /// <param name="generateEvent"> </param>
        public static void UpdateTables(EntityType listType, IEnumerable<IADSerializable> entitiesList, bool generateEvent)
        {
            // Collects the types that received at least one non-Clear element. Only these types
            // trigger TableLoaded after the lock is released.
            var changedTables = new HashSet<EntityType>();

            // Materializes the input once, because it is enumerated twice, first by
            // CopyListToUpdates and then by the loop.
            var allEntities = entitiesList as IADSerializable[] ?? entitiesList.ToArray();
            lock (Locker)
            {
                // The GUI copy is taken before any filtering, so records that the switch later
                // rejects (older versions, microinvest accounts) are still queued for the GUI.
                CopyListToUpdates(listType, allEntities);

                //Обработаем данные
                foreach (IADSerializable element in allEntities)
                {
                    EntityType type = element.TypeID;

                    // Both lookups are tested for null below, so a type missing from either
                    // dictionary is allowed. Each element is cast to EntityBase for Operation and
                    // Version, and anything else fails at that cast.
                    var p = TableParamsDictionary[type];
                    var delayedP = DelayedTableParamsDictionary[type];


                    // A Clear record ends on-demand loading for its type. The delayed version is
                    // folded into the main params when it is higher, the delayed entry is dropped
                    // so the table is saved normally again, and the record itself is not stored.
                    if (((EntityBase)element).Operation == Operation.Clear)
                    {
                        if (delayedP != null)
                        {
                            // For example, main version 40 and delayed version 55 leave main at
                            // 55, while main 60 against delayed 55 keeps 60.
                            if (p != null && p.LoadedVersion < delayedP.LoadedVersion)
                                p.LoadedVersion = delayedP.LoadedVersion;

                            DelayedTableParamsDictionary.Remove(type);
                        }
                        continue;
                    }
                    changedTables.Add(type);
                    // Versions of types that are being loaded on demand advance only their delayed
                    // params. The main params move only when there is no delayed entry, and only
                    // forward: an incoming version 12 against a loaded 15 changes nothing.
                    if (delayedP != null)
                    {
                        if (delayedP.LoadedVersion < ((EntityBase)element).Version)
                        {
                            delayedP.LoadedVersion = ((EntityBase)element).Version;
                        }

                    }
                    else if (p != null && p.LoadedVersion < ((EntityBase)element).Version)
                    {
                        p.LoadedVersion = ((EntityBase)element).Version;
                    }
                    switch (type)
                    {

                        // Market board status records are only counted for version tracking and
                        // the table-loaded event. Nothing is stored for them.
                        case EntityType.MarketBoardStatus:
                            break;

                        case EntityType.ClientCertificate:
                            {
                                var cert = (ClientCertificateEntity)element;
                                // Certificates apply when the id is new or the incoming version is
                                // at least the stored one, so an equal version overwrites. A
                                // Delete with an older version is ignored, and the stored
                                // certificate stays.
                                if (!ClientCertificates.ContainsKey(cert.IdCertificate) || ClientCertificates[cert.IdCertificate].Version <= cert.Version)
                                {
                                    if (cert.Operation == Operation.Delete)
                                        ClientCertificates.Remove(cert.IdCertificate);
                                    else
                                        ClientCertificates[cert.IdCertificate] = cert;
                                }
                            }
                            break;
                        case EntityType.FinInfoExt:
                            {
                                var finInfoExt = element as FinInfoExtEntity;
                                // A newer version replaces the stored entity, while an equal or
                                // older one keeps the previous entity. With stored version 5, an
                                // incoming 5 is dropped and an incoming 6 is stored.
                                var updatedFinInfoExt = FinInfoExt.AddOrUpdate(finInfoExt.IdFI, finInfoExt, (idFI, previous) => previous.Version >= finInfoExt.Version ? previous : finInfoExt);
                                // The event fires even when the incoming record lost the version
                                // check, and it then carries the existing entity.
                                OnFinInfoExt?.Invoke(updatedFinInfoExt);
                            }
                            break;
                        case EntityType.ClientSubAccount:
                            {
                                ClientSubAccountEntity c = (ClientSubAccountEntity)element;
                                // Sub-accounts of accounts already marked as microinvest are
                                // dropped. An account marked later has its sub-accounts purged by
                                // the ClientAccount branch.
                                if (!_microinvestAccounts.Contains(c.IdAccount))
                                {
                                    // Same rule as certificates: a new id or an equal-or-newer
                                    // version is stored, and an older version is ignored.
                                    if (!ClientSubAccount.ContainsKey(c.IdSubAccount) || ClientSubAccount[c.IdSubAccount].Version <= c.Version)
                                        ClientSubAccount[c.IdSubAccount] = c;
                                }
                            }
                            break;
                        case EntityType.ClientGTSubAccount:
                            {
                                ClientGTSubAccountEntity c = (ClientGTSubAccountEntity)element;
                                // Unlike ClientSubAccount, GT sub-accounts have no version check
                                // here, so the last record seen for a key always wins.
                                if (!_microinvestAccounts.Contains(c.IdAccount))
                                    ClientGTSubAccount[c] = c;
                            }
                            break;
                        case EntityType.Exchange:
                            {
                                var exc = (ExchangeEntity)element;
                                Exchanges[exc.IdExchange] = exc;
                                break;
                            }
                        case EntityType.MarketBoard:
                            {
                                var market = (MarketBoardEntity)element;
                                MarketBoards[market.IdMarketBoard] = market;
                                // Boards without a universal code are kept only in MarketBoards.
                                // GetMarketBoardByUniversalCode cannot find them.
                                if (!string.IsNullOrWhiteSpace(market.UniversalMarketCode))
                                    UniversalMarketBoards[market.UniversalMarketCode] = market;
                                break;
                            }

                        case EntityType.MarketType:
                            {
                                var market = (MarketEntity)element;
                                Markets[market.IdMarket] = market;
                                break;
                            }


                        case EntityType.ObjectGroup:
                            {
                                var objectgroup = (ObjectGroupEntity)element;
                                ObjectGroups[objectgroup.IdObjectGroup] = objectgroup;
                                break;
                            }


                        case EntityType.ObjectEntity:
                            {
                                var objectEntity = (ObjectEntity)element;

                                // Objects with id 0 and the listed structural object types are not
                                // stored, so the ISIN and symbol lookups never see them either.
                                if (objectEntity.IdObject != 0
                                    && objectEntity.IdObjectType != ObjectType.Market
                                    && objectEntity.IdObjectType != ObjectType.CrossRate
                                    && objectEntity.IdObjectType != ObjectType.Instrument
                                    && objectEntity.IdObjectType != ObjectType.Portfel
                                    && objectEntity.IdObjectType != ObjectType.ObjectGroup)
                                {
                                    SetObject(objectEntity);
                                    // Remembers the object id of the ruble entry for
                                    // isIdObjectRUR. A later matching object replaces the value.
                                    if (objectEntity.IdObjectType == ObjectType.RussianCurrency
                                        && objectEntity.SymbolObject == CurrencyNames.RUB)
                                    {
                                        idObjectRUR = objectEntity.IdObject;
                                    }
                                }
                                break;
                            }

                        case EntityType.FinInstrument:
                            {
                                FinInstrumentEntity fiEntity = (FinInstrumentEntity)element;
                                // Instruments with id 0 or on the INV, ESU or FORTS boards are
                                // skipped entirely. GetObject, GetMarketBoard, GetIdFI and the
                                // other instrument lookups return nothing for them.
                                if (fiEntity.IdFi != 0
                                    && fiEntity.IdMarketBoard != MarketBoardType.INV
                                    && fiEntity.IdMarketBoard != MarketBoardType.ESU
                                    && fiEntity.IdMarketBoard != MarketBoardType.FORTS)
                                {
                                    FinInstruments[fiEntity.IdFi] = fiEntity;
                                    // A null result means the object has no instrument list yet,
                                    // and a new list is created. Contains prevents the same IdFi
                                    // from being added twice when an instrument is updated.
                                    var idFiList = IdFiForObjects[fiEntity.IdObject];
                                    if (idFiList == null)
                                    {
                                        idFiList = new List<int>();
                                        IdFiForObjects[fiEntity.IdObject] = idFiList;
                                    }
                                    if (!idFiList.Contains(fiEntity.IdFi))
                                        idFiList.Add(fiEntity.IdFi);
                                    // GetOrAdd keeps the first IdFi registered for an (object,
                                    // board) pair. A later instrument with a different IdFi for
                                    // the same pair does not replace it in IdFIs, although it is
                                    // still stored in FinInstruments.
                                    IdFIs.GetOrAdd(fiEntity, fiEntity.IdFi);
                                }

                                break;
                            }
                        case EntityType.ObjectType:
                            {
                                var objtype = (ObjectTypeEntity)element;
                                ObjectTypes[objtype.IdObjectType] = objtype;
                                break;
                            }
                        case EntityType.TradePeriodStatus:
                            {
                                var status = (TradePeriodStatusEntity)element;
                                TradePeriodStatuses[status.IdTradePeriodStatus] = status;
                                break;
                            }
                        case EntityType.SettleCode:
                            {
                                var code = (SettleCodeEntity)element;
                                SettleCodes[code.IdSettleCode] = code;
                                break;
                            }
                        case EntityType.AllowOrderStatus:
                            {
                                var status = (AllowOrderStatusEntity)element;
                                AllowOrderStatuses[status.IdAllowOrderStatus] = status;
                                break;
                            }
                        case EntityType.ClientPersonalMessage:
                            {
                                var newMessage = (ClientPersonalMessageEntity)element;
                                // The stored message is read up front, so both the delete and the
                                // insert rules below compare against it. An equal version is
                                // neither deleted nor replaced.
                                var oldMessage = PersonalMessages[newMessage.IdPersonalMessage];

                                // ReSharper disable once PossibleNullReferenceException
                                if (newMessage.Operation == Operation.Delete)
                                {
                                    // Удаляются только более старые данные
                                    if (oldMessage != null && oldMessage.Version < newMessage.Version)
                                        PersonalMessages.Remove(newMessage.IdPersonalMessage);
                                }
                                else
                                {
                                    // Добавляем сообщение только если оно новее того, которое уже в таблице
                                    if (oldMessage == null || oldMessage.Version < newMessage.Version)
                                    {
                                        // Сохранить настройки видимости (просмотрено), если они уже есть
                                        if (oldMessage != null)
                                            newMessage.WasRead = oldMessage.WasRead;

                                        // The DefaultRead flag overrides the read state just
                                        // copied from the old message. Such messages therefore
                                        // always arrive as Showed.
                                        if (newMessage.PersonalMessageFlags.HasFlag(PersonalMessageFlags.DefaultRead))
                                            newMessage.WasRead = PersonalMessageState.Showed;

                                        // Вставить или обновить информацию о сообщении
                                        PersonalMessages[newMessage.IdPersonalMessage] = newMessage;
                                    }
                                }

                                break;
                            }
                        case EntityType.NewsFlow:
                            {
                                var NewsFlow = (NewsFlowEntity)element;
                                NewsFlows[NewsFlow.IdNewsFlow] = NewsFlow;
                                break;
                            }
                        case EntityType.SubAccountRazdel:
                            {
                                    var ent = (SubAccountRazdelEntity)element;
                                    // Index position 0 is the Primary index keyed by IdRazdel. The
                                    // helper applies the razdel to SubAccountRazdels through that
                                    // index with replacement.
                                    IndexedUpdateHelper<int, SubAccountRazdelEntity> updater = new IndexedUpdateHelper<int, SubAccountRazdelEntity>(SubAccountRazdels, 0);
                                    updater.ApplyValueWithReplace(ent);
                            }
                            break;
                        case EntityType.Contragent:
                            {
                                var ent = ((ContragentEntity)element);
                                Contragents[ent.IdContragent] = ent;
                            }
                            break;

                        case EntityType.ClientObjectBalanceIdFi:
                            {
                                ClientObjectBalanceIdFiEntity ent = (((ClientObjectBalanceIdFiEntity)element));
                                ObjectBalanceIdFIs[ent.IdObject] = ent;
                                // Builds the reverse link from a balance instrument to all object
                                // ids that point at it. Ids are only ever added to these sets
                                // here.
                                var childSet = ObjectsForBalanceIdFI.GetOrAdd(ent.IdFiBalance, (newVal) => new HashSet<int>());
                                childSet.Add(ent.IdObject);
                            }
                            break;

                        case EntityType.ObjectExtEntity:
                            {
                                var oext = (ObjectExtEntity)element;
                                // Only Insert, Update and Delete act on the store. Records with
                                // any other operation are counted as changes but leave
                                // ObjectExtEntities as it is.
                                if (oext.Operation == Operation.Insert || oext.Operation == Operation.Update)
                                {
                                    ObjectExtEntities[oext.IdObject] = oext;
                                }
                                else if (oext.Operation == Operation.Delete)
                                {
                                    ObjectExtEntity toRemove;
                                    ObjectExtEntities.TryRemove(oext.IdObject, out toRemove);
                                }
                            }
                            break;

                        case EntityType.AllowedOrderParam:
                            // Keeps the flat and the nested order parameter stores in step, as one
                            // call.
                            UpdateTableAllowedOrderParam((AllowedOrderParamEntity)element);
                            break;
                        case EntityType.AllowedPenaltyType:
                            {
                                var ent = ((AllowedPenaltyTypeEntity)element);
                                // The entity converts implicitly to its board and penalty key, so
                                // one entry exists per pair and the last record for it wins.
                                AllowedPenaltyTypes[ent] = ent;
                            }
                            break;
                        case EntityType.AllowedSettleCode:
                            {
                                var ent = (AllowedSettleCodeEntity)element;
                                AllowedSettleTypes[ent.IdAllowedSettleCode] = ent;
                                ConcurrentDictionaryEx<int, AllowedSettleCodeEntity> settleCodes;
                                // A null per-board map is created on first use, and later settle
                                // codes for the same board are added to it.
                                settleCodes = IdSettleCodesForMarketBoards[ent.IdMarketBoard];
                                if (settleCodes == null)
                                {
                                    settleCodes = new ConcurrentDictionaryEx<int, AllowedSettleCodeEntity>();
                                    IdSettleCodesForMarketBoards[ent.IdMarketBoard] = settleCodes;
                                }

                                settleCodes[ent.IdSettleCode] = ent;
                            }
                            break;

                        case EntityType.AllowedPriceControlType:
                            {
                                var apc = (AllowedPriceControlTypeEntity)element;
                                // Applies the record through the Primary index, position 0, which
                                // is keyed by IdAllowedPriceControlType. This uses ApplyValue, not
                                // the replacing variant used for razdels.
                                var helper = new IndexedUpdateHelper<int, AllowedPriceControlTypeEntity>(AllowedPriceControlTypes, 0);
                                helper.ApplyValue(apc);
                            }

                            break;

                        case EntityType.AllowedDiscountType:
                            {
                                var ent = ((AllowedDiscountTypeEntity)element);
                                AllowedDiscountTypes[ent] = ent;
                            }
                            break;


                        case EntityType.ClientAccount:
                            ClientAccountEntity entAccount = (ClientAccountEntity)element;
                            // Marking an account as microinvest keeps its future sub-accounts out
                            // and purges what is already stored. Key arrays are taken before
                            // removal, so the collections are not changed while they are being
                            // enumerated. The account itself is not added to ClientAccounts.
                            if (entAccount.MicroInvest)
                            {
                                _microinvestAccounts.Add(entAccount.IdAccount);

                                // Перед удалением отбираем массив ключей, чтоб не было мультитрединга при удалении. ToArray упаковывает данные в новый массив.
                                var subAccountIds = ClientSubAccount.Where(sa => sa.Value.IdAccount == entAccount.IdAccount).Select(sa => sa.Key).ToArray();
                                foreach (int sa in subAccountIds)
                                {
                                    ClientSubAccount.Remove(sa);
                                }
                                var gtSubAccountIds = ClientGTSubAccount.Where(sa => sa.Value.IdAccount == entAccount.IdAccount).Select(sa => sa.Key).ToArray();
                                foreach (var sai in gtSubAccountIds)
                                {
                                    ClientGTSubAccount.Remove(sai);
                                }

                                // Razdels are selected by IdAccount, since they belong to the
                                // account's sub-accounts. They are removed one by one through the
                                // indexed list, which keeps all four indexes in step.
                                var razdels = SubAccountRazdels.Values.Where(sar => sar.IdAccount == entAccount.IdAccount).ToArray();
                                foreach (var sar in razdels)
                                {
                                    SubAccountRazdels.Remove(sar);
                                }

                            }
                            else
                            {
                                // A non-microinvest record takes the account off the set again. It
                                // does not bring back sub-accounts purged earlier; they return
                                // only when they are sent again.
                                _microinvestAccounts.Remove(entAccount.IdAccount);
                                // Stored when new or when the version is equal or newer, as for
                                // sub-accounts.
                                if (!ClientAccounts.ContainsKey(entAccount.IdAccount) || ClientAccounts[entAccount.IdAccount].Version <= entAccount.Version)
                                    ClientAccounts[entAccount.IdAccount] = entAccount;

                            }
                            break;

                        case EntityType.ClientMoneyAccount:
                            {
                                ClientMoneyAccountEntity cm = ((ClientMoneyAccountEntity)element);
                                ClientMoneyAccounts[cm.IdMoneyAccount] = cm;

                            }
                            break;
                        case EntityType.ChatGroup:
                            {
                                ChatGroupEntity cm = ((ChatGroupEntity)element);
                                ChatGroups[cm.IdChatGroup] = cm;

                            }
                            break;
                        case EntityType.ResetDataRequest:
                            {
                                var dr = (ResetDataRequestEntity)element;
                              
                                // A reset request is only logged. No stored data is cleared by
                                // this branch.
                                LogFileManager.AddInfo(dr.ToString(), "ResetDataRequestEntity");
                                
                            }
                            break;
                        default:
                            // An unhandled type aborts the rest of the batch. Elements already
                            // applied stay applied, Locker is released as the exception leaves the
                            // lock block, and no TableLoaded events are raised.
                            throw new Exception("Unknown EntityType " + type);
                    }
                }
            }
            // Events are raised outside the lock, so OnTableLoaded handlers may call methods that
            // take Locker without holding up other threads.
            if (!generateEvent)
                return;
            foreach (var type in changedTables)
            {
                TableLoaded(type);
            }
        }
        /// <summary>
        /// Updates the id map and the two secondary lookups together. Blank ISINs or symbols are
        /// not indexed, and a later object with the same ISIN or symbol replaces the earlier one in
        /// that lookup.
        /// </summary>
        private static void SetObject(ObjectEntity objectEntity)
        {
            Objects[objectEntity.IdObject] = objectEntity;
            if (!string.IsNullOrWhiteSpace(objectEntity.Isin))
                ObjectsByISIN[objectEntity.Isin] = objectEntity;
            if (!string.IsNullOrWhiteSpace(objectEntity.SymbolObject))
                ObjectsBySymbolObject[objectEntity.SymbolObject] = objectEntity;
        }

        /// <summary>
        /// Stores the parameter both flat and in the four-level AllowedOrderParamsEx tree. Missing
        /// intermediate levels are created with GetOrAdd.
        /// </summary>
        private static void UpdateTableAllowedOrderParam(AllowedOrderParamEntity allowedOrderParams)
        {
            AllowedOrderParams[allowedOrderParams.IdAllowedOrderParams] = allowedOrderParams;
            var group = AllowedOrderParamsEx.GetOrAdd(allowedOrderParams.IdObjectGroup, newVal => new ConcurrentDictionaryEx<MarketBoardType, ConcurrentDictionaryEx<DocumentType, ConcurrentDictionaryEx<int, AllowedOrderParamEntity>>>());
            var market = group.GetOrAdd(allowedOrderParams.IdMarketBoard, newVal => new ConcurrentDictionaryEx<DocumentType, ConcurrentDictionaryEx<int, AllowedOrderParamEntity>>());
            var docType = market.GetOrAdd(allowedOrderParams.IdDocumentType, newVal => new ConcurrentDictionaryEx<int, AllowedOrderParamEntity>());
            docType[allowedOrderParams.IdAllowedOrderParams] = allowedOrderParams;
        }


        /// <summary>
        /// IdObject Finanseового инструмента
        /// </summary>
        /// <returns></returns>
        public static int GetIdObject(int IdFi)
        {
            // Returns -1 when the instrument is not loaded, which includes the instruments skipped
            // by UpdateTables.
            FinInstrumentEntity finInstr = FinInstruments[IdFi];
            if (finInstr != null)
                return finInstr.IdObject;
            return -1;
        }

        /// <summary>
        /// Объект по Ид инструмента
        /// </summary>
        /// <returns></returns>
        public static ObjectEntity GetObject(int IdFi)
        {
            // Resolves in two steps, instrument to IdObject and then Objects. It returns null if
            // either step misses.
            FinInstrumentEntity finInstr;
            if (!FinInstruments.TryGetValue(IdFi, out finInstr))
                return null;
            return GetObjectsByIdObject(finInstr.IdObject);
        }

        /// <summary>
        /// возвращает символьный код, и имя торгового режима инструмента
        /// с разделителем '='
        /// </summary>
        /// <param name="IdFi"></param>
        /// <param name="brackets">для INF - true, для GUI - false</param>
        /// <param name="includeName">Включить имя инструмента</param>
        /// <returns>string</returns>
        public static string GetSecurityCode(int IdFi, bool brackets = false, bool includeName = false)
        {
            try
            {


                // An unknown instrument returns an empty string, while an exception returns null,
                // so callers can tell the two outcomes apart.
                ObjectEntity obj = GetObject(IdFi);
                if (obj == null)
                    return string.Empty;

                string marketName = null;
                var marketBoard = GetMarketBoard(IdFi);
                if (marketBoard != null)
                {
                    marketName = marketBoard.NameMarketBoard;
                }

                string sec = obj.SymbolObject;

                // A missing board still produces the separator. Symbol ABC on board Board1 gives
                // ABC=Board1, with includeName and name Alpha it gives ABC=Board1(Alpha), and with
                // no board it gives ABC=.
                if (sec != "" || marketName != null)
                {
                    if (includeName)
                    {
                        sec = string.Format("{0}={1}({2})", sec, marketName, obj.NameObject);
                    }
                    else
                    {
                        sec = string.Format("{0}={1}", sec, marketName);
                    }
                }

                return sec;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError(string.Format("GetSecurityCode - error IdFI = {0}, ex: '{1}'", IdFi, ex), null, "error");
                return null;
            }
        }
        /// <summary>
        /// Raises OnTableLoaded if any handler is subscribed. It is public, so callers outside
        /// UpdateTables can also announce a table.
        /// </summary>
        public static void TableLoaded(EntityType entityType)
        {
            if (OnTableLoaded != null)
            {
                OnTableLoaded(entityType);
            }
        }
        #endregion

        /// <summary>
        /// Looks the key up in IdFIs, which holds only instruments that passed the filter in
        /// UpdateTables, and returns DefaultIdFi when it is absent.
        /// </summary>
        public static int GetIdFI(IdFiKey key)
        {
            int idFi;
            return IdFIs.TryGetValue(key, out idFi) ? idFi : DefaultIdFi;
        }

        public static int GetIdFI(int idObject, MarketBoardType idMarketBoard)
        {
            int idFi;
            return IdFIs.TryGetValue(new IdFiKey(idObject, idMarketBoard), out idFi) ? idFi : DefaultIdFi;
        }

        /// <summary>
        /// Поиск IdFi по строке вида sybmolObject=NameBoard
        /// возвращает -1, если IdFi не найден
        /// </summary>
        /// <param name="objectCodeWithNameMarketBoard"></param>
        /// <returns></returns>
        public static int GetIdFI(string objectCodeWithNameMarketBoard)
        {
            // The text is split on every equals sign and only the first two parts are used.
            // ABC=Board1 looks up symbol ABC on board Board1, while text without an equals sign
            // returns DefaultIdFi.
            var codes = objectCodeWithNameMarketBoard.Split('=');
            if (codes.Length < 2)
                return DefaultIdFi;
            return GetIdFI(codes[0], codes[1]);
        }

        /// <summary>
        /// Получить IdFi по Symbol объекта и NameMarketBoard.
        /// Используется при разборе ответов Filler и ошибочных ответов от Firm
        /// </summary>
        /// <param name="objectCode"></param>
        /// <param name="nameMarketBoard"></param>
        /// <returns></returns>
        public static int GetIdFI(string objectCode, string nameMarketBoard)
        {
            try
            {
                // For each board whose trimmed name equals the trimmed requested name, this joins
                // that board's instruments with objects whose symbol matches exactly, without
                // trimming. It takes the first match per board and then the first board that had
                // one. GetObjects builds a fresh copy of all objects for every matching board.
                var finResult =
                    (from market in MarketBoards.Values.Where(m => m?.NameMarketBoard != null && m.NameMarketBoard.Trim() == nameMarketBoard.Trim())
                     select new { market, fins =  FinInstruments.Values.Where(f=>f != null && f.IdMarketBoard == market.IdMarketBoard) } into fins
                     select new { fins, objects = DataStorageShared.GetObjects<ObjectEntity>().Where(o=>o != null && o.SymbolObject == objectCode) }).Select(
                         w => from o in w.objects
                              join f in w.fins.fins on o.IdObject equals f.IdObject
                              select f).Select(
                              fin => fin.FirstOrDefault()).FirstOrDefault(actualFin => actualFin != null);

                if (finResult != null)
                {
                    return finResult.IdFi;
                }
            }
            catch (Exception ex)
            {
                // Failures, including a null board name, are logged, and the method falls through
                // to DefaultIdFi.
                LogFileManager.AddError("Dictionaries.GetIdFI", ex);
            }
            // Бывает такое - нет инструмента в секторе, но значица нет и котировок по нему
            return DefaultIdFi;
        }

        /// <summary>
        /// Returns 0 when no FinInfoExt is loaded for the instrument, so callers must treat 0 as an
        /// unknown price step.
        /// </summary>
        public static double GetPriceStep(int idFi)
        {
            var fi = FinInfoExt[idFi];
            return null == fi ? 0 : fi.PriceStep;
        }


        /// <summary>
        /// The order converts to an (object, board) key. An unresolved key yields DefaultIdFi,
        /// which normally has no FinInfoExt, giving a step of 0.
        /// </summary>
        public static double GetPriceStep(ClientOrderEntity order)
        {
            return GetPriceStep(GetIdFI(order));
        }

        /// <summary>
        /// Returns a lot of 1 when no FinInfoExt is loaded, so quantity arithmetic still works for
        /// unknown instruments.
        /// </summary>
        public static int GetLotSize(int idFi)
        {
            var fi = FinInfoExt[idFi];
            return null == fi ? 1 : fi.Lot;
        }

        // возвращает рынок, к которому принадлежит запрошенный инструмент
        public static MarketEntity GetMarket(int idFi)
        {
            // Goes from the instrument to its board, then from the board's IdMarketType to
            // Markets. It is null if the instrument or the board is missing.
            var marketBoard = GetMarketBoard(idFi);
            if (marketBoard == null)
                return null;
            return Markets[marketBoard.IdMarketType];
        }

        // возвращает торговый режим, в котором торгуется запрошенный инструмент
        public static MarketBoardEntity GetMarketBoard(int idFi)
        {
            // Returns null both when the instrument is unknown and when its board has not been
            // loaded.
            var finInstr = FinInstruments[idFi];
            return null != finInstr ? MarketBoards[finInstr.IdMarketBoard] : null;
        }

        public static MarketBoardEntity GetMarketBoard(MarketBoardType marketBoardType)
        {
            MarketBoardEntity marketBoard;
            return !MarketBoards.TryGetValue(marketBoardType, out marketBoard) ? null : marketBoard;
        }

        /// <summary>
        /// Это индекс
        /// </summary>
        /// <param name="IdFI"></param>
        /// <returns></returns>
        public static bool IsIndex(int IdFI)
        {
            // True only for loaded objects of type Index, GroupIndex or AuxIndex. Unknown
            // instruments count as non-indexes.
            ObjectEntity so = GetObject(IdFI);
            if (so != null
                && (so.IdObjectType == ObjectType.Index || so.IdObjectType == ObjectType.GroupIndex || so.IdObjectType == ObjectType.AuxIndex))
                return true;
            return false;
        }
        /// <summary>
        /// Returns ObjectType.None when the instrument or its object is not loaded.
        /// </summary>
        public static ObjectType GetObjectType(int IdFI)
        {
            ObjectType objectType = ObjectType.None;
            ObjectEntity so = GetObject(IdFI);
            if (so != null)
            {
                objectType = so.IdObjectType;
            }
            return objectType;
        }

        /// <summary>
        /// Builds the object name followed by a space and then the board name. An object with no
        /// board leaves a trailing space, a board with no object gives just the board name, and
        /// null is returned when neither is found.
        /// </summary>
        public static string GetComment(int idFI)
        {
            string comment = "";
            var obj = GetObject(idFI);
            if (obj != null)
            {
                comment = obj.NameObject + " ";
            }
            MarketBoardEntity marketBoard = GetMarketBoard(idFI);
            if (marketBoard != null)
                comment += marketBoard.NameMarketBoard;

            return comment == "" ? null : comment;
        }
        /// <summary>
        /// Looks up the exact board and control type pair in the unique MarketBoardPriceControl
        /// index. A missing pair gives null, which means the combination is not allowed.
        /// </summary>
        public static bool IsContolParameterValid(MarketBoardType idMarketBoard, PriceControlType priceControl)
        {
            return null != AllowedPriceControlTypes.GetSingle(new AllowedPriceControlKey(idMarketBoard, priceControl), (int)PriceControlIndexNumber.MarketBoardPriceControl);
        }
        /// <summary>
        /// The board converts to a key with PenaltyType.Penalty, so penalties of any other type on
        /// that board do not make this true.
        /// </summary>
        public static bool AllowPenalty(MarketBoardType idMarketBoard)
        {
            return AllowedPenaltyTypes.ContainsKey(idMarketBoard);
        }
        /// <summary>
        /// The board converts to a key with DiscountType.NKD_Discount, so only that discount type
        /// is checked.
        /// </summary>
        public static bool AllowDiscount(MarketBoardType idMarketBoard)
        {
            return AllowedDiscountTypes.ContainsKey(idMarketBoard);
        }

        public static bool AllowAdditionalSettleCodes(MarketBoardType idMarketBoard)
        {
            return false;
        }

        /// <summary>
        /// Returns ObjectGroup.None when the object id is not in Objects.
        /// </summary>
        public static ObjectGroup GetObjectGroup(int idObject)
        {
            return GetObjectGroup(GetObjectsByIdObject(idObject));
        }
        /// <summary>
        /// Goes from the object's type to ObjectTypes and then to its group. It returns
        /// ObjectGroup.None when the object is null or its type is not loaded.
        /// </summary>
        public static ObjectGroup GetObjectGroup(ObjectEntity objectEntity)
        {
            if (null != objectEntity)
            {
                ObjectTypeEntity objectType = ObjectTypes[objectEntity.IdObjectType];
                if (null != objectType)
                    return objectType.IdObjectGroup;
            }
            return ObjectGroup.None;
        }

        /// <summary>
        /// Returns false for every id until the ruble object has been loaded, including an input of
        /// -1 itself.
        /// </summary>
        public static bool isIdObjectRUR(int idObject)
        {
            if (idObjectRUR == -1)
                return false;
            return idObject == idObjectRUR;
        }
        #region db works
        /// <summary>
        /// Chooses which in-memory store is written for each entity type. Types with no case here
        /// return null, and SaveDBData skips them.
        /// </summary>
        private static List<IADSerializable> GetDataStorage(EntityType index)
        {
            switch (index)
            {
                case EntityType.PersonalMessage:
                    return DictionaryAsList(PersonalMessages);

                case EntityType.ObjectType:
                    return DictionaryAsList(ObjectTypes);

                case EntityType.ObjectEntity:
                    return GetObjects<IADSerializable>();

                case EntityType.ObjectGroup:
                    return DictionaryAsList(ObjectGroups);

                case EntityType.MarketType:
                    return DictionaryAsList(Markets);

                case EntityType.MarketBoard:
                    return DictionaryAsList(MarketBoards);

                case EntityType.Exchange:
                    return DictionaryAsList(Exchanges);

                case EntityType.FinInstrument:
                    return DictionaryAsList(FinInstruments);

                case EntityType.TradePeriodStatus:
                    return DictionaryAsList(TradePeriodStatuses);

                case EntityType.SettleCode:
                    return DictionaryAsList(SettleCodes);

                case EntityType.AllowOrderStatus:
                    return DictionaryAsList(AllowOrderStatuses);

                case EntityType.NewsFlow:
                    return DictionaryAsList(NewsFlows);

                case EntityType.Contragent:
                    return DictionaryAsList(Contragents);

                case EntityType.AllowedDiscountType:
                    return AllowedDiscountTypes.Values.OfType<IADSerializable>().ToList();

                case EntityType.AllowedPriceControlType:
                    return AllowedPriceControlTypes.Values.OfType<IADSerializable>().ToList();

                case EntityType.AllowedPenaltyType:
                    return AllowedPenaltyTypes.Values.OfType<IADSerializable>().ToList();

                case EntityType.AllowedSettleCode:
                    return DictionaryAsList(AllowedSettleTypes);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Copies the values into a new list, so packing works on a snapshot instead of the live
        /// dictionary.
        /// </summary>
        private static List<IADSerializable> DictionaryAsList<TKey, TValue>(IDictionary<TKey, TValue> dict) where TValue : IADSerializable
        {
            return dict.Values.Select(x => (IADSerializable)x).ToList();
        }
        /// <summary>
        /// Holds Locker for the whole save, so no UpdateTables batch can change the stores halfway
        /// through a write. It returns early without saving anything if the database directory
        /// cannot be ensured.
        /// </summary>
        public static void SaveDBData()
        {
            lock (Locker)
            {
                if (!ADUtils.CheckDirectory(ApplicationPaths.DataBase))
                    return;

                // Each type is saved independently. A failure is logged and the loop goes on with
                // the next type.
                foreach (EntityType enumTypeEntityType in Enum.GetValues(typeof(EntityType)))
                {
                    var data = GetDataStorage(enumTypeEntityType);
                    if (data != null)
                    {
                        try
                        {
                            SaveOneEntityStorage(enumTypeEntityType, data);
                        }
                        catch (Exception exc)
                        {
                            LogFileManager.AddError("SaveDBData exception", exc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends "es" after a final s or S and "s" otherwise. For example, Exchange becomes
        /// Exchanges and TradePeriodStatus becomes TradePeriodStatuses. Save and load both use
        /// this, so the file names must stay in step.
        /// </summary>
        private static string Pluralize(string name)
        {
            return name.ToUpperInvariant().Last() != 'S' ? name + "s" : name + "es";
        }

        /// <summary>
        /// Tables still loaded on demand, meaning types present in DelayedTableParamsDictionary,
        /// are not written. An empty pack result or an unnamed enum value also writes nothing.
        /// </summary>
        private static void SaveOneEntityStorage(EntityType etype, ICollection<IADSerializable> list)
        {
            string fileName = "";
            if (DelayedTableParamsDictionary.ContainsKey(etype))
                return;
            try
            {
                byte[] bytes = Packer.CreatePacketAsArchive(list);
                if (bytes == null)
                    return;

                fileName = Enum.GetName(typeof(EntityType), etype);
                if (string.IsNullOrEmpty(fileName))
                    return;

                // The "Entity" part is removed before pluralizing, so ObjectEntity is written to
                // Objects.db in the database directory.
                var path = ApplicationPaths.DataBase + Pluralize(fileName.Replace("Entity", "")) + ".db";
                System.IO.File.WriteAllBytes(path, bytes);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("SaveOneEntityStorage [" + fileName + "]: " + e.Message, e);
            }
        }

        /// <summary>
        /// Метод вызывается единственный раз из основного потока перед стартом клиента и первой записью в лог
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="task"> </param>
        public static void LoadDatabaseData(Action<EntityType> callback, Func<Task> task)
        {
            // Every type's file is read first, and the personal-message file is kept apart from
            // the rest. The rest are applied at once without events, the messages are applied only
            // after the task passed in completes, whatever its outcome, and the callback runs
            // right away without waiting for them.
            List<object> messages = new List<object>();
            List<object> list = new List<object>();

            // При старте клиент грузит все, кроме сообщений 
            foreach (EntityType enumTypeEntityType in Enum.GetValues(typeof(EntityType)).OfType<EntityType>())
            {
                // *** list содержит не IADSerializable, а object что сделано специально. Перед другим обращением должен быть вызван Unpack, 
                LoadOneEntityStorage(enumTypeEntityType, enumTypeEntityType != EntityType.PersonalMessage ? list : messages);
            }
            // Сначала обновим более приоритетные данные
            UpdateTables(list.OfType<IADSerializable>(), false);

            // Конвертация в IADSerializable должна быть выполнена в любом случае, потому что в ней уже происходит отсечка удаленных объектов 
            task().ContinueWith(_ =>
                {
                    // Сообщения в самом конце
                    UpdateTables(messages.OfType<IADSerializable>(), false);
                }
            );

            // Дальнейшая инициализация
            callback(EntityType.MarketBoardStatus);
        }
        /// <summary>
        /// Unpack-аем на нужные записи в соответствующем типу словаре
        /// </summary>
        /// <param name="type">тип обновляемого объекта</param>
        private static void LoadOneEntityStorage(EntityType type, List<object> list)
        {
            // Builds the same file name that SaveOneEntityStorage writes. A type with no file is
            // skipped silently.
            string entityName = type.ToString();
            string fileName = ApplicationPaths.DataBase + Pluralize(entityName.Replace("Entity", "")) + ".db";

            if (!System.IO.File.Exists(fileName))
                return;

            Func<IADSerializable, bool> func = o =>
                {
                    list.Add(o); return true;
                };
            try
            {
                // Every unpacked entity is appended to the shared list as it is produced. Any
                // entities already passed to the callback before a failure stay in the list.
                Packer.UnpackEntityList(func, System.IO.File.ReadAllBytes(fileName));
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Exception loading data from LoadOneEntityStorage", ex);
                try
                {
                    // A file that fails to unpack is deleted, so the next start does not hit the
                    // same error. If the deletion also fails, that is only logged.
                    System.IO.File.Delete(fileName);
                }
                catch (Exception exception)
                {
                    LogFileManager.AddError("Exception removing db file:" + fileName, exception);
                }
            }
        }
        #endregion
        /// <summary>
        /// Возвращает массив торгуемых типов поручений для Ид инструмента
        /// </summary>
        /// <param name="idFI"></param>
        /// <returns></returns>
        public static ICollection<OrderType> OrderTypesByIdFI(int idFI)
        {
            // Each missing step (instrument, object, group entry, board entry) returns null rather
            // than an empty list.
            var fi = FinInstruments[idFI];
            if (fi == null)
                return null;

            var obj = GetObjectsByIdObject(fi.IdObject);
            if (obj == null)
                return null;

            var group = GetObjectGroup(obj);

            var market = AllowedOrderParamsEx[group];
            if (market == null)
                return null;

            var docType = market[fi.IdMarketBoard];
            if (docType != null)
            {
                // Flattens every document type allowed for the board into one list of order types.
                // The same order type appears more than once when several document types allow it.
                return new List<OrderType>(from kvp in docType from v in kvp.Value.Values select v.IdOrderType);
            }
            return null;
        }
        /// <summary>
        /// Only an object whose symbol is exactly RUB, compared ordinally, counts as forbidden.
        /// Unknown instruments are not forbidden.
        /// </summary>
        public static bool IsSecurityForbiddenForTrading(int idFi)
        {
            var obj = GetObject(idFi);
            if (obj == null)
                return false;
            return string.Equals(obj.SymbolObject, "RUB", StringComparison.Ordinal);
        }
        /// <summary>
        /// A plain lookup in Objects that returns null for an unknown id.
        /// </summary>
        public static ObjectEntity GetObjectsByIdObject(int idObject)
        {
            ObjectEntity objectEntity;
            return (!Objects.TryGetValue(idObject, out objectEntity)) ? null : objectEntity;
        }

        /// <summary>
        /// Copies every object into a new list. Cast throws if a stored object is not a T.
        /// </summary>
        public static List<T> GetObjects<T>() where T : IADSerializable
        {
            return Objects.Values.Cast<T>().ToList();
        }

        /// <summary>
        /// Only the Objects map is emptied. ObjectsByISIN and ObjectsBySymbolObject are left as
        /// they are.
        /// </summary>
        public static void ClearObjects()
        {
            Objects.Clear();
        }

        public static string GetIsinByIdFI(int idFi)
        {
            string isin;
            if (_IsinByIdFi.TryGetValue(idFi, out isin))
            {
                return isin;
            }

            // On a cache miss, the extension records are scanned linearly for the first one whose
            // balance instrument is idFi. The object found there supplies the ISIN.
            var idObject = ObjectExtEntities.FirstOrDefault(x => x.Value.IdFIBalance == idFi).Value;
            if (idObject == null)
                return null;


            ObjectEntity obj;
            if (!Objects.TryGetValue(idObject.IdObject, out obj))
                return null;
            // The ISIN is cached even when it is null. Later calls for this idFi return the cached
            // value without looking again.
            _IsinByIdFi.TryAdd(idFi, isin = obj.Isin);
            return isin;
        }

        /// <summary>
        /// On success, idFi receives the balance instrument id. On a cache miss the objects and
        /// then the extension records are scanned linearly.
        /// </summary>
        public static bool GetIdFIByIsin(string isin, ref int idFi)
        {
            int cachedIdFi;
            if (_IdFiByIsin.TryGetValue(isin, out cachedIdFi))
            {
                idFi = cachedIdFi;
                return true;
            }

            // The first object whose ISIN matches is taken. The ObjectsByISIN map is not used
            // here.
            var obj = Objects.FirstOrDefault(x => x.Value.Isin == isin).Value;
            if (obj == null)
                return false;

            var idObject = ObjectExtEntities.FirstOrDefault(x => x.Value.IdObject == obj.IdObject).Value;
            if (idObject == null)
                return false;
            idFi = idObject.IdFIBalance;
            // A zero balance id counts as not found, but idFi has already been overwritten with 0
            // before the false return.
            if (idFi == 0)
                return false;

            _IdFiByIsin.TryAdd(isin, idFi);
            return true;
        }

        /// <summary>
        /// A plain lookup in ObjectsByISIN that returns null for an unknown ISIN.
        /// </summary>
        public static ObjectEntity GetObjectByIsin(string isin)
        {
            ObjectEntity objectEntity;
            return (!ObjectsByISIN.TryGetValue(isin, out objectEntity)) ? null : objectEntity;
        }

        /// <summary>
        /// A plain lookup in ObjectsBySymbolObject that returns null for an unknown symbol.
        /// </summary>
        public static ObjectEntity GetObjectBySymbolObject(string symbolObject)
        {
            ObjectEntity objectEntity;
            return (!ObjectsBySymbolObject.TryGetValue(symbolObject, out objectEntity)) ? null : objectEntity;
        }

        /// <summary>
        /// Only boards that had a non-blank universal code when loaded can be found here.
        /// </summary>
        public static MarketBoardEntity GetMarketBoardByUniversalCode(string universalMarketCode)
        {
            MarketBoardEntity marketBoardEntity;
            return (!UniversalMarketBoards.TryGetValue(universalMarketCode, out marketBoardEntity)) ? null : marketBoardEntity;
        }

        /// <summary>
        /// An unknown object is never supported. A known object is checked by its group through the
        /// overload below.
        /// </summary>
        public static bool IsMarketBoardSupported(int idObject, MarketBoardType marketBoardType)
        {
            ObjectEntity objectEntity;
            return Objects.TryGetValue(idObject, out objectEntity) && IsMarketBoardSupported(GetObjectGroup(objectEntity), marketBoardType);
        }

        /// <summary>
        /// A fixed table of which boards each object group may trade on. Groups not listed are
        /// never supported.
        /// </summary>
        public static bool IsMarketBoardSupported(ObjectGroup objectGroup, MarketBoardType marketBoardType)
        {
            switch (objectGroup)
            {
                case ObjectGroup.Indexes:
                    switch (marketBoardType)
                    {
                        case MarketBoardType.Indexes:
                        case MarketBoardType.SVOD:
                        case MarketBoardType.Currency:
                        case MarketBoardType.RCB:
                        case MarketBoardType.BRD:
                        case MarketBoardType.BRI:
                        case MarketBoardType.RIN:
                        case MarketBoardType.IDX: //SET
                        case MarketBoardType.SNP_mod://SPB
                            return true;
                        default:
                            return false;
                    }
                case ObjectGroup.LSE:
                    switch (marketBoardType)
                    {
                        case MarketBoardType.SEAQ_IOB:
                        case MarketBoardType.SEAQ_INT:
                            return true;
                        default:
                            return false;
                    }

                case ObjectGroup.Futures:
                    switch (marketBoardType)
                    {
                        case MarketBoardType.FORTS:
                        case MarketBoardType.FortsOptions:
                        case MarketBoardType.ESU:
                            return true;
                        default:
                            return false;
                    }

                case ObjectGroup.Forward:
                    switch (marketBoardType)
                    {
                        case MarketBoardType.Aira:
                        case MarketBoardType.ESU:
                        case MarketBoardType.KSE:
                        case MarketBoardType.SpbCneth:
                        case MarketBoardType.FortsCneth:
                            return true;
                        default:
                            return false;
                    }
                case ObjectGroup.Bonds:
                    // Bonds are accepted on every board except Indexes.
                    return !(marketBoardType == MarketBoardType.Indexes);
                case ObjectGroup.Shares:
                case ObjectGroup.Currency:
                    // Shares and currency share one list of allowed boards.
                    switch (marketBoardType)
                    {
                        case MarketBoardType.Common:
                        case MarketBoardType.MOGO:
                        case MarketBoardType.DataFeed:
                        case MarketBoardType.SNP_mod:
                        case MarketBoardType.SpbCommon:
                        case MarketBoardType.MixCneth:
                            return true;
                        default:
                            return false;
                    }
                default:
                    return false;
            }
        }
        #endregion




    }
}
