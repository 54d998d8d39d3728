/*
 * Describes one section of a sub-account: ids and codes, client, depository and custodian names,
 * gate, access and front type, and the group it belongs to. Display names for the balance and
 * withdrawal views are derived from IdRazdelGroup, and TradeClientCode joins two codes. Gate
 * filtering uses a static predicate that every instance shares.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class SubAccountRazdelEntity : EntityBase, IGateAllowable, I_IdGate, IIdCompressed<int>
    {
        #region ISerializable Members
        public override EntityType TypeID
        {
            get
            {
                return EntityType.SubAccountRazdelEntity;
            }
        }
        #endregion

        public int IdSubAccount { get; set; }

        public int IdRazdel { get; set; }
        
        public RazdelType IdRazdelType { get; set; }
        
        public string NameBalanceGroup
        {
            get
            {
                // Only the three listed groups get a name; any other IdRazdelGroup value yields
                // "N/A". NameWithdrawGroup below uses the same mapping with different labels.
                switch (IdRazdelGroup)
                {
                    case RazdelGroupType.MICEX:
                        return "РЦБ";
                    case RazdelGroupType.FORTS:
                        return "ФОРТС";
                    case RazdelGroupType.SELT:
                        return "ВР";
                    default:
                        return "N/A";
                }
            }
        }

        public string NameWithdrawGroup
        {
            get
            {
                switch (IdRazdelGroup)
                {
                    case RazdelGroupType.MICEX:
                        return "Фондовый рынок";
                    case RazdelGroupType.FORTS:
                        return "Срочный рынок";
                    case RazdelGroupType.SELT:
                        return "Валютный рынок";
                    default:
                        return "N/A";
                }
            }
        }
        
        public string CodeRazdelType { get; set; }

        public int IdDepoAccount { get; set; }
       
        public string TradeAccount { get; set; }

        public string ClientCode { get; set; }

        public int IdAccount { get; set; }

        public string CodeSubAccount { get; set; }

        public string CodeDepoAccount { get; set; }

        public string CorCodeRazdel { get; set; }

        public string NameClient { get; set; }

        public string NameDeponent { get; set; }

        public string NameCustodian { get; set; }

        public string NameCorCustodian { get; set; }

        public string NameSubAccount { get; set; }

        public string RCode { get; set; }

        public Gate IdGate { get; set; }

        public string NameRazdelType { get; set; }

        public AccessType IdAccessType { get; set; }
        
        public FrontType FrontId { get; set; }

        public RazdelGroupType IdRazdelGroup { get; set; }

        #region IGateAllowable

        public static Func<Gate, bool> IsGateAllowedFunc { get; set; }
        public bool IsGateAllowed
        {
            get
            {
                // Records whose Operation is Delete pass whatever their gate is. Otherwise a
                // missing predicate allows everything, and a set predicate decides from IdGate
                // alone.
                return Operation == Operation.Delete || IsGateAllowedFunc == null || IsGateAllowedFunc(IdGate);
            }
        }
        #endregion

        public string TradeClientCode
        {
            // Plain concatenation with no separator: TradeAccount "L01" and ClientCode "77" give
            // "L0177", and a null part adds nothing.
            get { return TradeAccount + ClientCode; }
        }

        #region Implementation of IIdCompressed

        public int IdCompressed
        {
            // The compressed id is IdRazdel, not IdSubAccount.
            get { return IdRazdel; }
        }
        #endregion

    }
}
