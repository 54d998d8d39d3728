/*
 * Contract for objects that expose a settable integer request identifier.
 */
namespace SELRABEX.Common.DataStructures
{
    public interface IRequest
    {
        int RequestId { get; set; }
    }
}
