using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Код расчетов
    /// </summary>
    public sealed class SettleCodeEntity : EntityBase, IGateAllowable, I_IdGate, IIdCompressed<int>
    {
        public override EntityType TypeID
        {
            get { return EntityType.SCTD; }
        }

        /// <summary>
        /// Идентификатор кода
        /// </summary>
        public int IdSettleCode { get; set; }

        /// <summary>
        /// Идентификатор шлюза на КС
        /// </summary>
        public Gate IdGate { get; set; }

        /// <summary>
        /// Идентификатор типа расчетов
        /// </summary>
        public int IdSettleType { get; set; }

        /// <summary>
        /// Код (числовой)
        /// </summary>
        public string CodeSettleCode { get; set; }

        /// <summary>
        /// Буквенный идентификатор кода расчетов
        /// </summary>
        public string NameSettleCode { get; set; }

        /// <summary>
        /// Количество дней для расчетов
        /// </summary>
        public int SettleDay { get; set; }

        /// <summary>
        /// Shared by every instance. When it is null, every gate counts as allowed.
        /// </summary>
        public static Func<Gate, bool> IsGateAllowedFunc { get; set; }

        public bool IsGateAllowed => IsGateAllowedFunc == null || IsGateAllowedFunc(IdGate);

        /// <summary>
        /// Compression key: the settle code id.
        /// </summary>
        public int IdCompressed => IdSettleCode;
    }
}
