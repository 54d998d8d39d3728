/*
 * Short-backed direction: Sell is -1, Buy is +1, and the zero default is Undefined.
 */
using System;
using System.Xml.Serialization;


namespace SELRABEX.Common.DataStructures
{
    #region Enum OrderDirection
    [Serializable]
    public enum OrderDirection : short
    {
        Undefined = 0,
        Sell = -1,
        Buy = 1
    }

    #endregion
}
