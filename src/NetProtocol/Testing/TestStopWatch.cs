/*
 * Measures the cost of reading time from Stopwatch in five ways. Each test runs testCount
 * iterations that start a new Stopwatch, or take a raw timestamp, and read it back at once, all
 * timed by an outer Stopwatch. Each line gives the outer elapsed milliseconds and, after //, the
 * sum of the readings, which is the total gap between start and read in that test's unit. Start
 * runs the tests in order and appends any exception's message instead.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestStopWatch
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                ElapsedMilliseconds(testCount, stringBuilder);
                ElapsedTicks(testCount, stringBuilder);
                GetTimestamp(testCount, stringBuilder);
                TotalMilliseconds(testCount, stringBuilder);
                Ticks(testCount, stringBuilder);
                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static void ElapsedMilliseconds(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            var milliseconds = 0L;
            for (var i = 0; i < testCount; i++)
            {
                var stopwatchClone = Stopwatch.StartNew();
                // A read taken right after StartNew is usually under a millisecond, so this
                // whole-millisecond sum usually stays 0.
                milliseconds += stopwatchClone.ElapsedMilliseconds;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ElapsedMilliseconds {0} {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendFormat("//{0}", milliseconds);
        }

        private static void ElapsedTicks(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            var ticks = 0L;
            for (var i = 0; i < testCount; i++)
            {
                var stopwatchClone = Stopwatch.StartNew();
                // ElapsedTicks counts raw timer ticks at Stopwatch.Frequency per second, not
                // TimeSpan's 100-nanosecond ticks, so this sum is not in the same unit as the one
                // in Ticks.
                ticks += stopwatchClone.ElapsedTicks;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ElapsedTicks {0} {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendFormat("//{0}", ticks);
        }

        private static void GetTimestamp(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            var value = 0L;
            for (var i = 0; i < testCount; i++)
            {
                // No Stopwatch object is created. The difference between two back-to-back
                // timestamps is in the same raw units as ElapsedTicks.
                var start = Stopwatch.GetTimestamp();
                value += Stopwatch.GetTimestamp() - start;
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("GetTimestamp {0} {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendFormat("//{0}", value);
        }

        private static void TotalMilliseconds(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            var result = 0.0d;
            for (var i = 0; i < testCount; i++)
            {
                var stopwatchClone = Stopwatch.StartNew();
                // Elapsed builds a TimeSpan and TotalMilliseconds returns fractional milliseconds,
                // so gaps that ElapsedMilliseconds reports as 0 still add up here.
                result += stopwatchClone.Elapsed.TotalMilliseconds;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("TotalMilliseconds {0} {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendFormat("//{0}", result);
        }

        private static void Ticks(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            var ticks = 0.0d;
            for (var i = 0; i < testCount; i++)
            {
                var stopwatchClone = Stopwatch.StartNew();
                // Elapsed.Ticks is in 100-nanosecond units, and each long value is added into a
                // double accumulator.
                ticks += stopwatchClone.Elapsed.Ticks;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Ticks {0} {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendFormat("//{0}", ticks);
        }
    }
}
