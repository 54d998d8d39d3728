/*
 * Trade and signal saver that keeps nothing: every getter returns a new empty list, every add,
 * update and clear call does nothing, ConvertTo returns false and WaitSaver completes at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MTS.Saving
{
    /// <summary>
    /// заглушка сохранятеля, чтобы не делать проверок на наличие сохранятеля
    /// </summary>
    public class FakeTradeSignalSaver : ITradeSignalSaver
    {
        public event Action<Exception, string, int> OnSeriousError;
        public SignalSaverType SaverType => SignalSaverType.Fake;

        public List<SignalPoint> GetAllSignalPoints()
        {
            return new List<SignalPoint>();
        }

        public void AddSignalPoint(SignalPoint item)
        {

        }
        public void AddSignalPoints(List<SignalPoint> items)
        {

        }
        public void UpdateSignalPoint(SignalPoint item)
        {

        }

        /// <summary>
        /// The signals dictionary is ignored; a fresh empty list is returned, never null, so
        /// callers can iterate the result directly.
        /// </summary>
        public List<PseudoTrade> GetAllOpenTrades(SortedDictionary<int, SignalPoint> signals)
        {
            return new List<PseudoTrade>();
        }

        public void AddOpenTrade(PseudoTrade item)
        {

        }
        public void AddOpenTrades(List<PseudoTrade> items)
        {

        }

        public List<PseudoTrade> GetAllCloseTrades(SortedDictionary<int, SignalPoint> signals)
        {
            return new List<PseudoTrade>();
        }

        public void AddCloseTrade(PseudoTrade item)
        {

        }
        public void AddCloseTrades(List<PseudoTrade> items)
        {

        }

        public void ClearAllItems()
        {

        }

        /// <summary>
        /// Returns false so a caller moving stored data into another saver learns that nothing was
        /// transferred.
        /// </summary>
        public bool ConvertTo(ITradeSignalSaver newTradeSignalSaver)
        {
            return false;
        }

        public Task WaitSaver(int timeToStart = 0)
        {
            // The task is completed before it is returned, so awaiting it never blocks.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            tcs.SetResult(true);
            return tcs.Task;
        }
    }
}
