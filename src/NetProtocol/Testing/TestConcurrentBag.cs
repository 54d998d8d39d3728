/*
 * Times filling a ConcurrentBag<int> with 0..testCount-1 and then removing testCount items with
 * TryTake, appending the milliseconds of each pass. Start catches any exception and appends its
 * message.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestConcurrentBag
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                var concurrentBag = new ConcurrentBag<Int32>();
                Add(testCount, concurrentBag, stringBuilder);
                TryTake(testCount, concurrentBag, stringBuilder);
                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void Add(int testCount, ConcurrentBag<Int32> concurrentBag, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                concurrentBag.Add(i);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ConcurrentBag Add int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// TryTake returns false on an empty bag rather than throwing. Because Add has just stored
        /// testCount items, each call here removes one, in no guaranteed order.
        /// </summary>
        private static void TryTake(int testCount, ConcurrentBag<Int32> concurrentBag, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                Int32 item;
                concurrentBag.TryTake(out item);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ConcurrentBag TryTake int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
