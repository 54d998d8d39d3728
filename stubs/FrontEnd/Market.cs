// Stand-in for the broker's trading front end (not available): the market it keeps in memory - a
// few instruments with moving quotes, an order book, market trades, minute bars, one client with
// money, positions and orders that fill against the book.
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace FrontEnd
{
    public sealed partial class Market
    {
        public const int IdAccount = 1;
        public const int IdSubAccount = 11;
        public const int IdRazdel = 111;
        // the money's own razdel, of a rouble razdel type (money is not closed as a position)
        public const int IdRazdelMoney = 112;
        public const int IdMoney = (int)TsObjectCurrency.RUB;
        // the roubles' own instrument, the balance instrument of the money position
        public const int IdFiMoney = 1000;
        private const MarketBoardType Board = MarketBoardType.EQxx;
        // the RCode of the shares' board and razdel: their razdel group's name as the program writes it (the
        // lookups, the ticket's По позиции among them, compare the razdel's RCode with the board's)
        private static readonly string SharesRCode = RazdelGroupType.MICEX.ToString();
        private const int Depth = 5;

        /// <summary>
        /// Flows the market serves (the client sends a subscription only to a flow with a limit).
        /// </summary>
        public static readonly EntityType[] Flows =
        {
            EntityType.MarketBoard, EntityType.ObjectEntity, EntityType.FinInstrument, EntityType.SubAccountRazdel,
            EntityType.ClientSubAccount, EntityType.ClientMoneyAccount, EntityType.Account, EntityType.PositionTablePart,
            EntityType.OrdersTablePart, EntityType.FinInfoEntity, EntityType.FinInfoExt, EntityType.OrderBookEntity, EntityType.AllTradeEntity,
            EntityType.ObjectGroup, EntityType.ObjectType, EntityType.NewsFlow, EntityType.NewsBrief, EntityType.NewsDetail,
            EntityType.AllowedOrderParams, EntityType.RemotePortfolioTablePart, EntityType.ReadyRobot, EntityType.TorlafenScriptEntity,
            EntityType.ClientCertificate, EntityType.ClientObjectBalanceIdFi,
        };

        /// <summary>
        /// The tables of the client's positions and money, whose end of load the info zone reports
        /// (the terminal values the positions once they have loaded); the market holds them from its start.
        /// </summary>
        public static readonly EntityType[] PositionTables =
        {
            EntityType.Обороты_по_клиентам_бумажный_учет, EntityType.Покупка_продажа_бумажный_учет, EntityType.ClientGT_SubAccount,
            EntityType.Обороты_по_клиентам_торги_в_валюте,
        };

        /// <summary>
        /// A few news items of the day (headline, body) on one news flow, and those typed in since.
        /// </summary>
        private readonly List<string[]> News = new List<string[]>
        {
            new[] { "SBER: board recommends dividends", "The board of directors recommended a dividend for the year; the meeting of shareholders will decide." },
            new[] { "GAZP: exports grow", "Gas exports rose in the last quarter against the quarter before." },
            new[] { "LKOH: new field started", "Production started at a new field; the first oil goes to the refinery next month." },
        };

        /// <summary>
        /// The time each news item was given: the day's a quarter of an hour apart from 9:00, a typed one's when typed.
        /// </summary>
        private readonly List<DateTime> NewsTimes = new List<DateTime> { DateTime.Today.AddHours(9), DateTime.Today.AddHours(9.25), DateTime.Today.AddHours(9.5) };

        private readonly object _lock = new object();
        private readonly Random _random = new Random(7);
        private readonly Dictionary<int, Instrument> _instruments = new Dictionary<int, Instrument>();
        private readonly Dictionary<long, OrderEntity> _orders = new Dictionary<long, OrderEntity>();
        private readonly Dictionary<int, ClientSubAccPositionEntity> _positions = new Dictionary<int, ClientSubAccPositionEntity>();
        private readonly List<ClientOperationEntity> _operations = new List<ClientOperationEntity>();
        private readonly string _subAccount;
        // numbered on from the start's second, so a terminal that saw an earlier run's orders
        // gets new numbers
        private long _numEDocument = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond % 10000000 * 100;
        private long _tradeNo = 5000000;

        /// <summary>
        /// A change: flow, key (instrument; 0 for the user's orders and positions), entities.
        /// </summary>
        public event Action<EntityType, int, IList<IADSerializable>> Changed;

        public Market(string login)
        {
            _subAccount = login + "-000";
            Add(1001, 101, "SBER", "Sberbank", 10, 0.01, 250, isin: "RU0009029540", discount: 0.15);
            Add(1002, 102, "GAZP", "Gazprom", 10, 0.01, 160, isin: "RU0007661625", discount: 0.2);
            Add(1003, 103, "LKOH", "Lukoil", 1, 0.5, 7000, isin: "RU0009024277", discount: 0.15);
            // calls and puts on SBER, one expiration
            foreach (var strike in new[] { 240, 250, 260 })
            {
                Add(2000 + strike, 200 + strike, "SBER C" + strike, "Call on SBER at " + strike, 100, 0.01, Math.Max(250 - strike, 0) + 3, ObjectType.PO, 101);
                Add(3000 + strike, 300 + strike, "SBER P" + strike, "Put on SBER at " + strike, 100, 0.01, Math.Max(strike - 250, 0) + 3, ObjectType.PI, 101);
            }
            _positions[IdMoney] = Position(IdMoney, 1000000);
            Operate(OperationType.MON, IdMoney, OrderDirection.Buy, 1000000, 1, 0);
            // the days before today, minute by minute, so that the archive has bars
            var start = DateTime.Today.AddDays(-5).AddHours(10);
            for (var time = start; time < DateTime.Now; time = time.AddMinutes(1))
                if (time.TimeOfDay >= TimeSpan.FromHours(10) && time.TimeOfDay < TimeSpan.FromHours(19))
                    foreach (var instrument in _instruments.Values)
                        Walk(instrument, time);
        }

        public IEnumerable<int> IdFIs => _instruments.Keys;

        private void Add(int idFi, int idObject, string symbol, string name, int lot, double step, double price, ObjectType type = ObjectType.AO, int idObjectBase = 0, string isin = null, double discount = 0)
        {
            _instruments[idFi] = new Instrument { IdFi = idFi, IdObject = idObject, Symbol = symbol, Name = name, Lot = lot, Step = step, Mid = price, Last = price, Open = price, High = price, Low = price, Type = type, IdObjectBase = idObjectBase, Isin = isin, Discount = discount };
        }

        private ClientSubAccPositionEntity Position(int idObject, double backPos)
        {
            var instrument = _instruments.Values.FirstOrDefault(i => i.IdObject == idObject);
            var discount = instrument?.Discount ?? 0;
            return new ClientSubAccPositionEntity
            {
                IdPosition = idObject, IdObject = idObject, IdRazdel = Razdel(idObject), IdSubAccount = IdSubAccount, IdAccount = IdAccount,
                IdFiBalance = idObject == IdMoney ? IdFiMoney : instrument?.IdFi ?? 0,
                BackPos = backPos, BackDate = DateTime.Today, CurRate = 1, Version = 1,
                // the instrument's discount (risk rate), the same today and the next day, buying and selling
                MarginDiscountBuyD0 = discount, MarginDiscountSellD0 = discount, MarginDiscountBuyDX = discount, MarginDiscountSellDX = discount,
            };
        }

        private static int Razdel(int idObject)
        {
            return idObject == IdMoney ? IdRazdelMoney : IdRazdel;
        }

        #region answers

        /// <summary>
        /// What a subscription gets first: the table or the current state of each key.
        /// </summary>
        public IList<IADSerializable> Snapshot(EntityType flow, IList<int> keys, long version)
        {
            var list = new List<IADSerializable>();
            lock (_lock)
            {
                var instruments = keys.Contains(0) ? _instruments.Values.ToList() : keys.Where(_instruments.ContainsKey).Select(k => _instruments[k]).ToList();
                switch (flow)
                {
                    case EntityType.MarketBoard:
                        list.Add(new MarketBoardEntity { IdMarketBoard = Board, IdBoardType = 1, CodeMarketBoard = "EQxx", NameMarketBoard = "Shares", RCode = SharesRCode, IdObjectCurrency = IdMoney, Version = 1 });
                        list.Add(new MarketBoardEntity { IdMarketBoard = MarketBoardType.MONY, IdBoardType = 1, CodeMarketBoard = "MONY", NameMarketBoard = "Money", RCode = "MONY", IdObjectCurrency = IdMoney, Version = 1 });
                        break;
                    case EntityType.ObjectEntity:
                        list.Add(new ObjectEntity { IdObject = IdMoney, IdObjectType = ObjectType.MONEY, SymbolObject = "RUB", NameObject = "Rouble", IsEnabledObject = true, Nominal = 1, Version = 1 });
                        list.AddRange(_instruments.Values.Select(i => new ObjectEntity { IdObject = i.IdObject, SymbolObject = i.Symbol, Isin = i.Isin, NameObject = i.Name, DescObject = i.Name, IdObjectFaceUnit = IdMoney, IsEnabledObject = true, Nominal = 1, Version = 1,
                            IdObjectType = i.Type, IdObjectBase = i.IdObjectBase, MatDateObject = i.IdObjectBase == 0 ? default(DateTime) : DateTime.Today.AddMonths(1) }));
                        break;
                    case EntityType.AllowedOrderParams:
                        // shares trade on the board at a limit price or at the market, for the
                        // session, in pieces
                        list.Add(new AllowedOrderParamEntity { IdAllowedOrderParams = 1, IdObjectGroup = ObjectGroup.Stocks, IdMarketBoard = Board, IdDocumentType = DocumentType.TRD, IdOrderType = OrderType.LMT, IdQuantityType = QuantityType.QTY, IdPriceType = PriceType.LastPrice, IdLifeTime = LifeTime.DAY, Version = 1 });
                        list.Add(new AllowedOrderParamEntity { IdAllowedOrderParams = 2, IdObjectGroup = ObjectGroup.Stocks, IdMarketBoard = Board, IdDocumentType = DocumentType.TRD, IdOrderType = OrderType.MKT, IdQuantityType = QuantityType.QTY, IdPriceType = PriceType.Market, IdLifeTime = LifeTime.DAY, Version = 1 });
                        break;
                    case EntityType.ObjectGroup:
                        list.Add(new ObjectGroupEntity { IdObjectGroup = ObjectGroup.Stocks, NameObjectGroup = "Акции", Version = 1 });
                        list.Add(new ObjectGroupEntity { IdObjectGroup = ObjectGroup.Options, NameObjectGroup = "Опционы", Version = 1 });
                        break;
                    case EntityType.ObjectType:
                        list.Add(new ObjectTypeEntity { IdObjectType = ObjectType.AO, CodeObjectType = "AO", NameObjectType = "Акции обыкновенные", ShortNameObjectType = "АО", IdObjectGroup = ObjectGroup.Stocks, Version = 1 });
                        list.Add(new ObjectTypeEntity { IdObjectType = ObjectType.PO, CodeObjectType = "PO", NameObjectType = "Опционы покупателя", ShortNameObjectType = "Call", IdObjectGroup = ObjectGroup.Options, Version = 1 });
                        list.Add(new ObjectTypeEntity { IdObjectType = ObjectType.PI, CodeObjectType = "PI", NameObjectType = "Опционы продавца", ShortNameObjectType = "Put", IdObjectGroup = ObjectGroup.Options, Version = 1 });
                        list.Add(new ObjectTypeEntity { IdObjectType = ObjectType.MONEY, CodeObjectType = "MONEY", NameObjectType = "Деньги", ShortNameObjectType = "Деньги", IdObjectGroup = ObjectGroup.Currency, Version = 1 });
                        break;
                    case EntityType.NewsFlow:
                        list.Add(new NewsFlowEntity { IdNewsFlow = 1, NameNewsFlow = "Market news", DescNewsFlow = "Market news", Version = 1 });
                        break;
                    case EntityType.NewsBrief:
                        // the headlines, then the end of the first load
                        list.AddRange(News.Select((n, i) => new NewsEntity { IdNews = i + 1, IdNewsFlow = 1, DtNews = NewsTimes[i], SubjectNews = n[0], Operation = Operation.Insert, Version = i + 1 }));
                        list.Add(new NewsEntity { Operation = Operation.Clean, DtNews = DateTime.Now });
                        return list;
                    case EntityType.NewsDetail:
                        list.AddRange(keys.Where(k => k > 0 && k <= News.Count).Select(k => new NewsEntity { IdNews = k, IdNewsFlow = 1, DtNews = NewsTimes[k - 1], SubjectNews = News[k - 1][0], BodyNews = News[k - 1][1], Operation = Operation.Replace, Version = k }));
                        return list;
                    case EntityType.ClientObjectBalanceIdFi:
                        // each instrument's object is valued at that instrument's price
                        list.AddRange(_instruments.Values.Select(i => new ClientObjectBalanceIdFiEntity { IdObject = i.IdObject, IdFiBalance = i.IdFi, Version = 1 }));
                        break;
                    case EntityType.FinInstrument:
                        list.AddRange(_instruments.Values.Select(i => new FinInstrumentEntity { IdFi = i.IdFi, IdObject = i.IdObject, IdMarketBoard = Board, Version = 1 }));
                        list.Add(new FinInstrumentEntity { IdFi = IdFiMoney, IdObject = IdMoney, IdMarketBoard = MarketBoardType.MONY, Version = 1 });
                        break;
                    case EntityType.SubAccountRazdel:
                        list.Add(new SubAccountRazdelEntity { IdSubAccount = IdSubAccount, IdRazdel = IdRazdel, IdAccount = IdAccount, IdRazdelGroup = RazdelGroupType.MICEX, CodeRazdelType = "EQxx", CodeSubAccount = _subAccount, RCode = SharesRCode, NameSubAccount = _subAccount, NameClient = "Test client", Version = 1 });
                        list.Add(new SubAccountRazdelEntity { IdSubAccount = IdSubAccount, IdRazdel = IdRazdelMoney, IdAccount = IdAccount, IdRazdelGroup = RazdelGroupType.MICEX, CodeRazdelType = "TORLAFEN_RUB", CodeSubAccount = _subAccount, RCode = "MONY", NameSubAccount = _subAccount, NameClient = "Test client", Version = 1 });
                        break;
                    case EntityType.ClientSubAccount:
                        list.Add(new ClientSubAccountEntity { IdSubAccount = IdSubAccount, IdAccount = IdAccount, BackDate = DateTime.Today, Version = 1 });
                        break;
                    case EntityType.ClientMoneyAccount:
                        list.Add(new ClientMoneyAccountEntity { IdMoneyAccount = 1, IdAccount = IdAccount, IdObjectCurrency = TsObjectCurrency.RUB, MoneyAccount = _subAccount, MoneyAccountName = "Roubles", Version = 1 });
                        break;
                    case EntityType.Account:
                        list.Add(new ClientAccountEntity { IdAccount = IdAccount, BackDate = DateTime.Today, Version = 1 });
                        break;
                    case EntityType.PositionTablePart:
                        list.AddRange(_positions.Values);
                        list.Add(new InitFinishedEntity { Command = flow });
                        return list;
                    case EntityType.RemotePortfolioTablePart:
                        // the positions and money (the sign-in asks no PositionTablePart), the operations, then the end of the snapshot
                        list.AddRange(_positions.Values);
                        list.AddRange(_operations);
                        list.Add(new ClientOperationEntity { Operation = Operation.Full });
                        return list;
                    case EntityType.OrdersTablePart:
                        list.AddRange(_orders.Values);
                        list.Add(new InitFinishedEntity { Command = flow });
                        return list;
                    case EntityType.FinInfoEntity:
                        list.AddRange(instruments.Select(Quote));
                        return list;
                    case EntityType.FinInfoExt:
                        list.AddRange(instruments.Select(i => new FinInfoExtEntity { IdFI = i.IdFi, IdBoard = Board, Lot = i.Lot, PriceStep = i.Step, PriceStepCost = i.Step, IdObjectCurrency = IdMoney, PrevLast = i.Open, FaceValue = 1, Version = 1 }));
                        // a rouble is worth a rouble
                        if (keys.Contains(0) || keys.Contains(IdFiMoney))
                            list.Add(new FinInfoExtEntity { IdFI = IdFiMoney, IdBoard = MarketBoardType.MONY, Lot = 1, PriceStep = 0.01, PriceStepCost = 0.01, IdObjectCurrency = IdMoney, PrevLast = 1, PrevQuote = 1, FaceValue = 1, Version = 1 });
                        return list;
                    case EntityType.OrderBookEntity:
                        list.AddRange(instruments.Select(Book));
                        return list;
                    case EntityType.AllTradeEntity:
                        list.AddRange(instruments.SelectMany(i => i.Trades.Skip(Math.Max(0, i.Trades.Count - 20))));
                        return list;
                    case EntityType.ReadyRobot:
                        list.AddRange(ReadyRobots());
                        break;
                    case EntityType.TorlafenScriptEntity:
                        list.Add(SiteScriptEntity());
                        break;
                    case EntityType.ClientCertificate:
                        list.AddRange(_certificates);
                        break;
                }
            }
            return list.OfType<EntityBase>().Where(e => e.Version > version).Cast<IADSerializable>().ToList();
        }

        /// <summary>
        /// The bars of the days asked for, from the minutes the market has gone through.
        /// </summary>
        public IList<IADSerializable> History(ArchiveRequestEntity request)
        {
            var list = new List<IADSerializable>();
            lock (_lock)
            {
                Instrument instrument;
                if (!_instruments.TryGetValue(request.IdFi, out instrument))
                    return list;
                var minutes = request.TimeFrame == BaseTimeFrame.Day ? 24 * 60 : request.TimeFrame == BaseTimeFrame.Hour ? 60 : 1;
                foreach (var day in (request.IntervalInfo ?? new List<IntervalInfoEntity>()).Select(i => i.Date.Date).Distinct())
                {
                    var candles = instrument.Bars.Where(b => b.DateTime.Date == day)
                        .GroupBy(b => day.AddMinutes(Math.Floor((b.DateTime - day).TotalMinutes / minutes) * minutes))
                        .Select(g => (IADSerializable)new OhlcvDataPointEntity(g.Key, g.First().Open, g.Sum(b => b.Volume), 0, 0, 0) { High = g.Max(b => b.High), Low = g.Min(b => b.Low), Close = g.Last().Close })
                        .ToList();
                    list.Add(new ChartArchiveEntity { IdRequest = request.IdRequest, CandleType = request.CandleType, IdFi = request.IdFi, TimeFrame = request.TimeFrame, Date = day, FullDay = day < DateTime.Today, Candles = candles });
                }
            }
            return list;
        }

        #endregion

        #region orders

        /// <summary>
        /// A client order command: a new order is accepted and matched against the book, a kill
        /// cancels a working order, an edit moves its price.
        /// </summary>
        public void Command(ClientOrderEntity command)
        {
            lock (_lock)
            {
                OrderEntity order;
                switch (command.IdCommandType)
                {
                    case CommandType.NEW:
                    case CommandType.NewPhone:
                    case CommandType.NewMargincall:
                        var instrument = _instruments.Values.FirstOrDefault(i => i.IdObject == command.IdObject);
                        order = new OrderEntity
                        {
                            NumEDocumentWithMask = ++_numEDocument, ClientNumEDocumentWithMask = command.ClientNumEDocument, ClientOrderNumWithMask = command.ClientOrderNum,
                            IdCommandTypeWithMask = command.IdCommandType, IdAccountWithMask = IdAccount, IdSubAccountWithMask = command.IdSubAccount, IdRazdelWithMask = command.IdRazdel,
                            IdObjectWithMask = command.IdObject, IdMarketBoardWithMask = command.IdMarketBoard, IdOrderTypeWithMask = command.IdOrderType, IdQuantityTypeWithMask = command.IdQuantityType,
                            IdLifeTimeWithMask = command.IdLifeTime, BuySellWithMask = command.BuySell, QuantityWithMask = command.Quantity, RestWithMask = command.Quantity,
                            LimitPriceWithMask = command.LimitPrice, StopPriceWithMask = command.StopPrice, PriceWithMask = command.LimitPrice, SignTimeWithMask = command.SignTime,
                            AcceptTimeWithMask = DateTime.Now, OrderUpdateTimeWithMask = DateTime.Now, ClientNumStrategyWithMask = command.ClientNumStrategy, OperationWithMask = Operation.Inserted,
                            ExtOrderNumWithMask = _numEDocument, ExtSessIdWithMask = 1, OrderStatusRevisionWithMask = 1,
                        };
                        var valid = instrument != null && command.Quantity > 0 && command.IdSubAccount == IdSubAccount && (command.BuySell == OrderDirection.Buy || command.BuySell == OrderDirection.Sell);
                        order.IdOrderStatusWithMask = valid ? OrderStatus.Accepted : OrderStatus.Rejected;
                        if (!valid)
                            order.BrokerCommentWithMask = instrument == null ? "unknown instrument" : "wrong order";
                        _orders[order.NumEDocument] = order;
                        Emit(EntityType.OrdersTablePart, 0, order);
                        if (valid)
                            Match(instrument);
                        break;
                    case CommandType.KILL:
                    case CommandType.KillPhone:
                    case CommandType.KillMargincall:
                        if (_orders.TryGetValue(command.NumEDocument, out order) && order.IdOrderStatus == OrderStatus.Accepted)
                        {
                            Update(order, OrderStatus.Cancelled);
                            order.KillTimeWithMask = DateTime.Now;
                            Emit(EntityType.OrdersTablePart, 0, order);
                        }
                        break;
                    case CommandType.EDIT:
                        if (_orders.TryGetValue(command.NumEDocument, out order) && order.IdOrderStatus == OrderStatus.Accepted)
                        {
                            order.LimitPriceWithMask = command.LimitPrice;
                            order.PriceWithMask = command.LimitPrice;
                            Update(order, OrderStatus.Accepted);
                            Emit(EntityType.OrdersTablePart, 0, order);
                            Match(_instruments.Values.First(i => i.IdObject == order.IdObject));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A trade limit: the pieces, in whole lots, that the money buys at the request's price (at
        /// the ask without one), or that the position sells.
        /// </summary>
        public TradeLimitResponseEntity Limit(TradeLimitRequestEntity request)
        {
            var response = new TradeLimitResponseEntity();
            response.Copy(request);
            lock (_lock)
            {
                var instrument = _instruments.Values.FirstOrDefault(i => i.IdObject == request.IdObject);
                ClientSubAccPositionEntity held;
                if (instrument == null || !_positions.TryGetValue(request.BuySell == OrderDirection.Buy ? IdMoney : request.IdObject, out held))
                    return response;
                var pieces = held.BackPos + held.BuyQty - held.SellQty;
                if (request.BuySell == OrderDirection.Buy)
                    pieces /= request.Price > 0 ? request.Price : instrument.Mid + instrument.Step;
                response.Quantity = Math.Max(0, (int)(pieces / instrument.Lot) * instrument.Lot);
            }
            return response;
        }

        private static void Update(OrderEntity order, OrderStatus status)
        {
            order.IdOrderStatusWithMask = status;
            order.OrderStatusRevisionWithMask = order.OrderStatusRevision + 1;
            order.OrderUpdateTimeWithMask = DateTime.Now;
            order.OperationWithMask = Operation.Updated;
        }

        /// <summary>
        /// Fills the working orders of the instrument that the book's best price reaches (a market
        /// order at once; a stop once the last price has passed its stop price).
        /// </summary>
        private void Match(Instrument instrument)
        {
            var filled = false;
            foreach (var order in _orders.Values.Where(o => o.IdObject == instrument.IdObject && o.IdOrderStatus == OrderStatus.Accepted).ToList())
            {
                var buy = order.BuySell == OrderDirection.Buy;
                var touch = buy ? instrument.Mid + instrument.Step : instrument.Mid - instrument.Step;
                var stop = order.IdOrderType == OrderType.STP || order.IdOrderType == OrderType.STL;
                if (stop && (buy ? instrument.Last < order.StopPrice : instrument.Last > order.StopPrice))
                    continue;
                var market = order.IdOrderType == OrderType.MKT || order.IdOrderType == OrderType.STP;
                if (!market && (buy ? order.LimitPrice < touch : order.LimitPrice > touch))
                    continue;
                var lots = order.Rest;
                var qty = (double)lots * (order.IdQuantityType == QuantityType.Lot ? instrument.Lot : 1);
                Update(order, OrderStatus.Filled);
                order.RestWithMask = 0;
                order.FilledPriceWithMask = touch;
                Emit(EntityType.OrdersTablePart, 0, order);
                // the trade comes as an update of its own (the client merges an update with a trade
                // number into the price only)
                order.TradeNoWithMask = ++_tradeNo;
                order.PriceWithMask = touch;
                Emit(EntityType.OrdersTablePart, 0, order);
                var position = Held(instrument.IdObject);
                var money = _positions[IdMoney];
                // the position's cost price (in roubles, the board's money), as the server keeps it: the
                // mean price of what is held, the fill's when the position opens or turns
                var held = position.BackPos + position.BuyQty - position.SellQty;
                var after = held + (buy ? qty : -qty);
                if (Math.Sign(after) != Math.Sign(held))
                    position.UchPrice = after == 0 ? 0 : touch;
                else if (Math.Abs(after) > Math.Abs(held))
                    position.UchPrice = (position.UchPrice * Math.Abs(held) + qty * touch) / Math.Abs(after);
                position.UchPriceRur = position.UchPrice;
                if (buy)
                {
                    position.BuyQty += qty; position.SessionBuyQty += qty; position.SessionBuyVal += qty * touch;
                    money.SellQty += qty * touch;
                }
                else
                {
                    position.SellQty += qty; position.SessionSellQty += qty; position.SessionSellVal += qty * touch;
                    money.BuyQty += qty * touch;
                }
                position.Operation = money.Operation = Operation.Updated;
                Emit(EntityType.PositionTablePart, 0, position, money);
                Emit(EntityType.RemotePortfolioTablePart, 0, Operate(OperationType.TRD, instrument.IdObject, order.BuySell, qty, touch, order.NumEDocument));
                Emit(EntityType.AllTradeEntity, instrument.IdFi, Trade(instrument, touch, lots, order.BuySell));
                filled = true;
            }
            if (filled)
                MarketData(instrument);
        }

        /// <summary>
        /// A trade or a money movement of the client, as an operation.
        /// </summary>
        private ClientOperationEntity Operate(OperationType type, int idObject, OrderDirection side, double quantity, double price, long numEDocument)
        {
            var operation = new ClientOperationEntity
            {
                IdOperation = _operations.Count + 1, ExtOperNo = _operations.Count + 1, TimeOperation = DateTime.Now, SettleDate = DateTime.Today,
                IdMarketBoard = idObject == IdMoney ? MarketBoardType.MONY : Board, IdOperationType = type, IdObject = idObject, BuySell = side,
                Quantity = quantity, Price = price, Value = quantity * price, IdObjectCurrency = IdMoney, IdOperationStatus = OperationStatus.Settled,
                IdSubAccount = IdSubAccount, IdRazdel = Razdel(idObject), IdAccount = IdAccount, NumEDocument = numEDocument,
                Description = type == OperationType.TRD ? "Сделка по заявке " + numEDocument : "Зачисление средств", Version = 1, Operation = Operation.Inserted,
            };
            _operations.Add(operation);
            return operation;
        }

        private ClientSubAccPositionEntity Held(int idObject)
        {
            ClientSubAccPositionEntity position;
            if (!_positions.TryGetValue(idObject, out position))
                _positions[idObject] = position = Position(idObject, 0);
            return position;
        }

        #endregion

        #region market data

        /// <summary>
        /// One second of the market: each price takes a step up, down or stays, a market trade
        /// prints at it, the working orders it reaches fill.
        /// </summary>
        public void Step()
        {
            lock (_lock)
            {
                foreach (var instrument in _instruments.Values)
                {
                    var trade = Walk(instrument, DateTime.Now);
                    Emit(EntityType.AllTradeEntity, instrument.IdFi, trade);
                    MarketData(instrument);
                    Match(instrument);
                }
            }
        }

        private AllTradeEntity Walk(Instrument instrument, DateTime time)
        {
            instrument.Mid = Math.Max(instrument.Step, Math.Round((instrument.Mid + (_random.Next(3) - 1) * instrument.Step) / instrument.Step) * instrument.Step);
            var side = _random.Next(2) == 0 ? OrderDirection.Buy : OrderDirection.Sell;
            return Trade(instrument, side == OrderDirection.Buy ? instrument.Mid + instrument.Step : instrument.Mid - instrument.Step, 1 + _random.Next(20), side, time);
        }

        private AllTradeEntity Trade(Instrument instrument, double price, long lots, OrderDirection side, DateTime? at = null)
        {
            var time = at ?? DateTime.Now;
            var trade = new AllTradeEntity { IdFI = instrument.IdFi, IdBoard = Board, TradeNo = ++_tradeNo, TradeTime = time, Price = price, Qty = lots, Value = price * lots * instrument.Lot, BuySell = side, ServerTime = time };
            instrument.Last = price;
            if (time.Date == DateTime.Today)
            {
                instrument.High = Math.Max(instrument.High, price);
                instrument.Low = Math.Min(instrument.Low, price);
                instrument.Volume += lots;
                instrument.NumTrades++;
            }
            instrument.Trades.Add(trade);
            if (instrument.Trades.Count > 200)
                instrument.Trades.RemoveAt(0);
            var minute = time.Date.AddMinutes(Math.Floor(time.TimeOfDay.TotalMinutes));
            var bar = instrument.Bars.Count > 0 ? instrument.Bars[instrument.Bars.Count - 1] : null;
            if (bar == null || bar.DateTime != minute)
                instrument.Bars.Add(new OhlcvDataPointEntity(minute, price, lots, 0, 0, 0));
            else
            {
                bar.High = Math.Max(bar.High, price);
                bar.Low = Math.Min(bar.Low, price);
                bar.Close = price;
                bar.Volume += lots;
            }
            return trade;
        }

        private void MarketData(Instrument instrument)
        {
            Emit(EntityType.FinInfoEntity, instrument.IdFi, Quote(instrument));
            Emit(EntityType.OrderBookEntity, instrument.IdFi, Book(instrument));
        }

        private static FinInfoEntity Quote(Instrument instrument)
        {
            return new FinInfoEntity
            {
                IdFiWithMask = instrument.IdFi, IdBoardWithMask = Board, IdTradePeriodStatusWithMask = TradePeriodType.Trdng,
                LastWithMask = instrument.Last, LastTimeWithMask = DateTime.Now, BidWithMask = instrument.Mid - instrument.Step, AskWithMask = instrument.Mid + instrument.Step,
                OpenWithMask = instrument.Open, HighWithMask = instrument.High, LowWithMask = instrument.Low, ValTodayWithMask = instrument.Volume * instrument.Lot * instrument.Last,
                VolTodayWithMask = instrument.Volume, NumTradesWithMask = instrument.NumTrades,
            };
        }

        /// <summary>
        /// The book around the mid price, with the user's working limit orders added to their
        /// levels.
        /// </summary>
        private OrderBookEntity Book(Instrument instrument)
        {
            var levels = new SortedDictionary<double, OrderBookLevelEntity>();
            for (var i = 1; i <= Depth; i++)
            {
                var ask = Math.Round(instrument.Mid + i * instrument.Step, 6);
                var bid = Math.Round(instrument.Mid - i * instrument.Step, 6);
                levels[ask] = new OrderBookLevelEntity { LineId = -1, Price = ask, SellQty = 100 * i + _random.Next(50) };
                levels[bid] = new OrderBookLevelEntity { LineId = -1, Price = bid, BuyQty = 100 * i + _random.Next(50) };
            }
            foreach (var order in _orders.Values.Where(o => o.IdObject == instrument.IdObject && o.IdOrderStatus == OrderStatus.Accepted && o.IdOrderType == OrderType.LMT))
            {
                var price = Math.Round(order.LimitPrice, 6);
                OrderBookLevelEntity level;
                if (!levels.TryGetValue(price, out level))
                    levels[price] = level = new OrderBookLevelEntity { LineId = -1, Price = price };
                if (order.BuySell == OrderDirection.Buy)
                    level.BuyQty += order.Rest;
                else
                    level.SellQty += order.Rest;
            }
            // the client reads a book as a whole (Init: price-keyed levels, LineId -1) with a newer revision
            var data = levels.Values.Reverse().ToArray();
            instrument.Revision++;
            foreach (var level in data)
                level.Revision = instrument.Revision;
            return new OrderBookEntity { IdFI = instrument.IdFi, IdBoard = Board, Data = data, Count = data.Length, BaTime = DateTime.Now, Flags = InitFlagType.Init };
        }

        /// <summary>
        /// A news item typed into the stand-in (its headline and body the line) goes to the readers of the
        /// headlines as a new one.
        /// </summary>
        public void AddNews(string headline)
        {
            lock (_lock)
            {
                News.Add(new[] { headline, headline });
                NewsTimes.Add(DateTime.Now);
                Emit(EntityType.NewsBrief, 0, new NewsEntity { IdNews = News.Count, IdNewsFlow = 1, DtNews = NewsTimes[News.Count - 1], SubjectNews = headline, Operation = Operation.Insert, Version = News.Count });
            }
        }

        /// <summary>
        /// A change goes out at once, under the lock, so each packet shows the state of its change.
        /// </summary>
        private void Emit(EntityType flow, int key, params IADSerializable[] entities)
        {
            Changed?.Invoke(flow, key, entities);
        }

        #endregion

        private sealed class Instrument
        {
            public int IdFi, IdObject, Lot, IdObjectBase;
            public string Symbol, Name, Isin;
            public ObjectType Type;
            public double Step, Mid, Last, Open, High, Low;
            // the broker's discount of a held piece (the share of its value the money must cover); 0: none
            public double Discount;
            public long Volume, NumTrades, Revision;
            public readonly List<AllTradeEntity> Trades = new List<AllTradeEntity>();
            public readonly List<OhlcvDataPointEntity> Bars = new List<OhlcvDataPointEntity>();
        }
    }
}
