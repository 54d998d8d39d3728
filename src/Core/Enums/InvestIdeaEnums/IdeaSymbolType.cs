/*
 * Market or category of the instrument an idea is about. EnumMember gives the serialized string,
 * Description the display text, and a Priority attribute attaches a number to each member except
 * Unknown.
 */
using Core.Attributes;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Core.Enums.InvestIdeaEnums
{
    public enum IdeaSymbolType
    {
        [Description("неизвестно")]
        Unknown,
        [EnumMember(Value = "ru_share")]
        [Description("Акции РФ")]
        [Priority(1)]
        StocksRu,
        [EnumMember(Value = "us_share")]
        [Description("Акции США")]
        [Priority(2)]
        StocksUs,
        [EnumMember(Value = "eu_share")]
        [Description("Акции Европы")]
        [Priority(3)]
        StocksEu,
        /// <summary>
        /// Priority numbers do not follow declaration order: Bonds has 5 but Currency, declared
        /// after it, has 4.
        /// </summary>
        [EnumMember(Value = "bond")]
        [Description("Облигации")]
        [Priority(5)]
        Bonds,
        /// <summary>
        /// EuroBonds, BrokerPlus and the final member all carry Priority -1 rather than a positive
        /// number.
        /// </summary>
        [EnumMember(Value = "euro_bonds")]
        [Description("Еврооблигации")]
        [Priority(-1)]
        EuroBonds,
        [EnumMember(Value = "currency")]
        [Description("Валюта")]
        [Priority(4)]
        Currency,
        [EnumMember(Value = "broker_plus")]
        [Description("Брокер +")]
        [Priority(-1)]
        BrokerPlus,
        [EnumMember(Value = "smirnova")]
        [Description("Анна Смирнова")]
        [Priority(-1)]
        Orlova
    }
}
