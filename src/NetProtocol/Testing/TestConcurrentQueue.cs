/*
 * Times ConcurrentQueue<int> by enqueuing 0..testCount-1 and then dequeuing testCount items from
 * the same queue, appending the milliseconds of each pass. Start catches any exception and appends
 * its message instead.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{

    public class TestConcurrentQueue
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                var concurrentQueue = new ConcurrentQueue<Int32>();
                Enqueue(testCount, concurrentQueue, stringBuilder);
                TryDequeue(testCount, concurrentQueue, stringBuilder);
                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void Enqueue(int testCount, ConcurrentQueue<Int32> concurrentQueue, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                concurrentQueue.Enqueue(i);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ConcurrentQueue Enqueue({0}): {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// TryDequeue returns false on an empty queue. After Enqueue, each call removes one item in
        /// first-in, first-out order, and the loop leaves the queue empty.
        /// </summary>
        private static void TryDequeue(int testCount, ConcurrentQueue<Int32> concurrentQueue, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                Int32 item;
                concurrentQueue.TryDequeue(out item);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ConcurrentQueue TryDequeue({0}): {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
