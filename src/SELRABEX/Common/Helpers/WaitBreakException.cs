/*
 * Thrown by a stopped BaseQueue's Dequeue so that waiting output loops can exit.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    internal class WaitBreakException : Exception
    {
        public WaitBreakException()
        {
        }
    }
}
