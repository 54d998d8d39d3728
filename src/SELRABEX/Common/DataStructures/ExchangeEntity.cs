/*
 * Describes one exchange by numeric id, code and name, tagged with the Exchange entity type.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ExchangeEntity : EntityBase
    {
        public override EntityType TypeID => EntityType.Exchange;

        public int IdExchange { get; set; }
        public string CodeExchange { get; set; }
        public string NameExchange { get; set; }
    }
}
