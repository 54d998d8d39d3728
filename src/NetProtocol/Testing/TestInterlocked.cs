/*
 * Times eight ways of bumping static counters: plain ++, volatile fields, volatile fields from
 * parallel tasks, ++ under a lock, and Interlocked.Increment on int and long. Each method appends
 * its time in milliseconds, and some also append a running total of their counters. The counters
 * are static and never reset, so values carry from one test to the next and across calls to Start.
 * An exception stops the sequence and appends only its message.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace NetProtocol.Testing
{
    public class TestInterlocked
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                PlusPlus32(testCount, stringBuilder);
                PlusPlusVolatileWide32(testCount, stringBuilder);
                PlusPlusVolatileWide32Thread(testCount, stringBuilder);
                PlusPlusLock32(testCount, stringBuilder);
                PlusPlusLockWide32(testCount, stringBuilder);
                Increment32(testCount, stringBuilder);
                IncrementWide32(testCount, stringBuilder);
                Increment64(testCount, stringBuilder);

                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        /// <summary>
        /// Shared by PlusPlus32, PlusPlusLock32 and Increment32; after one Start with testCount n
        /// it holds 3n, barring wraparound.
        /// </summary>
        private static int _int32;
        /// <summary>
        /// Touched only by Increment64.
        /// </summary>
        private static long _int64;
        /// <summary>
        /// Shared by PlusPlusVolatileWide32 and its Thread variant; each ++ on a volatile field is
        /// a volatile read followed by a separate volatile write.
        /// </summary>
        private static volatile int _int32V0;
        private static volatile int _int32V1;
        private static volatile int _int32V2;
        private static volatile int _int32V3;
        private static volatile int _int32V4;
        private static volatile int _int32V5;
        private static volatile int _int32V6;
        private static volatile int _int32V7;
        /// <summary>
        /// Non-volatile counters shared by PlusPlusLockWide32 and IncrementWide32, so the second
        /// method's total builds on the first one's.
        /// </summary>
        private static int _int32I0;
        private static int _int32I1;
        private static int _int32I2;
        private static int _int32I3;
        private static int _int32I4;
        private static int _int32I5;
        private static int _int32I6;
        private static int _int32I7;

        private static void PlusPlus32(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                _int32++;
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Interlocked PlusPlus32({0}) {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void PlusPlusVolatileWide32(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                // Each pass touches eight separate fields, so testCount 1000 makes 8000
                // increments.
                _int32V0++;
                _int32V1++;
                _int32V2++;
                _int32V3++;
                _int32V4++;
                _int32V5++;
                _int32V6++;
                _int32V7++;
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Interlocked PlusPlusVolatileWide32({0}) {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            // The total goes on the same line as the timing, after a "//" prefix.
            stringBuilder.AppendFormat("//{0}", _int32V0 + _int32V1 + _int32V2 + _int32V2 + _int32V3 + _int32V4 + _int32V5 + _int32V6 + _int32V7);
        }

        private static void PlusPlusVolatileWide32Thread(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            // Ten bodies run over j = 0..9, each for testCount / 10 iterations, adding j rather
            // than 1. For example, testCount 25 gives 2 iterations per body, 20 passes in all, and
            // the j = 0 body adds nothing. All bodies may run at once and write the same fields.
            Parallel.ForEach(Enumerable.Range(0, 10), (int j) =>
            {
                for (int i = 0; i < testCount / 10; i++)
                {
                    _int32V0 += j;
                    _int32V1 += j;
                    _int32V2 += j;
                    _int32V3 += j;
                    _int32V4 += j;
                    _int32V5 += j;
                    _int32V6 += j;
                    _int32V7 += j;
                }
            });

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Interlocked PlusPlusVolatileWide32Thread({0}) {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendFormat("//{0}", _int32V0 + _int32V1 + _int32V2 + _int32V2 + _int32V3 + _int32V4 + _int32V5 + _int32V6 + _int32V7);
        }

        /// <summary>
        /// One lock object serves both lock tests; it is taken once per iteration, so testCount n
        /// means n acquisitions.
        /// </summary>
        private static readonly object Sync = new object();
        
        private static void PlusPlusLock32(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                lock (Sync)
                {
                    _int32++;
                }
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Interlocked PlusPlusLock32({0}) {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void PlusPlusLockWide32(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                // A single lock acquisition covers all eight increments in each pass.
                lock (Sync)
                {
                    _int32I0++;
                    _int32I1++;
                    _int32I2++;
                    _int32I3++;
                    _int32I4++;
                    _int32I5++;
                    _int32I6++;
                    _int32I7++;
                }
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Interlocked PlusPlusLockWide32({0}) {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendFormat("//{0}", _int32I0 + _int32I1 + _int32I2 + _int32I2 + _int32I3 + _int32I4 + _int32I5 + _int32I6 + _int32I7);
        }

        private static void Increment32(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                // Interlocked.Increment adds 1 atomically and returns the new value, which is
                // discarded here.
                Interlocked.Increment(ref _int32);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Interlocked Increment32({0}) {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void IncrementWide32(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                Interlocked.Increment(ref _int32I0);
                Interlocked.Increment(ref _int32I1);
                Interlocked.Increment(ref _int32I2);
                Interlocked.Increment(ref _int32I3);
                Interlocked.Increment(ref _int32I4);
                Interlocked.Increment(ref _int32I5);
                Interlocked.Increment(ref _int32I6);
                Interlocked.Increment(ref _int32I7);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Interlocked IncrementWide32({0}) {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendFormat("//{0}", _int32I0 + _int32I1 + _int32I2 + _int32I2 + _int32I3 + _int32I4 + _int32I5 + _int32I6 + _int32I7);
        }

        private static void Increment64(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < testCount; i++)
            {
                // The 64-bit overload is atomic even where a plain long write is not.
                Interlocked.Increment(ref _int64);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Interlocked Increment64({0}) {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }
    }
}
