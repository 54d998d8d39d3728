/*
 * Report type choices, with NotSpecified at value zero; each member's Description attribute holds
 * its display text.
 */
using System.ComponentModel;

namespace MTS
{
    public enum ReportType
    {
        [Description("По умолчанию")]
        NotSpecified,

        [Description("FIFO")]
        Fifo,

        [Description("LIFO")]
        Lifo,
    }
}
