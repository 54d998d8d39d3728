/*
 * Callback signature for disconnect events; it receives the reason as text.
 */
namespace SELRABEX.Common.Helpers
{
    public delegate void DisconnectedHandler(string Reason);
}
