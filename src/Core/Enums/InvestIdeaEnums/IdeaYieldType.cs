/*
 * Yield basis quoted for an idea; its members carry Descriptions but no EnumMember strings.
 */
using System.ComponentModel;

namespace Core.Enums.InvestIdeaEnums
{
    public enum IdeaYieldType
    {
        [Description("неизвестно")]
        Unknown,
        [Description("К погашению")]
        Repayment,
        [Description("Оферта")]
        Offer
    }
}
