/*
 * First-in, first-out collection of signal points: Peek and TakeFirstOut return the earliest
 * inserted signal. Pair making over it therefore closes the oldest openings first. AverPriceByOpen
 * is never assigned here and stays 0.
 */
using System.Collections.Generic;
using TA.Script;

namespace MTS
{
    public class OrderedCollectionQueue : IOrderedCollection
    {
        private Queue<SignalPoint> queue = new Queue<SignalPoint>();
        public int Count
        {
            get { return queue.Count; }
        }

        public double AverPriceByOpen { get; private set; }

        public void Insert(SignalPoint t)
        {
            queue.Enqueue(t);
        }

        public SignalPoint Peek()
        {
            return queue.Peek();
        }

        public SignalPoint TakeFirstOut()
        {
            return queue.Dequeue();
        }
    }
}
