using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Direction of the order.
    /// </summary>
    #pragma warning disable 1591
    [Serializable]
    public enum OrderDirection : short
    {
        /// <summary>
        /// Sell = -1 and Buy = 1 act as a sign, so a quantity can be multiplied by the direction;
        /// for example, 10 lots times Sell gives -10. Undefined (0) zeroes the result.
        /// </summary>
        Undefined = 0,

        Sell = -1,

        Buy = 1
    }
    #pragma warning restore 1591
}
