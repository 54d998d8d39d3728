/*
 * Times enqueuing testCount ints into a presized Queue<int> and then dequeuing the same number,
 * and appends both timings to the StringBuilder. Read drains what Fill added, so the two must run
 * in that order with the same count. An exception appends its message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestQueue
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                var queue = new Queue<int>(testCount);

                Fill(testCount, queue, stringBuilder);
                Read(testCount, queue, stringBuilder);

                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void Fill(int testCount, Queue<int> queue, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                queue.Enqueue(i);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Queue Fill int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(int testCount, Queue<int> queue, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                // Dequeue throws InvalidOperationException on an empty queue, so Read needs at
                // least testCount items queued; afterwards the queue is empty.
                var value = queue.Dequeue();
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Queue Read int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
