/*
 * Times BitConverter decoding against hand-written byte and shift arithmetic, each over testCount
 * iterations. Each test appends one line with the elapsed milliseconds and, after //, the
 * accumulated result, so runs can be compared. Most tests encode a value once before the stopwatch
 * starts, so only decoding is timed. Start runs the tests in a fixed order. The first exception,
 * such as the DivideByZeroException a testCount of zero raises in ToInt16, is caught there, its
 * message is appended and the remaining tests are skipped.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public static class TestBitConverter
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                ToInt16(testCount, stringBuilder);
                ToInt32(testCount, stringBuilder);
                ToInt32Bytes(testCount, stringBuilder);
                GetBytesInt32(testCount, stringBuilder);
                ShiftInt32(testCount, stringBuilder);
                ToInt64(testCount, stringBuilder);
                ToInt64Bytes(testCount, stringBuilder);
                ToDouble(testCount, stringBuilder);
                Int64BitsToDouble(testCount, stringBuilder);
                ToDateTime(testCount, stringBuilder);
                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        /// <summary>
        /// result starts at Int16.MinValue, and testCount additions of Int16.MaxValue / testCount
        /// bring it to at most -1, so it never overflows. The compound += converts each int sum
        /// back to short.
        /// </summary>
        private static void ToInt16(int testCount, StringBuilder stringBuilder)
        {
            var result = Int16.MinValue;
            // Int16.MaxValue / testCount is an int, so GetBytes yields four bytes. ToInt16 reads
            // only the first two, which on a little-endian machine hold that whole value.
            var bytes = BitConverter.GetBytes(Int16.MaxValue / testCount);
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                result += BitConverter.ToInt16(bytes, 0);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ToInt16({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        /// <summary>
        /// Same scheme with Int32. For testCount 1000 the step is 2,147,483 and the final result is
        /// Int32.MinValue + 2,147,483,000 = -648.
        /// </summary>
        private static void ToInt32(int testCount, StringBuilder stringBuilder)
        {
            var result = Int32.MinValue;
            var bytes = BitConverter.GetBytes(Int32.MaxValue / testCount);
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                result += BitConverter.ToInt32(bytes, 0);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ToInt32({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        private static void ToInt32Bytes(int testCount, StringBuilder stringBuilder)
        {
            var result = Int32.MinValue;
            var bytes = BitConverter.GetBytes(Int32.MaxValue / testCount);
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                // Rebuilds the int with bytes[0] lowest: b0 + b1*256 + b2*65536 + b3*16777216.
                // This equals BitConverter.ToInt32 on a little-endian machine.
                result += bytes[0] + ((bytes[3] * 0x100 + bytes[2]) * 0x100 + bytes[1]) * 0x100;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ToInt32Bytes({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        /// <summary>
        /// Each iteration here allocates a fresh four-byte array with GetBytes(i) and sums its two
        /// low bytes. ShiftInt32 gets the same two bytes by casting, without an array, so on a
        /// little-endian machine both print the same result.
        /// </summary>
        private static void GetBytesInt32(int testCount, StringBuilder stringBuilder)
        {
            var result = 0;
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                var b = BitConverter.GetBytes(i);
                result += b[0] + b[1];
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("GetBytesInt32({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        private static void ShiftInt32(int testCount, StringBuilder stringBuilder)
        {
            var result = 0;
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                // (Byte)(i) keeps bits 0-7 and (Byte)(i >> 8) keeps bits 8-15. For example, i =
                // 300 gives 44 + 1 = 45.
                result += (Byte)(i) + (Byte)(i >> 0x08);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ShiftInt32({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        private static void ToInt64(int testCount, StringBuilder stringBuilder)
        {
            var result = Int64.MinValue;
            var bytes = BitConverter.GetBytes(Int64.MaxValue / testCount);
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                result += BitConverter.ToInt64(bytes, 0);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ToInt64({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        private static void ToInt64Bytes(int testCount, StringBuilder stringBuilder)
        {
            var result = Int64.MinValue;
            var bytes = BitConverter.GetBytes(Int64.MaxValue / testCount);
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                // The 0x100L constants keep all of this arithmetic in long, so moving bytes[7]
                // into the top byte cannot overflow an int.
                result += bytes[0] + ((((((bytes[7] * 0x100L + bytes[6]) * 0x100L + bytes[5]) * 0x100L + bytes[4]) * 0x100L + bytes[3]) * 0x100L + bytes[2]) * 0x100L + bytes[1]) * 0x100L;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ToInt64Bytes({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        private static void ToDouble(int testCount, StringBuilder stringBuilder)
        {
            // Double.MinValue is -Double.MaxValue, so testCount additions of Double.MaxValue /
            // testCount end near zero, within floating-point rounding.
            var result = Double.MinValue;
            var bytes = BitConverter.GetBytes(Double.MaxValue / testCount);
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                result += BitConverter.ToDouble(bytes, 0);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ToDouble({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        private static void Int64BitsToDouble(int testCount, StringBuilder stringBuilder)
        {
            var result = Double.MinValue;
            var bytes = BitConverter.GetBytes(Double.MaxValue / testCount);
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                result += BitConverter.Int64BitsToDouble(BitConverter.ToInt64(bytes, 0));
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Int64BitsToDouble({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }

        private static void ToDateTime(int testCount, StringBuilder stringBuilder)
        {
            // Encodes the current ticks once. Each iteration decodes them into a new DateTime and
            // adds its Day, so result is testCount times the current day of the month.
            var result = 0;
            var now = DateTime.Now;
            var bytes = BitConverter.GetBytes(now.Ticks);
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                result += new DateTime(BitConverter.ToInt64(bytes, 0)).Day;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("ToDateTime({0}) {1} ms. //{2}", testCount, stopwatch.Elapsed.TotalMilliseconds, result);
        }
    }
}
