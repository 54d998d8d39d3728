/*
 * Asks for a binary electronic document to be signed with a certificate and an SMS code, together
 * with its account, subaccount, client order number, sign time and reference. Its type id is
 * MC318. IdLock has no DataMember attribute, so it is not serialized and always returns IdAccount,
 * making every request from the same account share one lock key.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public class RequestForSigningCertificateWithSmsEntity : EntityBase, IDLockable, IFromFrontEnd
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC318_RequestForSigningCertificateWithSms;
            }
        }

        [DataMember]
        public int IdAccount { get; set; }
        [DataMember]
        public int IdSubAccount { get; set; }
        [DataMember]
        public uint ClientOrderNum { get; set; }
        [DataMember]
        public byte[] BinaryEDocument { get; set; }
        [DataMember]
        public long IdCertificate { get; set; }
        [DataMember]
        public DateTime SignTime { get; set; }
        [DataMember]
        public string SmsCode { get; set; }
        [DataMember]
        public string Reference { get; set; }

        public int IdLock
        {
            get
            {
                return IdAccount;
            }
        }

        [DataMember]
        public int FromFrontEndNumber { get; set; }
    }
}
