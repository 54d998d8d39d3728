/*
 * Answers a withdrawal limit request with an Amount, error code and error text on top of every
 * request field, under type id MC302. The inherited Copy assigns none of these three explicitly.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public sealed class ResponseWithdrawalLimitEntity : RequestWithdrawalLimitEntity
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC302_ResponseWithdrawalLimitEntity;
            }
        }

        [DataMember]
        public double Amount { get; set; }

        [DataMember]
        public Messages ErrorCode { get; set; }

        [DataMember]
        public string ErrorText { get; set; }
	}
}
