/*
 * Carries a certificate update: the certificate id, the action to apply, and a signature as raw
 * bytes with its own id and signing time. It is a serializable data-contract entity typed MC85.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public sealed class UpdateCertificateEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC85_UpdateCertificateEntity;
            }
        }

        [DataMember]
        public Int64 IdCertificate { get; set; }

        [DataMember]
        public CertificateActionType Action { get; set; }

        [DataMember]
        public Int64 IdCertificateSignature { get; set; }

        [DataMember]
        public Byte[] Signature { get; set; }

        [DataMember]
        public DateTime SignTime { get; set; }
    }
}
