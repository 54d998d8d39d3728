/*
 * Holds one client operation as a flat set of settable fields (ids, times, quantity, price, yield,
 * repo and settlement data) and reports its entity type as ClientOperation. Its one behaviour is
 * ordering by IdOperation alone, so sorting puts operations in ascending IdOperation order
 * regardless of time or status.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class ClientOperationEntity : EntityBase, IComparable
    {
        public override EntityType TypeID => EntityType.ClientOperation;

        public int IdOperation { get; set; }
        public DateTime TimeOperation { get; set; }
        public MarketBoardType IdMarketBoard { get; set; }
        public OperationType IdOperationType { get; set; }
        public int IdObject { get; set; }
        public OrderDirection BuySell { get; set; }
        public double Quantity { get; set; }
        public int IdObjectCurrency { get; set; }
        public double Price { get; set; }
        public double Yield { get; set; }
        public int RepoTerm { get; set; }
        public DateTime SettleDate { get; set; }
        public DateTime DeliveryDate { get; set; }
        public OperationStatus IdOperationStatus { get; set; }
        public int IdSubAccount { get; set; }
        public int IdRazdel { get; set; }
        public int IdAccount { get; set; }
        public string Description { get; set; }
        public long NumEDocument { get; set; }
        public DateTime RepoDate { get; set; }
        public long ExtOperNo { get; set; }
        public double Value { get; set; }
        public double AccruedInt { get; set; }

        /// <summary>
        /// Compares only IdOperation: an operation with 5 against one with 9 gives a negative
        /// result. The argument is cast directly, so a null argument raises NullReferenceException
        /// and any other type raises InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return IdOperation.CompareTo(((ClientOperationEntity)obj).IdOperation);
        }
    }
}
