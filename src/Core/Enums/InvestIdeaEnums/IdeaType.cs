/*
 * Time horizon of an investment idea. The EnumMember strings are hyphenated ("short-term",
 * "mid-term", "long-term"), and Unknown, the zero default, has none.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Core.Enums.InvestIdeaEnums
{
    public enum IdeaType
    {
        [Description("Неизвестно")]
        Unknown,
        [EnumMember(Value = "short-term")]
        [Description("Краткосрочная")]
        ShortTerm,
        [EnumMember(Value = "mid-term")]
        [Description("Среднесрочная")]
        MidTerm,
        [EnumMember(Value = "long-term")]
        [Description("Долгосрочная")]
        LongTerm
    }
}
