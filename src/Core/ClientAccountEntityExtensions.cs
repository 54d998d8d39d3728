/// <summary>
/// Extension that reports whether an account's IIAType falls outside IndependentIIA, TypeB and
/// TypeD: those three give false, while None and every other value give true.
/// </summary>
public static class ClientAccountEntityExtensions
{
    public static bool CheckIfNotIIAAccount(this SELRABEX.Common.DataStructures.ClientAccountEntity entity)
    {
        if (entity.IIAType == SELRABEX.Common.DataStructures.IIAType.None) return true;
        if (entity.IIAType == SELRABEX.Common.DataStructures.IIAType.IndependentIIA ||
            entity.IIAType == SELRABEX.Common.DataStructures.IIAType.TypeB ||
            entity.IIAType == SELRABEX.Common.DataStructures.IIAType.TypeD) return false;
        return true;
    }
}
