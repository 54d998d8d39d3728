#region Using Directives

using System;

#endregion Using Directives

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// A flags enum, so destinations combine with bitwise OR, e.g. File | Console = 0x03. DevNull =
    /// 0 means no destination is set.
    /// </summary>
    [Flags]
    [Serializable]

    /// <summary>
    /// Назначение событий.
    /// </summary>
    public enum EventDestination : byte
    {
        // Summary:
        //     Не назначено.
        DevNull = 0,

        // Summary:
        //     Файл.
        File = 0x01,

        // Summary:
        //     Консоль.
        Console = 0x02,

        // Summary:
        //     Эл. почта.
        Email = 0x04,

        // Summary:
        //     Sms.
        Sms = 0x08,

        // Summary:
        //     Экран.
        Screen = 0x10,

        // Summary:
        //     Всё.
        All = 255,
        Log = 0x20,
        Queue = 0x40
    }
}
