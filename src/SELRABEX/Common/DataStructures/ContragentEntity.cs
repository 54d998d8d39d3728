using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Entity data of contragents 
    /// </summary>
    /// <version>4.0.1835.1585</version>
    public sealed class ContragentEntity : EntityBase
    {
        /// <summary>
        /// Fixed type tag used to tell this entity apart from the other EntityBase types. Each
        /// entity class returns its own EntityType value.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.EtContragent; }
        }

        /// <summary>
        /// Contragent Code
        /// </summary>
        public int IdContragent { get; set; }

        /// <summary>
        /// Gate Code
        /// </summary>
        public int IdGate { get; set; }

        /// <summary>
        /// Contragent Exchange Code
        /// </summary>
        public string CodeContragent { get; set; }

        /// <summary>
        /// Contragents Name 
        /// </summary>
        public string NameContragent { get; set; }
    }
}
