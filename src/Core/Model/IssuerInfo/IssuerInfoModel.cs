/*
 * Data classes that Newtonsoft.Json fills from an issuer description object. The top-level object
 * holds the name, the description, the headcount and the headquarters text, and nests four small
 * objects for country, website, economic sector and industry. The country, sector and industry
 * objects each carry a code and a display text.
 */
using Newtonsoft.Json;

namespace Core.Model.IssuerInfo
{
    public class IssuerInfoModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("country")]
        public Country Country { get; set; }

        [JsonProperty("website")]
        public Website Website { get; set; }

        /// <summary>
        /// A plain int, so when the JSON has no headcount this stays 0 and cannot be told apart
        /// from a real zero.
        /// </summary>
        [JsonProperty("headcount")]
        public int Headcount { get; set; }

        [JsonProperty("headquartersLocation")]
        public string HeadquartersLocation { get; set; }

        [JsonProperty("economicSector")]
        public EconomicSector EconomicSector { get; set; }

        [JsonProperty("industry")]
        public Industry Industry { get; set; }
    }

    public class Country
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("iconName")]
        public string IconName { get; set; }
    }

    public class Website
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("hyperlink")]
        public string Hyperlink { get; set; }
    }

    public class EconomicSector
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }

    public class Industry
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }

}
