/*
 * Times Fill, Read and Search on three IDictionary<int, int> implementations in turn, using the
 * same helper methods for each, and appends one line per timing to the StringBuilder. Each helper
 * works on keys 0..testCount-1, so Search depends on Fill having run on the same instance. An
 * exception stops the run and appends only its message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestDictionary
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                // Dictionary and SortedList are presized to testCount; SortedDictionary has no
                // capacity constructor.
                var dictionary1 = new Dictionary<int, int>(testCount);

                Fill(testCount, dictionary1, stringBuilder);
                Read(testCount, dictionary1, stringBuilder);
                Search(testCount, dictionary1, stringBuilder);

                var dictionary2 = new SortedList<int, int>(testCount);

                Fill(testCount, dictionary2, stringBuilder);
                Read(testCount, dictionary2, stringBuilder);
                Search(testCount, dictionary2, stringBuilder);

                var dictionary3 = new SortedDictionary<int, int>();
                
                Fill(testCount, dictionary3, stringBuilder);
                Read(testCount, dictionary3, stringBuilder);
                Search(testCount, dictionary3, stringBuilder);

                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void Fill(int testCount, IDictionary<int, int> dictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                // Add throws ArgumentException on an existing key, so calling Fill twice on one
                // instance would fail. Because keys arrive in ascending order, SortedList places
                // each new key at the end.
                dictionary.Add(i, i);
            }

            stringBuilder.AppendLine();
            // GetType() prints the full generic name, for example
            // System.Collections.Generic.Dictionary`2[System.Int32,System.Int32].
            stringBuilder.AppendFormat("{0} Fill int[{1}] {2} ms.", dictionary.GetType(), testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(int testCount, IDictionary<int, int> dictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            // For SortedList and SortedDictionary the keys are enumerated in ascending order.
            foreach (var key in dictionary.Keys)
            {
                c += key;
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0} Read int[{1}] {2} ms.", dictionary.GetType(), testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Search(int testCount, IDictionary<int, int> dictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            for (int i = 0; i < testCount; i++)
            {
                // The indexer throws KeyNotFoundException for a missing key, so every key from 0
                // to testCount-1 must already be present.
                c += dictionary[i];
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0} Search int[{1}] {2} ms.", dictionary.GetType(), testCount, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
