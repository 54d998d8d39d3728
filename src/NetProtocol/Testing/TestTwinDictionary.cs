/*
 * Times building and searching a two-level Dictionary<int, Dictionary<int, int>> of roughly
 * testCount entries and appends the timings to the StringBuilder. Both levels hold keys 0..k-1,
 * where k is the loop bound taken from Math.Sqrt(testCount). Search must use the same bounds as
 * Fill. An exception appends its message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestTwinDictionary
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                var dictionary1 = new Dictionary<int, Dictionary<int, int>>(testCount);

                Fill(testCount, dictionary1, stringBuilder);
                Read(testCount, dictionary1, stringBuilder);
                Search(testCount, dictionary1, stringBuilder);

                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void Fill(int testCount, Dictionary<int, Dictionary<int, int>> dictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            // Math.Sqrt is re-evaluated on every pass, and the loop runs for the ceiling of the
            // root. For example, testCount 10 gives about 3.16, so i runs 0..3 and Fill makes 4 ×
            // 4 = 16 entries, while the label still prints 10; testCount 100 gives exactly 100.
            for (int i = 0; i < Math.Sqrt(testCount); i++)
            {
                var childDictionary = new Dictionary<int, int>();

                for (int t = 0; t < Math.Sqrt(testCount); t++)
                {
                    childDictionary.Add(t, t);
                }

                dictionary.Add(i, childDictionary);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("TwinDictionary Fill int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(int testCount, Dictionary<int, Dictionary<int, int>> dictionary, StringBuilder stringBuilder)
        {
        }

        private static void Search(int testCount, Dictionary<int, Dictionary<int, int>> dictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            for (int i = 0; i < Math.Sqrt(testCount); i++)
            {
                for (int t = 0; t < Math.Sqrt(testCount); t++)
                {
                    Dictionary<int, int> childDictionary;

                    // A missing outer key is skipped, but the child indexer throws
                    // KeyNotFoundException for a missing inner key, so the inner bound must not
                    // exceed Fill's.
                    if (dictionary.TryGetValue(i, out childDictionary))
                    {
                        c += childDictionary[t];
                    }
                }
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("TwinDictionary Search int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
