/*
 * Holds a transfer order as returned: the inherited client transfer order plus the client document
 * number, error code and error text, under type MC311.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public sealed class TransferOrderEntity : ClientTransferOrderEntity
    {
        [DataMember]
        public string ClientNumEDocument { get; set; }
        [DataMember]
        public Messages ErrorCode { get; set; }
        [DataMember]
        public string ErrorText { get; set; }

        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC311_TransferOrderEntity;
            }
        }
    }
}
