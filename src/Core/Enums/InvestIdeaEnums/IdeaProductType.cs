/*
 * Classifies an idea-service item as an idea or as analytics. Unknown is the zero default and has
 * no serialized string.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Core.Enums.InvestIdeaEnums
{
    public enum IdeaProductType
    {
        [Description("неизвестно")]
        Unknown,
        [EnumMember(Value = "idea")]
        [Description("Идея")]
        Idea,
        [EnumMember(Value = "analytics")]
        [Description("Аналитика")]
        Analytics
    }
}
