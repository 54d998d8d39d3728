/*
 * Contract for objects that expose a settable integer FromFrontEndNumber.
 */
namespace SELRABEX.Common.DataStructures
{
    public interface IFromFrontEnd
    {
        int FromFrontEndNumber { get; set; }
    }
}
