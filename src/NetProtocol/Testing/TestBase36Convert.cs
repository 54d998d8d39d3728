/*
 * Times two ways of turning a non-negative int into a base-36 string built from the Digits table.
 * Start runs a StringBuilder-based conversion and then a char-array conversion, each over
 * 0..testCount-1. After each run it appends the elapsed milliseconds and sample conversions of 0,
 * testCount and Int32.MaxValue. Any exception is caught in Start and its message appended instead.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace NetProtocol.Testing
{
    public class TestBase36Convert
    {
        // ReSharper disable InconsistentNaming
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // ReSharper restore InconsistentNaming

        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                Base36StringBuilder(testCount, stringBuilder);
                Base36String(testCount, stringBuilder);
                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        private static string ConvertToAlphaHEX(int n)
        {
            var result = new StringBuilder();
            ToAlphaHexString(result, n);
            return result.ToString();
        }

        /// <summary>
        /// Builds the digits least significant first and inserts each one at the front. For n = 71,
        /// 71 % 36 = 35 gives 'Z' and 71 / 36 = 1 gives '1', so the result is "1Z". For zero or a
        /// negative n the loop never runs and nothing is added.
        /// </summary>
        private static void ToAlphaHexString(StringBuilder result, int n)
        {
            for (var i = n; i > 0; i /= 36)
            {
                result.Insert(0, Digits[i % 36]);
            }
        }

        private static void Base36StringBuilder(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                ConvertToAlphaHEX(i);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Base36 StringBuilder({0}): {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            // ConvertToAlphaHEX(0) returns an empty string, so this call only ends the timing
            // line.
            stringBuilder.AppendLine(ConvertToAlphaHEX(0));
            stringBuilder.AppendLine(ConvertToAlphaHEX(testCount));
            stringBuilder.AppendLine(ConvertToAlphaHEX(Int32.MaxValue));
        }

        /// <summary>
        /// Fills a char buffer from the right. 0x100 / 36 is 7 slots, and since 36^6 =
        /// 2,176,782,336 exceeds Int32.MaxValue, no int needs more than six of them. charPos ends
        /// at the first digit written and the returned string runs from there to the end, so zero
        /// or a negative n gives an empty string.
        /// </summary>
        private static string ToBase36(int n)
        {
            var chars = new char[0x100 / 36];
            var charPos = 0x100 / 36;
            for (var i = n; i > 0; i /= 36)
            {
                chars[--charPos] = Digits[i % 36];
            }
            return new string(chars, charPos, 0x100 / 36 - charPos);
        }

        private static void Base36String(int testCount, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                ToBase36(i);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Base36 String({0}): {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
            stringBuilder.AppendLine(ToBase36(0));
            stringBuilder.AppendLine(ToBase36(testCount));
            stringBuilder.AppendLine(ToBase36(Int32.MaxValue));
        }
    }
}
