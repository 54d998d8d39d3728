/*
 * Asks for SMS confirmation of a certificate for an account and subaccount. It is a data-contract
 * entity with type id MC316, and IdLock exposes IdAccount as its lock key. IdLock has no
 * DataMember attribute, so the data contract leaves it out and derives it again on read.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public class RequestForCertificateConfirmationSmsEntity : EntityBase, IDLockable, IFromFrontEnd
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC316_RequestForCertificateConfirmationSMSEntity;
            }
        }

        [DataMember]
        public int IdAccount { get; set; }

        [DataMember]
        public int IdSubAccount { get; set; }

        [DataMember]
        public int IdRequest { get; set; }

        [DataMember]
        public long IdCertificate { get; set; }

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
