/*
 * Groups client operations that share one time into a chart point and keeps, per price, the
 * operations to display. AddOperation files each operation under its price and records that
 * price's direction. Reset clears Areas and copies every group into Operations2Show; Join then
 * pulls another point's operations at one price into this point's display list and hides the other
 * point. Areas, keyed by price, are filled by callers and let GetInformation return the displayed
 * operations under a mouse position. Only DateTime is serialized.
 */
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;
using System.Drawing;
using System.Collections.Generic;

namespace ChartEngines.Interfaces
{
    public sealed class OperationPoint : DataPoint, ITrianglePoint
    {
        public bool Visible { get; set; }

        public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
        {
            DateTime = reader.ReadDateTime();
        }

        public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
        {
            writer.Write(DateTime);
        }

        /// <summary>
        /// Every operation added, grouped by price in ascending order; Join and Reset read it but
        /// never change it.
        /// </summary>
        public readonly SortedList<double, List<ClientOperationEntity>> Operations = new SortedList<double, List<ClientOperationEntity>>();
        /// <summary>
        /// What is shown: rebuilt from Operations by Reset and extended by Join, so it can also
        /// hold another point's operations.
        /// </summary>
        public readonly SortedList<double, List<ClientOperationEntity>> Operations2Show = new SortedList<double, List<ClientOperationEntity>>();
        
        /// <summary>
        /// Direction of the first operation added at each price; later operations at the same price
        /// don't change it.
        /// </summary>
        private readonly SortedList<double, OrderDirection> _prices = new SortedList<double, OrderDirection>();
        private readonly SortedList<double, Rectangle> _areas = new SortedList<double, Rectangle>();

        public OperationPoint(DateTime time)
        {
            Visible = true;
            DateTime = time;
            // Identity is the time in seconds, so points at the same time share it.
            Identity = SecondsFromDateTime(time);
        }

        public void AddOperation(ClientOperationEntity operation)
        {
            //Operations
            if (!Operations.ContainsKey(operation.Price))
            {
                Operations.Add(operation.Price, new List<ClientOperationEntity> { operation });
            }
            else
            {
                Operations[operation.Price].Add(operation);
            }

            //Prices
            if (!_prices.ContainsKey(operation.Price))
            {
                _prices.Add(operation.Price, operation.BuySell);
            }
        }

        public SortedList<double, OrderDirection> Prices
        {
            get
            {
                return GetPrices();
            }
        }
        private SortedList<double, OrderDirection> GetPrices()
        {
            return _prices;
        }

        public SortedList<double, Rectangle> Areas
        {
            get
            {
                return _areas;
            }
        }

        /// <summary>
        /// Returns every displayed operation whose price area contains (x, y). Each such price must
        /// already be a key in Operations2Show, as Reset makes it for every price in Operations.
        /// </summary>
        List<object> ITrianglePoint.GetInformation(int x, int y)
        {
            return Areas
                .Where(pt => pt.Value.Contains(x, y))
                .SelectMany(pt => Operations2Show[pt.Key])
                .Cast<object>()
                .ToList();
        }

        /// <summary>
        /// Smallest recorded price, since SortedList keys ascend; NaN when no operation was added.
        /// HighPrice mirrors this with the largest key.
        /// </summary>
        public double LowPrice
        {
            get
            {
                if (_prices.Count <= 0)
                {
                    return Double.NaN;
                }
                return _prices.Keys.First();
            }
        }
        public double HighPrice
        {
            get
            {
                if (_prices.Count <= 0)
                {
                    return Double.NaN;
                }
                return _prices.Keys.Last();
            }
        }

        /// <summary>
        /// Appends the other point's operations at price, ordered by IdOperation, to this point's
        /// display list. It hides the other point even when that point had nothing at this price.
        /// Calling it twice for the same pair adds the operations twice.
        /// </summary>
        public void Join(ITrianglePoint point, double price)
        {
            var otp = (OperationPoint)point;
            if (otp != null)
            {
                SortedList<long, ClientOperationEntity> ops;
                if (otp.TryGetPrice(price, out ops))
                {
                    if (!Operations2Show.ContainsKey(price))
                    {
                        Operations2Show.Add(price, new List<ClientOperationEntity>());
                    }
                    Operations2Show[price].AddRange(ops.Values);
                }
                point.Visible = false;
            }
        }

        /// <summary>
        /// Returns false with ops null when the price is unknown. Otherwise it keys the operations
        /// by IdOperation; two operations with the same IdOperation make SortedList.Add throw
        /// ArgumentException.
        /// </summary>
        private bool TryGetPrice(double price, out SortedList<long, ClientOperationEntity> ops)
        {
            bool retval = false;

            ops = null;

            List<ClientOperationEntity> array;
            if (Operations.TryGetValue(price, out array))
            {
                ops = new SortedList<long, ClientOperationEntity>();
                foreach (var op in array)
                {
                    ops.Add(op.IdOperation, op);
                }
                retval = ops.Count > 0;
            }

            return retval;
        }

        /// <summary>
        /// Keys of Operations2Show are kept and only their lists are emptied, so a price that came
        /// only from Join stays as an empty entry.
        /// </summary>
        public void Reset()
        {
            Areas.Clear();
            foreach (var pt in Operations2Show)
            {
                pt.Value.Clear();
            }
            foreach (var pt in Operations)
            {
                if (!Operations2Show.ContainsKey(pt.Key))
                {
                    Operations2Show.Add(pt.Key, new List<ClientOperationEntity>());
                }
                Operations2Show[pt.Key].AddRange(pt.Value);
            }
        }
    }
}
