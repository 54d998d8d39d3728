/*
 * Groups client operations that share one time into a chart point keyed by price, and maps drawn
 * rectangles back to those operations. AddOperation fills Operations and the price-to-direction
 * map. Reset copies Operations into Operations2Show and clears the rectangles, and Join then adds
 * another point's operations at one price to Operations2Show and hides that point. Because Reset
 * discards whatever Join added, Reset comes first. Only the time is serialized; operations, prices
 * and areas are not written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SELRABEX.Common.DataStructures
{
    public sealed class OperationPoint : DataPoint, ITrianglePoint
    {
        public bool Visible { get; set; }

        /// <summary>
        /// Deserialize information of the class from binary format. <see cref="BinaryReader"/>
        /// </summary>
        /// <param name="reader"> </param>
        /// <param name="typeId"></param>
        public override void Deserialize(Helpers.BinaryReaderNullable reader, Helpers.EntityType typeId)
        {
            DateTime = reader.ReadDateTime();
        }

        /// <summary>
        /// Serialize information of class to binary format. <see cref="BinaryWriter"/>
        /// </summary>
        /// <param name="writer"> </param>
        /// <param name="typeId"></param>
        public override void Serialize(Helpers.BinaryWriterNullable writer, Helpers.EntityType typeId)
        {
            writer.Write(DateTime);
        }

        public readonly SortedList<double, List<ClientOperationEntity>> Operations = new SortedList<double, List<ClientOperationEntity>>();
        /// <summary>
        /// Empty until Reset or Join fills it; GetInformation reads it for each price that has a
        /// rectangle.
        /// </summary>
        public readonly SortedList<double, List<ClientOperationEntity>> Operations2Show = new SortedList<double, List<ClientOperationEntity>>();
        /// <summary>
        /// Holds the direction of the first operation seen at each price; later operations at that
        /// price leave it unchanged.
        /// </summary>
        private readonly SortedList<double, OrderDirection> _prices = new SortedList<double, OrderDirection>();

        /// <summary>
        /// Callers fill this through Areas, one rectangle per price; Reset empties it.
        /// </summary>
        private readonly SortedList<double, Rectangle> _areas = new SortedList<double, Rectangle>();

        #region implementation ITrianglePoint

        public OperationPoint(DateTime time)
        {
            Visible = true;
            DateTime = time;
            // Identity comes from the time alone, so points built from the same time get the same
            // identity.
            Identity = DataPoint.SecondsFromDateTime(time);
        }

        public void AddOperation(ClientOperationEntity operation)
        {
            if (!Operations.ContainsKey(operation.Price))
            {
                Operations.Add(operation.Price, new List<ClientOperationEntity> { operation });
            }
            else
            {
                Operations[operation.Price].Add(operation);
            }
            if (!_prices.ContainsKey(operation.Price))
            {
                _prices.Add(operation.Price, operation.BuySell);
            }
        }

        public SortedList<double, OrderDirection> Prices { get { return GetPrices(); } }

        private SortedList<double, OrderDirection> GetPrices()
        {
            return _prices;
        }

        public SortedList<double, Rectangle> Areas
        {
            get { return _areas; }
        }

        List<object> ITrianglePoint.GetInformation(int x, int y)
        {
            // Hit test: a click inside several price rectangles returns the operations of all of
            // them, in ascending price order.
            return (from pt in Areas
                    where pt.Value.Contains(x, y)
                    from operation in Operations2Show[pt.Key]
                    select (object)operation).ToList();
        }

        #endregion

        public double LowPrice
        {
            get
            {
                // Keys are sorted ascending, so prices 10.5, 11 and 12 give 10.5 here and 12 from
                // HighPrice; with no prices both return NaN.
                return _prices.Count > 0 ? _prices.Keys.First() : double.NaN;
            }
        }
        public double HighPrice
        {
            get
            {
                return _prices.Count > 0 ? _prices.Keys.Last() : double.NaN;
            }
        }

        public void Join(ITrianglePoint point, double price)
        {
            var trianglePoint = (OperationPoint)point;
            if (trianglePoint != null)
            {
                SortedList<long, ClientOperationEntity> ops;
                // Only the given price is taken from the other point; its operations at other
                // prices are left out.
                if (trianglePoint.TryGetPrice(price, out ops))
                {
                    if (!Operations2Show.ContainsKey(price))
                    {
                        Operations2Show.Add(price, new List<ClientOperationEntity>());
                    }
                    // Appends without checking for repeats, so joining the same point twice lists
                    // its operations twice.
                    Operations2Show[price].AddRange(ops.Values);
                }
                // The other point is hidden even when it had no operations at this price.
                point.Visible = false;
            }
        }

        private bool TryGetPrice(double price, out SortedList<long, ClientOperationEntity> ops)
        {
            var result = false;
            ops = null;
            List<ClientOperationEntity> list;
            if (Operations.TryGetValue(price, out list))
            {
                // Re-keying by IdOperation orders the copied operations by id; two operations at
                // one price with the same IdOperation make Add throw.
                ops = new SortedList<long, ClientOperationEntity>();
                foreach (var op in list)
                {
                    ops.Add(op.IdOperation, op);
                }
                result = ops.Count > 0;
            }
            return result;
        }

        public void Reset()
        {
            Areas.Clear();
            // Lists are emptied but their keys stay, so prices added only by Join remain as empty
            // entries.
            foreach (var pt in Operations2Show)
            {
                pt.Value.Clear();
            }
            foreach (var operation in Operations)
            {
                if (!Operations2Show.ContainsKey(operation.Key))
                {
                    Operations2Show.Add(operation.Key, new List<ClientOperationEntity>());
                }
                Operations2Show[operation.Key].AddRange(operation.Value);
            }
        }
    }
}
