/*
 * Describes one allowed combination of object group, market board, document, order, quantity and
 * price types, lifetime and execution type, keyed by IdAllowedOrderParams. The class is not sealed
 * and IdCompressed is virtual, so a subclass may supply a different key.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class AllowedOrderParamEntity : EntityBase, IIdCompressed<Int32>
    {
        #region Implementation of IADSerializable

        public override EntityType TypeID
        {
            get { return EntityType.AllowedOrderParam; }
        }

        #endregion

        #region Implementation of IIdCompressed<int>

        public Int32 IdAllowedOrderParams { get; set; }
        public ObjectGroup IdObjectGroup { get; set; }
        public MarketBoardType IdMarketBoard { get; set; }
        public DocumentType IdDocumentType { get; set; }
        public OrderType IdOrderType { get; set; }
        public QuantityType IdQuantityType { get; set; }
        public PriceType IdPriceType { get; set; }
        public LifeTime IdLifeTime { get; set; }
        public ExecutionType IdExecutionType { get; set; }

        public virtual int IdCompressed
        {
            get { return IdAllowedOrderParams; }
        }

        #endregion

        /// <summary>
        /// Equal only when obj is an AllowedOrderParamEntity or a subclass and the id and all eight
        /// setting fields match; null or any other type gives false. A new property has to be added
        /// to this chain before it affects equality.
        /// </summary>
        protected override bool IsEqualsWithoutVersionInternal(Object obj)
        {
            var other = obj as AllowedOrderParamEntity;

            return other != null && 
                IdAllowedOrderParams == other.IdAllowedOrderParams &&
                IdObjectGroup == other.IdObjectGroup &&
                IdMarketBoard == other.IdMarketBoard &&
                IdDocumentType == other.IdDocumentType &&
                IdOrderType == other.IdOrderType &&
                IdQuantityType == other.IdQuantityType &&
                IdPriceType == other.IdPriceType &&
                IdLifeTime == other.IdLifeTime &&
                IdExecutionType == other.IdExecutionType;
        }
    }
}
