/*
 * Times filling a List<int>, reading it by index and searching it with IndexOf, and appends one
 * line per timing to the StringBuilder. Every loop is bounded by list.Capacity rather than Count,
 * so Read and Search need Fill to have run first. An exception stops the run and appends its
 * message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestList
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                // Capacity starts at testCount, and that value sets the loop bound for all three
                // helpers.
                var list = new List<int>(testCount);

                Fill(list, stringBuilder);
                Read(list, stringBuilder);
                Search(list, stringBuilder);

                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void Fill(List<int> list, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            // Exactly Capacity items are added, so the list never grows and Count ends equal to
            // Capacity; testCount 0 skips the loop.
            for (int i = 0; i < list.Capacity; i++)
            {
                list.Add(i);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("List Fill int[{0}] {1} ms.", list.Capacity, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(List<int> list, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            for (int i = 0; i < list.Capacity; i++)
            {
                // An index at or beyond Count throws ArgumentOutOfRangeException, so on an
                // unfilled list this fails at i = 0.
                c += list[i];
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("List Read int[{0}] {1} ms.", list.Capacity, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Search(List<int> list, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            int c = 0;

            for (int i = 0; i < list.Capacity; i++)
            {
                // IndexOf is a linear scan, so the total work grows with the square of the count.
                c += list.IndexOf(i);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("List Search int[{0}] {1} ms.", list.Capacity, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
