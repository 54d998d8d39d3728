using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.Helpers;
using System;

namespace SELRABEX.Common.DataStructures
{

    /// <summary>
    /// Client-side order book for one instrument, keyed by price.
    /// </summary>
    public class LocalQueue : RevisionEntityBase
    {
        /// <summary>
        /// Keys are the levels' prices.
        /// </summary>
        public readonly SortedList<double, LocalOrderBookLevel> QueueLines = new SortedList<double, LocalOrderBookLevel>();

        public long SumBuy;
        public long SumSell;

        /// <summary>
        /// Start values lie outside any real price, so the first real buy or sell replaces them.
        /// </summary>
        public double LocalBestBuy = double.MinValue;
        public double LocalBestSell = double.MaxValue;

        public override EntityType TypeID
        {
            get { return EntityType.EtLocalQueue; }
        }

        public DateTime BaTime { get; set; }

        public LocalQueue()
        {
        }

        public LocalQueue(int idFi)
        {
            IdFi = idFi;
        }

        public int IdFi { get; set; }

        public override string ToString()
        {
            // Each entry carries its own trailing newline before being joined with "; ". An empty
            // book prints "Empty".
            var list = QueueLines.Select(x => x.Key + ":" + x.Value + "\n").ToList();
            return list.Count <= 0 ? "Empty" : list.Aggregate((l, r) => l + "; " + r);
        }
    }

    /// <summary>
    /// Локальный уровень стакана
    /// </summary>
    /// <version>4.0.2174.1727</version>
    public class LocalOrderBookLevel: OrderBookLevelEntity
    {
        /// <summary>
        /// Средняя цена сделок на уровне
        /// </summary>
        public double PriceAverage { get; set; }

        /// <summary>
        /// Общее количество
        /// <remarks>
        /// Изменение уровня на величину (таймфрейм)
        /// </remarks>
        /// </summary>
        public int SumQuantity { get; set; }

        /// <summary>
        /// Общее количество лотов на покупку
        /// </summary>
        public int SumBuyQuantity { get; set; }

        /// <summary>
        /// Общее количество лотов на продажу
        /// </summary>
        public int SumSellQuantity { get; set; }

        /// <summary>
        /// Время биржи
        /// </summary>
        public DateTime ExchangeTime { get; set; }

        /// <summary>
        /// Время локального обновления очереди
        /// <remarks>
        /// При обновлении на основе таймфрейма
        /// </remarks>
        /// </summary>
        public DateTime BaTime { get; set; }

        /// <summary>
        ///  Разница между клиентским и серверным временем
        /// </summary>
        public int TimeDif1 { get; set; }

        /// <summary>
        ///   Разница между временем на сервере отправки пакета и серверным временем вставки заявки в очередь
        /// </summary>
        public int TimeDif2 { get; set; }

        /// <summary>
        ///  Разница по времени между вставкой в очередь и временем передачи пакета клиенту
        /// </summary>
        public int TimeDif3 { get; set; }
    }
}
