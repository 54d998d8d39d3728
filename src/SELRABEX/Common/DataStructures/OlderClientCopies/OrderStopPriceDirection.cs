/*
 * Short-backed: Lower is -1, Upper is +1, and the zero default is Undefined.
 */
using System.Xml.Serialization;

namespace SELRABEX.Common.DataStructures
{
    public enum OrderStopPriceDirection : short
    {
        Lower = -1,
        Undefined = 0,
        Upper = 1,
    }

}
