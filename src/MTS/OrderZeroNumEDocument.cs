/*
 * Tracks an order known so far only by its client document number, collecting NumEDocument,
 * status, the order and any broker error as they are set; status starts as null.
 */
namespace MTS
{
    using SELRABEX.Common.DataStructures;

    public class OrderZeroNumEDocument
    {
        public string ClientNumEDocument { get; private set; }

        public Messages BrokerErrorMessage { get; set; }

        public OrderStatus? OrderStatus { get; set; }

        public long NumEDocument { get; set; }

        public OrderEntityEx Order { get; set; }

        public OrderZeroNumEDocument(string clientNumEDocument)
        {
            OrderStatus = null;
            ClientNumEDocument = clientNumEDocument;
        }
    }
}
