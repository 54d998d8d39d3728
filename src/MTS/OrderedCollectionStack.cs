/*
 * Last-in, first-out collection of signal points: Peek and TakeFirstOut return the most recently
 * inserted signal. Pair making over it therefore closes the newest openings first. AverPriceByOpen
 * is never assigned here and stays 0.
 */
using System.Collections.Generic;
using TA.Script;

namespace MTS
{
    public class OrderedCollectionStack : IOrderedCollection
    {
        private Stack<SignalPoint> stack = new Stack<SignalPoint>();
        public int Count
        {
            get { return stack.Count; }
        }

        public double AverPriceByOpen { get; private set; }

        public void Insert(SignalPoint t)
        {
            stack.Push(t);
        }

        public SignalPoint Peek()
        {
            return stack.Peek();
        }

        public SignalPoint TakeFirstOut()
        {
            return stack.Pop();
        }
    }
}
