#region Using namespace

using System;
using System.IO;
using System.Linq;
using SELRABEX.Common.Helpers;

#endregion

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// A chart point that marks a single buy or sell at a given time and price.
    /// </summary>
    public class BuySellPoint : DataPoint
    {
        public double Price;
        /// <summary>
        /// The direction and real flags are accepted but not stored, so only time, id and price
        /// survive construction.
        /// </summary>
        public BuySellPoint(DateTime time, long id, OrderDirection dir, double price, bool real)
        {
            DateTime = time;
            identity = id;
            Price = price;
        }

        public override double AsValue
        {
            get { return Price; }
        }

        /// <summary>
        ///   Deserialize information of the class from binary format. <see cref="BinaryReader" />
        /// </summary>
        /// <param name="reader"> </param>
        /// <param name="typeId"> </param>
        public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
        {
            // Fields must be read in the same order Serialize writes them: time first, then price.
            DateTime = reader.ReadDateTime();
            Price = reader.ReadDouble();
        }

        /// <summary>
        ///   Serialize information of class to binary format. <see cref="BinaryWriter" />
        /// </summary>
        /// <param name="writer"> </param>
        /// <param name="typeId"> </param>
        public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
        {
            // Only time and price are written, so identity is not saved by this method.
            writer.Write(DateTime);
            writer.Write(Price);
        }
    }
}
