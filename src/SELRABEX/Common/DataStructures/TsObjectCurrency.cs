namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// No member has value 0 except None; each currency's value is a fixed code and must not be
    /// renumbered.
    /// </summary>
    public enum TsObjectCurrency
    {
        None = 0,
        USD = 174366,
        EUR = 174367,
        RUB = 174368,
        GBP = 378207,
        CHF = 422180,
        // Names Core uses: the currencies above under their names, a code past them otherwise.
        Dollar = USD,
        Euro = EUR,
        Ruble = RUB,
        Yen = 422184,
    }
}
