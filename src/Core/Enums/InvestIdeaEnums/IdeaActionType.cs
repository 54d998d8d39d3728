/*
 * Names the recommendation an investment idea carries. Each EnumMember value gives the serialized
 * string, such as "no_deal" for NoDeal, and each Description gives the Russian display text.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Core.Enums.InvestIdeaEnums
{
    public enum IdeaActionType
    {
        [EnumMember(Value = "buy")]
        [Description("Покупать")]
        Buy,
        [EnumMember(Value = "sell")]
        [Description("Продавать")]
        Sell,
        [EnumMember(Value = "no_deal")]
        [Description("Без рекомендации")]
        NoDeal,
        [EnumMember(Value = "positive")]
        [Description("Позитивно")]
        Positive,
        [EnumMember(Value = "negative")]
        [Description("Негативно")]
        Negative
    }
}
