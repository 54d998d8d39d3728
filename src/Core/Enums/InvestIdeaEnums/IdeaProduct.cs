/*
 * Names the product line an investment idea or analytics item belongs to. EnumMember supplies the
 * snake_case serialized string and Description the display text. Unknown is declared first, so it
 * is the zero default value.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Core.Enums.InvestIdeaEnums
{
    public enum IdeaProduct
    {
        /// <summary>
        /// Unknown has only a Description and no EnumMember string, unlike every other member.
        /// </summary>
        [Description("неизвестно")]
        Unknown,
        [EnumMember(Value = "broker_plus")]
        [Description("Брокер+")]
        BrokerPlus,
        [EnumMember(Value = "tech_analysis")]
        [Description("Технический анализ")]
        TechAnalysis,
        [EnumMember(Value = "pulse")]
        [Description("Пульс рынка")]
        MarketPulse,
        [EnumMember(Value = "idea_exchange_bonds")]
        [Description("Биржевые облигации")]
        IdeaExchangeBonds,
        [EnumMember(Value = "portfolio")]
        [Description("Портфели")]
        Portfolio,
        /// <summary>
        /// Daily and Weekly use the same English word for both Description and member name, while
        /// most members have Russian display text.
        /// </summary>
        [EnumMember(Value = "daily")]
        [Description("Daily")]
        Daily,
        [EnumMember(Value = "weekly")]
        [Description("Weekly")]
        Weekly,
        [EnumMember(Value = "news")]
        [Description("Новости компании")]
        News,
        [EnumMember(Value = "valuation_companies")]
        [Description("Оценка компаний под покрытием")]
        ValuationCompanies,
        /// <summary>
        /// FlashNote is another member whose Description is English rather than Russian.
        /// </summary>
        [EnumMember(Value = "flash_note")]
        [Description("Flash Note")]
        FlashNote,
        [EnumMember(Value = "desk_note")]
        [Description("Идеи по эмитентам")]
        DeskNote,
        [EnumMember(Value = "idea_eurobonds")]
        [Description("Идеи по еврооблигациям")]
        IdeaEurobonds,
        [EnumMember(Value = "currency_weekly")]
        [Description("Обзор валютного рынка")]
        CurrencyWeekly,
        [EnumMember(Value = "review")]
        [Description("Обзор экономики")]
        Review,
        [EnumMember(Value = "opinion")]
        [Description("Точка зрения")]
        Opinion
    }
}
