/*
 * Holds one allowed order status record, made of an integer id, a code string and a description
 * string. It is a serializable data-contract entity whose type id is always MC60_AllowOrderStatus.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public sealed class AllowOrderStatusEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC60_AllowOrderStatus;
            }
        }

        [DataMember]
        public Int32 IdAllowOrderStatus { get; set; }

        [DataMember]
        public String CodeAllowOrderStatus { get; set; }

        [DataMember]
        public String DescAllowOrderStatus { get; set; }
    }
}
