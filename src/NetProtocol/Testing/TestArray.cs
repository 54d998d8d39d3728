/*
 * Times basic operations on an int[], a char[] and a string of testCount elements and appends one
 * line per timing, in milliseconds, to the caller's StringBuilder. Start runs the steps in a fixed
 * order: Search relies on the values that Fill wrote. If any step throws, its message is appended
 * and the remaining steps are skipped.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestArray
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                // A negative testCount throws OverflowException here, which the catch below turns
                // into a message.
                var array1 = new int[testCount];

                Fill(array1, stringBuilder);
                Read(array1, stringBuilder);
                // Must follow Fill: with array[i] == i, IndexOf(array, i) finds i at index i,
                // whereas an all-zero array finds only 0.
                Search(array1, stringBuilder);

                var array2 = new char[testCount];

                for (int i = 0; i < testCount; i++)
                {
                    // Codes cycle through 65..90; for example i = 27 gives 65 + 27 % 26 = 66.
                    array2[i] = System.Convert.ToChar(65 + i % 26);
                }

                Read(array2, stringBuilder);
                // new string(array2) copies the chars, so this times indexing a string with the
                // same content as the char[] above.
                Read(new string(array2), stringBuilder);

                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                // Only the message is appended, with no new line, and the later steps are not run.
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void Fill(int[] array, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < array.Length; i++)
            {
                array[i] = i;
            }

            stringBuilder.AppendLine();
            // Elapsed is read after the AppendLine above, so that call is included in the reported
            // time.
            stringBuilder.AppendFormat("Array Fill int[{0}] {1} ms.", array.Length, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(int[] array, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            for (int i = 0; i < array.Length; i++)
            {
                c += array[i];
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Array Read int[{0}] {1} ms.", array.Length, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Search(int[] array, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            for (int i = 0; i < array.Length; i++)
            {
                // Array.IndexOf scans from the start, so finding i takes i + 1 comparisons; for
                // testCount 1000 that is 1 + 2 + ... + 1000 = 500500 comparisons in total.
                c += Array.IndexOf(array, i);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Array Search int[{0}] {1} ms.", array.Length, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(char[] array, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            for (int i = 0; i < array.Length; i++)
            {
                // Each char is widened to its int code before it is added.
                c += array[i];
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Array Read char[{0}] {1} ms.", array.Length, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(string array, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            for (int i = 0; i < array.Length; i++)
            {
                c += array[i];
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Array Read string({0}) {1} ms.", array.Length, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
