/*
 * Describes which orders to cancel: every active order, postponed ones other than position closes
 * (off by default), and an explicit list of order ids, held as the same list passed in.
 */
namespace MTS
{
    using System.Collections.Generic;

    public class KillActiveOrdersObject
    {
        public bool ClearActiveOrders { get; private set; }

        public bool ClearPostponedExceptClosePosition { get; private set; }

        public List<long> OrderIdsToCancel { get; private set; }

        public KillActiveOrdersObject(bool clearActiveOrders, List<long> orderIdsToCancel, bool clearPostponedExceptClosePosition = false)
        {
            ClearActiveOrders = clearActiveOrders;
            OrderIdsToCancel = orderIdsToCancel;
            ClearPostponedExceptClosePosition = clearPostponedExceptClosePosition;
        }
    }
}
