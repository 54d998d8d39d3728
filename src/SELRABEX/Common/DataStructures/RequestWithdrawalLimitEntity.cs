/*
 * Requests a withdrawal limit for an account, subaccount, section and currency object, carrying
 * login, device, place and front-end details; its type id is MC301. Copy calls
 * PackManager.Instance.Copy first. When the source is a RequestWithdrawalLimitEntity or a
 * subclass, it then assigns the login, device, place, currency code and front-end number
 * explicitly. IdLock returns IdAccount.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;
using NetProtocol.Managers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public class RequestWithdrawalLimitEntity : EntityBase, IDLockable, IFromFrontEnd
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC301_RequestWithdrawalLimitEntity;
            }
        }

        [DataMember]
        public int IdRequest { get; set; }

        [DataMember]
        public int IdAccount { get; set; }

        [DataMember]
        public int IdSubAccount { get; set; }

        [DataMember]
        public int IdRazdel { get; set; }

        [DataMember]
        public TsObjectCurrency IdObjectCurrency { get; set; }

        /// <summary>
        /// A source of any other type, or null, gets only the PackManager call. For a matching
        /// source, the seven assignments below run after that call and so decide those fields.
        /// </summary>
        public void Copy(object entity)
        {
            PackManager.Instance.Copy(this, entity);
            var selfEntity = entity as RequestWithdrawalLimitEntity;
            if (selfEntity != null)
            {
                // Unlike the transfer variant, there are no target place fields here, and the Id
                // fields are not assigned explicitly.
                this.LoginId = selfEntity.LoginId;
                this.DeviceId = selfEntity.DeviceId;
                this.LoginName = selfEntity.LoginName;
                this.Place = selfEntity.Place;
                this.PlaceCode = selfEntity.PlaceCode;
                this.CurrCode = selfEntity.CurrCode;
                this.FromFrontEndNumber = selfEntity.FromFrontEndNumber;
            }
        }

        /// <summary>
        /// Recomputed from IdAccount on every read and has no DataMember attribute, so it is never
        /// serialized.
        /// </summary>
        public int IdLock
        {
            get
            {
                return IdAccount;
            }
        }

        [DataMember]
        public int LoginId { get; set; }

        [DataMember]
        public string DeviceId { get; set; }

        [DataMember]
        public string LoginName { get; set; }

        [DataMember]
        public string Place { get; set; }

        [DataMember]
        public string PlaceCode { get; set; }

        [DataMember]
        public string CurrCode { get; set; }

        [DataMember]
        public int FromFrontEndNumber { get; set; }
	}
}
