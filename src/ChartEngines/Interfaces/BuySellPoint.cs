/*
 * Data point for a trade marker at a time and price, whose chart value is the price. Serialization
 * writes DateTime then Price and reads them back in the same order, so the two methods must change
 * together; the identity set in the constructor is not part of that stream.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace ChartEngines.Interfaces
{
    public class BuySellPoint : DataPoint
    {
        public double Price;

        public override double AsValue
        {
            get
            {
                return Price;
            }
        }

        public BuySellPoint(System.DateTime time, long id, OrderDirection dir, double price, bool real)
        {
            DateTime = time;
            identity = id;
            Price = price;
        }
        public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
        {
            DateTime = reader.ReadDateTime();
            Price = reader.ReadDouble();
        }

        public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
        {
            writer.Write(DateTime);
            writer.Write(Price);
        }
    }
}
