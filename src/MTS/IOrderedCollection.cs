/*
 * Ordered collection of signal points with insertion, peeking, taking the first out, and an
 * average open price.
 */
namespace MTS
{
    /// <summary>
    /// Упорядоченная коллекция сигналов
    /// </summary>
    public interface IOrderedCollection
    {
        int Count { get; }
        void Insert(SignalPoint t);
        SignalPoint Peek();
        SignalPoint TakeFirstOut();
        double AverPriceByOpen { get;  }
    }
}
