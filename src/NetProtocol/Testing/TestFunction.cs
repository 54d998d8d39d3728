/*
 * Runs a caller-supplied test action in timed rounds and passes each round's results to a report
 * callback. The rounds run either on the calling thread or on several pool tasks at once.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace NetProtocol.Testing
{
    public static class TestFunction
    {
        public static void Test(int threadCount, int testCount, int testSize, Action<int> test, Action<int, Int64, Int64> report)
        {
            // Zero or one thread runs the rounds inline and leaves the thread-pool limits
            // unchanged.
            if (threadCount == 0 || threadCount == 1)
            {
                Test(testCount, testSize, test, report);
                return;
            }
            // Pool limits are set to at least threadCount workers and at most twice that. Then
            // threadCount tasks each run all testCount rounds, so report may be called from
            // several threads at once.
            System.Threading.ThreadPool.SetMinThreads(threadCount, threadCount);
            System.Threading.ThreadPool.SetMaxThreads(threadCount * 2, threadCount * 2);
            var task = new Task[threadCount];
            for (var i = 0; i < threadCount; i++)
            {
                task[i] = Task.Factory.StartNew(() =>
                {
                    Test(testCount, testSize, test, report);
                });
            }
            Task.WaitAll(task);
        }

        public static void Test(int testCount, int testSize, Action<int> test, Action<int, Int64, Int64> report)
        {
            for (var i = 0; i < testCount; i++)
            {
                var start = Stopwatch.GetTimestamp();
                // The inner loop is unrolled by ten, so a testSize not divisible by 10 rounds up:
                // testSize 25 calls test with 0..29.
                for (var j = 0; j < testSize; j += 10)
                {
                    test(j);
                    test(j + 1);
                    test(j + 2);
                    test(j + 3);
                    test(j + 4);
                    test(j + 5);
                    test(j + 6);
                    test(j + 7);
                    test(j + 8);
                    test(j + 9);
                }
                // ticks holds elapsed milliseconds, not Stopwatch ticks. The third report argument
                // is a rate per second: testSize 50000 in 20 ms gives 2,500,000. A 0 ms round
                // reports testSize, which avoids dividing by zero.
                var ticks = ((Stopwatch.GetTimestamp() - start) * 1000) / Stopwatch.Frequency;
                report(i, ticks, ticks == 0 ? testSize : ((testSize * 1000L) / ticks));
            }
        }
    }
}
