/*
 * Describes a settlement code and links it to a settlement type and a gate. Its compressed id is
 * the settle code id. Gate filtering goes through one static predicate that all instances share.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class SettleCodeEntity : EntityBase, IGateAllowable, I_IdGate, IIdCompressed<int>
    {
        #region Implementation of ISerializable
        public override EntityType TypeID
        {
            get
            {
                return EntityType.SettleCodeEntity;
            }
        }
        #endregion
        public int IdSettleCode { get; set; }
        
        public int IdSettleType { get; set; }
        
        public string CodeSettleCode { get; set; }
        
        public string NameSettleCode { get; set; }
        
        public int SettleDay { get; set; }
        
        public Gate IdGate { get; set; }

        public int IdCompressed
        {
            get { return IdSettleCode; }
        }

        #region IGateAllowable
        public static Func<Gate, bool> IsGateAllowedFunc { get; set; }
        public bool IsGateAllowed
        {
            get
            {
                // When no predicate is set, every code counts as allowed; otherwise the result
                // depends only on IdGate.
                return IsGateAllowedFunc == null || IsGateAllowedFunc(IdGate);
            }
        }
        #endregion
    }
}
