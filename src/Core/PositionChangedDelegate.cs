/*
 * Declares a callback signature that receives one ClientTradePosition per invocation.
 */
using SELRABEX.Common.DataStructures;

namespace Core
{
    public delegate void PositionChangedDelegate(ClientTradePosition position);
}
