/*
 * Answers a trade limit request with a Quantity on top of every request field, under type MC83.
 * The inherited Copy does not carry Quantity.
 */
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    public sealed class TradeLimitResponseEntity : TradeLimitRequestEntity
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC83_TradeLimitResponseEntity;
            }
        }

        [DataMember]
        public int Quantity { get; set; }
    }
}
