using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Привязка торгового счета к разделу
    /// </summary>
    public sealed class SubAccountRazdelEntity : EntityBase, IGateAllowable, I_IdGate, IIdCompressed<int>
    {
        /// <summary>
        /// Type tag used to route this entity.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.SARZ; }
        }

        /// <summary>
        /// Идентификатор торгового счета
        /// </summary>
        public int IdSubAccount { get; set; }

        /// <summary>
        /// Идентификатор раздела
        /// </summary>
        public int IdRazdel { get; set; }

        /// <summary>
        /// Идентификатор раздела на который идет перебитие
        /// </summary>
        public int IdRazdelBalance { get; set; }

        /// <summary>
        /// Тип раздела по стратегии
        /// </summary>
        public RazdelType IdRazdelType { get; set; }

        /// <summary>
        /// Краткое название группы раздела
        /// </summary>
        public string NameBalanceGroup
        {
            // Short market label for IdRazdelGroup. Groups not listed give "N/A".
            get
            {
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

        /// <summary>
        /// Группа раздела
        /// </summary>
        public string NameWithdrawGroup
        {
            // Full market name for the same group. Groups not listed give "N/A".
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

        /// <summary>
        /// Символический код вида раздела
        /// </summary>
        public string CodeRazdelType { get; set; }

        /// <summary>
        /// Идентификатор депо-счета
        /// </summary>
        public int IdDepoAccount { get; set; }

        /// <summary>
        /// Символический код торгового счета
        /// </summary>
        public string TradeAccount { get; set; }

        /// <summary>
        /// Код клиента
        /// </summary>
        public string ClientCode { get; set; }

        /// <summary>
        /// Идентификатор торгового счета
        /// </summary>
        public int IdAccount { get; set; }

        /// <summary>
        /// Символический код торгового счета
        /// </summary>
        public string CodeSubAccount { get; set; }

        /// <summary>
        /// Символический код депо-счета
        /// </summary>
        public string CodeDepoAccount { get; set; }

        /// <summary>
        /// Символический код раздела
        /// </summary>
        public string CorCodeRazdel { get; set; }

        /// <summary>
        /// Полное наименование торгового счета
        /// </summary>
        public string NameClient { get; set; }

        /// <summary>
        /// Полное наименование депо-счета
        /// </summary>
        public string NameDeponent { get; set; }

        /// <summary>
        /// Полное наименование депозитария
        /// </summary>
        public string NameCustodian { get; set; }

        /// <summary>
        /// Полное наименование корреспондентского депозитария
        /// </summary>
        public string NameCorCustodian { get; set; }

        /// <summary>
        /// Полное наименование торгового счета
        /// </summary>
        public string NameSubAccount { get; set; }

        /// <summary>
        /// Режим торгов
        /// </summary>
        public string RCode { get; set; }

        /// <summary>
        /// Идентификатор шлюза на КС
        /// </summary>
        public Gate IdGate { get; set; }

        /// <summary>
        /// Название раздела StaticData
        /// </summary>
        public string NameRazdelType { get; set; }

        /// <summary>
        /// Унифицированный биржевой код
        /// </summary>
        public string UniversalExchangeCode { get; set; }

        /// <summary>
        /// Идентификатор доступа на торговый счет
        /// </summary>
        public AccessType IdAccessType { get; set; }

        /// <summary>
        /// Идентификатор фронта
        /// </summary>
        public FrontType FrontId { get; set; }

        /// <summary>
        /// Идентификатор группы раздела
        /// </summary>
        public RazdelGroupType IdRazdelGroup { get; set; }

        /// <summary>
        /// Shared by every instance. When it is null, every gate counts as allowed.
        /// </summary>
        public static Func<Gate, bool> IsGateAllowedFunc { get; set; }

        /// <summary>
        /// Unsubscribe operations pass regardless of gate, so a removal is never filtered out.
        /// </summary>
        public bool IsGateAllowed => Operation == Operation.Unsubscribe || IsGateAllowedFunc == null || IsGateAllowedFunc(IdGate);

        /// <summary>
        /// Plain concatenation with no separator. A null part becomes empty.
        /// </summary>
        public string TradeClientCode => $"{TradeAccount}{ClientCode}";

        /// <summary>
        /// Compression key: the razdel id, not the sub-account id.
        /// </summary>
        public int IdCompressed => IdRazdel;

        /// <summary>
        /// Является ли раздел - внешним фондовым рынком
        /// </summary>
        public bool IsEfr => IdRazdelBalance != 0 && IdRazdelBalance != IdRazdel;
    }
}
