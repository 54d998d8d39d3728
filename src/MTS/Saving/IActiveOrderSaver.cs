/*
 * A saver for active order parameters that reads all orders as one list and writes lists back.
 * Being an IBaseSaver, it can convert to another active order saver.
 */
using System.Collections.Generic;
using TA;

namespace MTS.Saving
{
    public interface IActiveOrderSaver : IBaseSaver<IActiveOrderSaver>
    {
        SignalSaverType SaverType { get; }

        List<ActiveOrderParameters> GetAllActiveOrders();

        void CreateUpdateActiveOrders(List<ActiveOrderParameters> activeOrders, bool async = true);
    }
}
