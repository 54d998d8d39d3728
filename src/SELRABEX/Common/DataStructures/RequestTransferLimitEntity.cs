/*
 * Requests a transfer limit between two sections for an account, subaccount and currency object,
 * carrying login, device, place and front-end details; its type id is MC312. Copy first delegates
 * to PackManager.Instance.Copy and then, only when the source is this type or a subclass, assigns
 * the login, device, place, target and currency fields explicitly. IdLock returns IdAccount and is
 * not a data member.
 */
using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;
using NetProtocol.Managers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    [Serializable]
    public class RequestTransferLimitEntity : EntityBase, IDLockable, IFromFrontEnd
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC312_RequestTransferLimitEntity;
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
        public int IdObjectCurrency { get; set; }

        [DataMember]
        public int TargetIdRazdel { get; set; }

        /// <summary>
        /// Accepts any object. For a RequestTransferLimitEntity, including
        /// ResponseTransferLimitEntity, the nine fields below are assigned after the PackManager
        /// call, so their values come from the source whatever that call set. For any other type,
        /// or a null, only the PackManager call runs.
        /// </summary>
        public void Copy(object entity)
        {
            PackManager.Instance.Copy(this, entity);
            // The as cast yields null for other types rather than throwing, which is what makes
            // the explicit block optional.
            var selfEntity = entity as RequestTransferLimitEntity;
            if (selfEntity != null)
            {
                // The explicit list assigns none of the Id fields and none of the subclass
                // response fields; those are left to the PackManager call.
                this.LoginId = selfEntity.LoginId;
                this.DeviceId = selfEntity.DeviceId;
                this.LoginName = selfEntity.LoginName;
                this.Place = selfEntity.Place;
                this.PlaceCode = selfEntity.PlaceCode;
                this.TargetPlace = selfEntity.TargetPlace;
                this.TargetPlaceCode = selfEntity.TargetPlaceCode;
                this.CurrCode = selfEntity.CurrCode;
                this.FromFrontEndNumber = selfEntity.FromFrontEndNumber;
            }
        }

        /// <summary>
        /// Derived from IdAccount on each read, so it changes whenever IdAccount does.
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
        public string TargetPlace { get; set; }

        [DataMember]
        public string TargetPlaceCode { get; set; }

        [DataMember]
        public string CurrCode { get; set; }

        [DataMember]
        public int FromFrontEndNumber { get; set; }
    }
}
