/*
 * Times BlockingCollection<int> with four passes over one shared collection: Add then Take, then
 * TryAdd then TryTake. Each pass does testCount operations and appends its elapsed milliseconds.
 * The order matters: Take waits while the collection is empty, so it only returns because Add has
 * just stored testCount items. The Try pair then runs on the emptied collection. Start appends the
 * message of any exception instead of the remaining results.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestBlockingCollection
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                var blockingCollection = new BlockingCollection<Int32>();
                Add(testCount, blockingCollection, stringBuilder);
                Take(testCount, blockingCollection, stringBuilder);
                TryAdd(testCount, blockingCollection, stringBuilder);
                TryTake(testCount, blockingCollection, stringBuilder);
                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void Add(int testCount, BlockingCollection<Int32> blockingCollection, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                blockingCollection.Add(i);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("BlockingCollection Add int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// Removes exactly as many items as Add stored. Nothing ever marks adding as complete, so
        /// one more call would wait forever.
        /// </summary>
        private static void Take(int testCount, BlockingCollection<Int32> blockingCollection, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                blockingCollection.Take();
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("BlockingCollection Take int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// The collection was created without a capacity bound, so each TryAdd succeeds and the
        /// collection is refilled with testCount items.
        /// </summary>
        private static void TryAdd(int testCount, BlockingCollection<Int32> blockingCollection, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                blockingCollection.TryAdd(i);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("BlockingCollection TryAdd int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// TryTake returns false instead of waiting when the collection is empty. Here each call
        /// finds an item left by TryAdd, and the return value is ignored.
        /// </summary>
        private static void TryTake(int testCount, BlockingCollection<Int32> blockingCollection, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                Int32 item;
                blockingCollection.TryTake(out item);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("BlockingCollection TryTake int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
