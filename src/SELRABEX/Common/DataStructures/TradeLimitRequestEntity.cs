/*
 * Requests a trade limit for an account, section, instrument and board, with document type, repo
 * terms, direction, price, order type and limit request type. Its type id is MC82, and it carries
 * no Serializable attribute. Copy transfers fields from another request of the same type, and
 * IdLock returns IdAccount.
 */
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    public class TradeLimitRequestEntity : EntityBase, IDLockable, IFromFrontEnd
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC82_TradeLimitRequestEntity;
            }
        }

        [DataMember]
        public int IdAccount { get; set; }

        [DataMember]
        public int IdRazdel { get; set; }

        [DataMember]
        public int IdObject { get; set; }

        [DataMember]
        public MarketBoardType IdMarketBoard { get; set; }

        [DataMember]
        public DocumentType IdDocumentType { get; set; }

        [DataMember]
        public double RepoRate { get; set; }

        [DataMember]
        public int RepoDays { get; set; }

        [DataMember]
        public OrderDirection BuySell { get; set; }

        [DataMember]
        public double Price { get; set; }

        [DataMember]
        public OrderType IdOrderType { get; set; }

        [DataMember]
        public int IdRequest { get; set; }

        [DataMember]
        public LimitRequestType LimitRequestType { get; set; }

        [DataMember]
        public int FromFrontEndNumber { get; set; }

        /// <summary>
        /// Copies twelve of the thirteen data members. LimitRequestType is not assigned, so it
        /// keeps this object's own value. Unlike the limit request classes that use PackManager,
        /// this copy takes a typed argument and throws NullReferenceException when from is null.
        /// </summary>
        public void Copy(TradeLimitRequestEntity from)
        {
            this.IdAccount = from.IdAccount;
            this.IdRazdel = from.IdRazdel;
            this.IdObject = from.IdObject;
            this.IdMarketBoard = from.IdMarketBoard;
            this.IdDocumentType = from.IdDocumentType;
            this.RepoRate = from.RepoRate;
            this.RepoDays = from.RepoDays;
            this.BuySell = from.BuySell;
            this.Price = from.Price;
            this.IdOrderType = from.IdOrderType;
            this.IdRequest = from.IdRequest;
            this.FromFrontEndNumber = from.FromFrontEndNumber;
        }

        /// <summary>
        /// Recomputed from IdAccount on each read and not a data member.
        /// </summary>
        public int IdLock
        {
            get
            {
                return IdAccount;
            }
        }
    }
}
