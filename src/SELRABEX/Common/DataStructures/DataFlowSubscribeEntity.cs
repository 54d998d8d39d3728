/*
 * Describes a data flow subscription: the entity type to receive, the flow keys, the subscribe
 * type and a delay, sent as an EtDataFlowSubscribe entity. FlowKeys is never created here and
 * starts as null.
 */
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class DataFlowSubscribeEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtDataFlowSubscribe; }
        }

        public EntityType DataFlowType
        {
            get;
            set;
        }

        public List<int> FlowKeys
        {
            get;
            set;
        }

        public SubscribeType SubscribeType
        {
            get;
            set;
        }

        public int Delay
        {
            get;
            set;
        }
    }
}
