/*
 * Links an object id to IdFiBalance, with a flag for whether the object is marginable. It has no
 * IdCompressed key.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ClientObjectBalanceIdFiEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientObjectBalanceIdFi; }
        }

        public Int32 IdObject { get; set; }
        public Int32 IdFiBalance { get; set; }
        public Boolean IsMarginable { get; set; }
    }
}
