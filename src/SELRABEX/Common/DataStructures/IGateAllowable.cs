using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Сущность, определяющая возможность использования шлюза для отображения клиенту.
    /// </summary>
    public interface IGateAllowable : I_IdGate
    {
        /// <summary>
        /// Разрешен для отображения клиенту.
        /// </summary>
        Boolean IsGateAllowed { get; }
    }

    /// <summary>
    /// The visibility check is delegated to one static function shared by all instances. It must be
    /// assigned before IsGateAllowed is read, or a NullReferenceException is thrown.
    /// </summary>
    public abstract class GateAllowable : IGateAllowable {
        public abstract Gate IdGate { get; set; }

        public static Func<Gate, bool> IsGateAllowedFunc { get; set; }

        public bool IsGateAllowed
        {
            get
            {
                return IsGateAllowedFunc(IdGate);
            }
        }
    }
}
