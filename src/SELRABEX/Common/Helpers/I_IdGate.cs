/*
 * Lets an object get and set the Gate value it holds in IdGate.
 */
namespace SELRABEX.Common.Helpers
{
    public interface I_IdGate
    {
        SELRABEX.Common.DataStructures.Gate IdGate { get; set; }
    }
}
