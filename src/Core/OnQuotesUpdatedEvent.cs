/*
 * Declares a callback signature that delivers one FinInfoEntity per call.
 */
using SELRABEX.Common.DataStructures;
namespace Core
{
    public delegate void OnQuotesUpdatedEvent(FinInfoEntity update);
}
