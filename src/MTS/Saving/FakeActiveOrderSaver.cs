/*
 * Active-order saver that keeps nothing: reads report no orders, writes and clears do nothing,
 * conversion reports failure, and waiting finishes at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MTS.Saving
{
    /// <summary>
    /// заглушка сохранятеля, чтобы не делать проверок на наличие сохранятеля
    /// </summary>
    public class FakeActiveOrderSaver : IActiveOrderSaver
    {
        public event Action<Exception, string, int> OnSeriousError;
        public SignalSaverType SaverType => SignalSaverType.Fake;

        public List<ActiveOrderParameters> GetAllActiveOrders()
        {
            // Returns null rather than an empty list, so callers must check for null before
            // iterating.
            return null;
        }

        public bool ConvertTo(IActiveOrderSaver activeOrderSaver)
        {
            return false;
        }

        public void CreateUpdateActiveOrders(List<ActiveOrderParameters> activeOrders, bool async = true)
        {

        }

        public void ClearAllItems()
        {

        }

        public Task WaitSaver(int timeToStart = 0)
        {
            // Hands back an already completed task, so awaiting callers continue without delay.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            tcs.SetResult(true);
            return tcs.Task;
        }
    }
}
