/*
 * Flags are combined with bitwise OR. LogMessage is zero and sets no bit, so HasFlag(LogMessage)
 * is always true.
 */
using System;

namespace SELRABEX.Common.DataStructures
{
    #pragma warning disable 1591

    [Flags]
    public enum ClientMessageFlags
    {
        LogMessage = 0,
        Show = 1,
        PopUp = 2,
        Error = 4,
        Warning = 8,
        HiddenMessage = 16
    }

    #pragma warning restore 1591
}
