/*
 * Declares a callback signature that receives one NewsEntity per invocation.
 */
using SELRABEX.Common.DataStructures;
namespace Core
{
    public delegate void OnNewsEvent(NewsEntity update);
}
