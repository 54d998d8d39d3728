/*
 * Models a tradable object's exchanges and market boards and works out which boards can be used
 * for it. Asset keeps UniversalExchange entries, treats the first as the default, and checks each
 * board through DataStorageShared, which maps an object id and board to an instrument id and a
 * board entity. The internal classes mirror JSON for errors, exchanges, markets and instruments,
 * each field bound to its key by JsonProperty.
 */
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core.Model.MultiMarketAssets
{
    public class Asset
    {
        public int IdObject { get; set; }

        public UniversalExchange[] Exchanges { get; set; }

        /// <summary>
        /// First exchange, or null when Exchanges is null or empty.
        /// </summary>
        public UniversalExchange DefaultExchange => Exchanges?.Length > 0 ? Exchanges[0] : null;

        /// <summary>
        /// Liquid board of the default exchange if it passes IsMarketBoardAvailable; no exchanges,
        /// an unknown liquid board or a rejected board all give Unknown.
        /// </summary>
        public MarketBoardType LiquidMarket
        {
            get
            {
                var de = DefaultExchange;
                if (de == null) return MarketBoardType.Unknown;

                var mb = de.LiquidMarketBoard;
                if (mb == MarketBoardType.Unknown) return MarketBoardType.Unknown;

                if (!IsMarketBoardAvailable(mb)) return MarketBoardType.Unknown;
                return mb;
            }
        }

        public MarketBoardEntity LiquidMarketBoard => DataStorageShared.GetMarketBoard(LiquidMarket);

        /// <summary>
        /// Liquid board of every exchange in order, Unknown entries included; reading it throws
        /// ArgumentNullException if Exchanges is null.
        /// </summary>
        public IEnumerable<MarketBoardType> LiquidMarkets => Exchanges.Select(e => e.LiquidMarketBoard);
        /// <summary>
        /// Boards that GetMarketBoard cannot resolve to an entity are dropped.
        /// </summary>
        public IEnumerable<MarketBoardEntity> LiquidMarketBoards => LiquidMarkets.Select(DataStorageShared.GetMarketBoard).Where(mb => mb != null);

        /// <summary>
        /// Yields usable boards in priority order: the default exchange's liquid board, then the
        /// other exchanges' liquid boards, then every exchange's non-first boards. Nothing is
        /// yielded when LiquidMarket is Unknown, which also means Exchanges is non-null in the
        /// loops. A board listed by two exchanges is yielded twice.
        /// </summary>
        public IEnumerable<MarketBoardType> AvailableMarkets
        {
            get
            {
                var mb = LiquidMarket;
                if (mb == MarketBoardType.Unknown) yield break;

                if (IsMarketBoardAvailable(mb)) yield return mb;

                foreach (var e in Exchanges.Skip(1))
                {
                    if (IsMarketBoardAvailable(e.LiquidMarketBoard))
                        yield return e.LiquidMarketBoard;
                }

                // Skip(1) leaves out each exchange's first board, the position LiquidMarketBoard
                // reads.
                foreach (var e in Exchanges)
                {
                    foreach (var m in e.MarketBoards.Skip(1))
                    {
                        if (IsMarketBoardAvailable(m))
                            yield return m;
                    }
                }
            }
        }

        public IEnumerable<MarketBoardEntity> AvailableMarketBoards => AvailableMarkets.Select(DataStorageShared.GetMarketBoard).Where(mb => mb != null);

        /// <summary>
        /// Swop and Foreignshares are never available; any other board is available only when
        /// GetIdFI returns something other than DefaultIdFi for this object on that board.
        /// </summary>
        public bool IsMarketBoardAvailable(MarketBoardType idMarketBoard)
        {
            if (idMarketBoard == MarketBoardType.Swop ||
                idMarketBoard == MarketBoardType.Foreignshares)
                return false;

            return DataStorageShared.GetIdFI(IdObject, idMarketBoard) != DataStorageShared.DefaultIdFi;
        }

        /// <summary>
        /// For IdObject 42 with one exchange that prints as E, the result is "42 [E]".
        /// </summary>
        public override string ToString()
        {
            return $"{IdObject} " +
                   $"[{string.Join(", ", Exchanges.Select(e => e.ToString()))}]";
        }
    }

    class Error
    {
        /// <summary>
        /// Описание ошибки на русском языке
        /// </summary>
        [Newtonsoft.Json.JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Код ошибки
        /// </summary>
        [Newtonsoft.Json.JsonProperty("errorCode")]
        public string ErrorCode { get; set; }
        /// <summary>
        /// Уникальный идентификатор запроса, который можно использовать для решения проблем
        /// </summary>
        [Newtonsoft.Json.JsonProperty("requestId")]
        public string RequestId { get; set; }
        /// <summary>
        /// Версия API
        /// </summary>
        [Newtonsoft.Json.JsonProperty("apiVersion")]
        public string ApiVersion { get; set; }
    }

    class Exchange
    {
        /// <summary>
        /// Уникальный идентификатор биржи
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string ExchangeId { get; set; }
        /// <summary>
        /// Торговый режим, который считается ликвидным для данной биржи
        /// </summary>
        [Newtonsoft.Json.JsonProperty("liquidMarketId")]
        public string LiquidMarketId { get; set; }
        /// <summary>
        /// Название ликвидного торгового режима
        /// </summary>
        [Newtonsoft.Json.JsonProperty("liquidMarketName")]
        public string LiquidMarketName { get; set; }
        /// <summary>
        /// Перечень торговых режимов
        /// </summary>
        [Newtonsoft.Json.JsonProperty("markets")]
        public Market[] Markets { get; set; }                
    }

    class FinInstrument
    {
        /// <summary>
        /// Международный идентификационный номер ценной бумаги
        /// </summary>
        [Newtonsoft.Json.JsonProperty("isin")]
        public string ISIN { get; set; }
        /// <summary>
        /// Тикер, указанный на сайте
        /// </summary>
        [Newtonsoft.Json.JsonProperty("symbolObject")]
        public string SymbolObject { get; set; }
        /// <summary>
        /// Уникальный идентификатор биржи, которую алгоритм считает наиболее приоритетной
        /// </summary>
        [Newtonsoft.Json.JsonProperty("defaultExchangeId")]
        public string DefaultExchangeId { get; set; }
        /// <summary>
        /// Перечень информации о бирже, представленный в виде массива
        /// </summary>
        [Newtonsoft.Json.JsonProperty("exchanges")]
        public Exchange[] Exchanges { get; set; }                
    }

    /// <summary>
    /// Exchange record used by Asset, holding its boards in order.
    /// </summary>
    public class UniversalExchange
    {
        public string IdExchange { get; set; }

        public MarketBoardType[] MarketBoards { get; set; }

        /// <summary>
        /// First board when the array is non-empty and LiquidMarketIsUnknown is false, otherwise
        /// Unknown; with two boards and the flag false, the first is returned.
        /// </summary>
        public MarketBoardType LiquidMarketBoard => MarketBoards?.Length > 0 && !LiquidMarketIsUnknown ? MarketBoards[0] : MarketBoardType.Unknown;

        public bool LiquidMarketIsUnknown { get; set; }

        public override string ToString()
        {
            return $"{IdExchange} [{string.Join(", ", MarketBoards)}]";
        }
    }

    class Market
    {
        /// <summary>
        /// Уникальный идентификатор торгового режима
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string MarketId { get; set; }
        /// <summary>
        /// Краткое название торгового режима на русском языке
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name")]
        public string MarketName { get; set; }            
    }
}
