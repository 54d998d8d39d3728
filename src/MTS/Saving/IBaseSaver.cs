/*
 * The common contract for savers of type T: clearing all items, awaiting pending work, converting
 * into another saver of T, and raising serious errors.
 */
using System;
using System.Threading.Tasks;

namespace MTS.Saving
{
    public interface IBaseSaver<T>
    {
        void ClearAllItems();
        Task WaitSaver(int timeToStart = 0);
        bool ConvertTo(T workerSaver);
        event Action<Exception, string, int> OnSeriousError;
    }
}
