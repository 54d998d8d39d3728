/*
 * Times one ConcurrentDictionary<int,int> through insertion, key enumeration and indexed lookup.
 * It then counts concurrent AddOrUpdate calls on a struct value and on a class value. Read and
 * Search depend on TryAdd having first stored keys 0..testCount-1. Each step appends its timing or
 * counts, and Start turns any exception into an appended message.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace NetProtocol.Testing
{

    public class TestConcurrentDictionary
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                var concurrentDictionary = new ConcurrentDictionary<Int32, Int32>();
                TryAdd(testCount, concurrentDictionary, stringBuilder);
                Read(testCount, concurrentDictionary, stringBuilder);
                Search(testCount, concurrentDictionary, stringBuilder);
                Threads(testCount, stringBuilder);
                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void TryAdd(int testCount, ConcurrentDictionary<Int32, Int32> concurrentDictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                concurrentDictionary.TryAdd(i, i);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ConcurrentDictionary TryAdd int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(int testCount, ConcurrentDictionary<Int32, Int32> concurrentDictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            // sum is never printed; only the enumeration time is reported.
            var sum = 0;
            foreach (var key in concurrentDictionary.Keys)
            {
                sum += key;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ConcurrentDictionary Read int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Search(int testCount, ConcurrentDictionary<Int32, Int32> concurrentDictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            var value = 0;
            for (var i = 0; i < testCount; i++)
            {
                // The indexer throws KeyNotFoundException for a missing key, so this loop relies
                // on every key 0..testCount-1 being present.
                value += concurrentDictionary[i];
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ConcurrentDictionary Search int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Threads(int testCount, StringBuilder stringBuilder)
        {
            var dictionaryStruct = new ConcurrentDictionary<Int32, Struct>();
            var dictionaryClass = new ConcurrentDictionary<Int32, Class>();
            // Enumerable.Range yields testCount + 1 items. One call adds the value for key 0 and
            // the other testCount calls run the update delegate, so if each update were applied
            // exactly once both counters would read testCount.
            Parallel.ForEach(Enumerable.Range(0, testCount + 1), t =>
            {
                // Struct is copied into the delegate, and the incremented copy is returned for
                // AddOrUpdate to store as the new value.
                dictionaryStruct.AddOrUpdate(0, new Struct(), (k, i) => { i.value++; return i; });
                // Class is a reference, so the delegate increments the one stored object in place
                // and returns the same reference.
                dictionaryClass.AddOrUpdate(0, new Class(), (k, i) => { i.value++; return i; });
            });
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ConcurrentDictionary Threads({0}) struct = {1} class = {2}.", testCount, dictionaryStruct[0].value, dictionaryClass[0].value);
        }

        /// <summary>
        /// Reference-type counter: every update of key 0 touches one shared instance.
        /// </summary>
        private class Class
        {
            public int value;
        }

        /// <summary>
        /// Value-type counter: each value passed to or read from the dictionary is a copy.
        /// </summary>
        private struct Struct
        {
            public int value;
        }
    }
}
