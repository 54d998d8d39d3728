using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Extra data of an object (security): the instrument its balance is kept in and the accrued
    /// coupon income.
    /// </summary>
    public sealed class ObjectExtEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ObjectExtEntity; }
        }

        /// <summary>
        /// id объекта
        /// </summary>
        public int IdObject { get; set; }

        /// <summary>
        /// id ц/б, в которой ведется баланс объекта
        /// </summary>
        public int IdFIBalance { get; set; }

        /// <summary>
        /// НКД на дату T0
        /// </summary>
        public double AccruedIntT0 { get; set; }
    }
}
