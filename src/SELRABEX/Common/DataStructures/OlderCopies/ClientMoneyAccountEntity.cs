/*
 * Money account of a client account in one currency. IdMoneyAccount is the key that IdCompressed
 * returns, IdAccount links it to its account, and MoneyAccount and MoneyAccountName are its string
 * values, alongside a RazdelGroupType.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ClientMoneyAccountEntity : EntityBase, IIdCompressed<Int32>
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientMoneyAccount; }
        }

        public Int32 IdMoneyAccount { get; set; }
        public Int32 IdAccount { get; set; }
        public TsObjectCurrency IdObjectCurrency { get; set; }
        public String MoneyAccount { get; set; }
        public String MoneyAccountName { get; set; }
        public RazdelGroupType IdRazdelGroup { get; set; }
        public Int32 IdCompressed
        {
            get { return IdMoneyAccount; }
        }
    }
}
