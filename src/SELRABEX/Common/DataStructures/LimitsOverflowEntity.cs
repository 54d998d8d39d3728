/*
 * Describes a limit overflow as a serializable data-contract entity. It carries a message, the
 * command type concerned, a list of integer flow keys, a wait value and a subscribe type, and its
 * type id is always MC75_LimitsOverflowEntity.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public sealed class LimitsOverflowEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC75_LimitsOverflowEntity;
            }
        }

        [DataMember]
        public Messages Message { get; set; }

        [DataMember]
        public EntityType CommandType { get; set; }

        [DataMember]
        public List<Int32> FlowKeys { get; set; }

        [DataMember]
        public Int64 DtToWait { get; set; }

        [DataMember]
        public SubscribeType SubscribeType { get; set; }
    }
}
