/*
 * Describes an investment idea read from JSON by Newtonsoft.Json, with enums mapped from their
 * string names and dates parsed with fixed day-month-year patterns. Computed JsonIgnore properties
 * turn the raw prices, enums and relative URL into display text: expected percent change, a signed
 * forecast string, descriptions and a full link. Instances compare and hash by Id alone, so
 * collections treat two ideas with one Id as the same idea.
 */
using System;
using Core.Enums.InvestIdeaEnums;
using Core.Extensions;
using Core.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Core.Model.InvestIdea
{
    public class InvestIdeaModel :  IEquatable<InvestIdeaModel>
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("isin")]
        public string Isin { get; set; }

        [JsonIgnore]
        public string Ticker { get; set; }

        [JsonIgnore]
        public string IdeaName { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("action")]
        public IdeaActionType IdeaAction { get; set; }

        [JsonProperty("date"), JsonConverter(typeof(DateFormatConverter), "dd-MM-yyyy HH:mm")]
        public DateTime IdeaDate { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("symbol_type")]
        public IdeaSymbolType SymbolType { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }
        
        [JsonProperty("target_price")]
        public double TargetPrice { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("product")]
        public IdeaProduct Product { get; set; }

        [JsonIgnore]
        public string Source => Product.GetDescription();

        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("product_type")]
        public IdeaProductType ProductType { get; set; }

        [JsonProperty("author")]
        public string Author { get; set; }

        /// <summary>
        /// Percent distance from Price to TargetPrice, or 0 when Price is 0. Both branches end as
        /// (TargetPrice - Price) / Price * 100 because the non-Buy result is negated: Buy at 100
        /// with target 110 gives 10, a sell at 100 with target 90 gives -10.
        /// </summary>
        [JsonIgnore]
        public double Profit
        {
            get
            {
                if (Price == 0)
                    return 0; // an error might occurred
                var recommend = 0d;
                if (IdeaAction == IdeaActionType.Buy)
                {
                    recommend = ((TargetPrice - Price)/Price)*100;
                }
                else
                {
                    recommend = ((Price - TargetPrice)/Price)*100;
                }
                    
                return (IdeaAction == IdeaActionType.Buy) ? recommend : -recommend;
            }
        }

        [JsonIgnore]
        public string ProfitSign => IdeaAction == IdeaActionType.Buy ? "+ " : "- ";

        /// <summary>
        /// The sign comes from the action, not from Profit, and the magnitude is Math.Abs(Profit)
        /// with two decimals in the current culture; Buy at 100 targeting 110 gives "+  10.00 %",
        /// with two spaces after the sign.
        /// </summary>
        [JsonIgnore]
        public string Forecast => $"{ProfitSign} {Math.Abs(Profit):N2} %";

        /// <summary>
        /// Private, yet filled from the url JSON key because it carries JsonProperty.
        /// </summary>
        [JsonProperty("url")]
        private string _url { get; set; }

        /// <summary>
        /// Removes every /api/ occurrence from the configured idea API server, then appends the
        /// relative url.
        /// </summary>
        [JsonIgnore]
        public string Url => AppConfig.Common.IdeaApiServer.Replace("/api/", "") + _url;

        [JsonProperty("subject")]
        public string Details { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("idea_type")]
        public IdeaType IdeaType { get; set; }

        [JsonIgnore]
        public string RecommendationString => IdeaAction.GetDescription();

        [JsonProperty("status")]
        public IdeaStatus Status { get; set; }

        [JsonProperty("yield_type"), JsonConverter(typeof(StringEnumConverter))]
        public IdeaYieldType YieldType { get; set; }

        [JsonIgnore]
        public string YieldTypeString => YieldType.GetDescription();

        [JsonProperty("yield")]
        public float Yield { get; set; }

        [JsonIgnore]
        public string YieldString => $"{Yield}%";

        [JsonProperty("yield_date"), JsonConverter(typeof(DateFormatConverter), "dd-MM-yyyy")]
        public DateTime YieldData { get; set; }

        [JsonIgnore]
        public bool IsNew { get; set; }

        #region Equals

        public bool Equals(InvestIdeaModel other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((InvestIdeaModel)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Envelope of an idea list response: Articles holds the ideas and Count a number sent
    /// alongside them.
    /// </summary>
    public class InvestIdeaResponseModel
    {
        public InvestIdeaModel[] Articles { get; set; }
        public int Count { get; set; }
    }
}
