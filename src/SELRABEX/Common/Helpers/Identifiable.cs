/*
 * Identifies an object by an integer IdFI and a MarketBoardType, plus the inherited IdGate.
 */
namespace SELRABEX.Common.Helpers
{
    public interface Identifiable : I_IdGate
    {
        int IdFI { get; }
        MarketBoardType IdBoard { get; }
    }
}
