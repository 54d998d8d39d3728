/*
 * Disposable control contract for a strategy run: cancelling optimization or testing, a
 * cancellation token, request switching, and setting and awaiting readiness for test.
 */
using System;
using System.Threading;

namespace MTS
{
    public interface IMTSDriver : IDisposable
    {
        void CheckIfCancel();
        void CancelOptimization();
        void CancelTesting();
        void Cancel();

        void PrepareForHistory();

        bool RequestsOn { get; set; }

        void SetReadyForTest();

        CancellationToken Token { get; }
        bool WaitReadyForTest(int timeOut = 0);
        /// <summary>
        /// true if mts is testing
        /// </summary>
        bool IsTest { get; }
    }
}
