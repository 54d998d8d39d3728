/*
 * Answers a certificate SMS confirmation request. It inherits every request field and the
 * account-based IdLock, and adds an error code, error text and reference. Its type id is
 * overridden to MC317 so it differs from the request.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public sealed class ResponseForCertificateConfirmationSmsEntity : RequestForCertificateConfirmationSmsEntity
    {
        [DataMember]
        public Messages ErrorCode { get; set; }

        [DataMember]
        public string ErrorText { get; set; }

        [DataMember]
        public string Reference { get; set; }

        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC317_ResponseForCertificateConfirmationSMSEntity;
            }
        }
    }
}
