/*
 * Builds the display text for an AccountWithIIA from its IIAType: the account id alone, or the id
 * followed by a suffix when the type is ClassA, ClassB or ClassC.
 */
namespace Core.Extensions
{
    using SELRABEX.Common.DataStructures;

    public static class AccountWithIIAExtensions
    {
        public static bool CheckIfNotIIAAccount(this AccountWithIIA account)
        {
            if (account.IIAType == IIAType.Default)
            {
                return true;
            }

            // Default returns early, but it would also pass this test, because any type other than
            // the three classes counts as not IIA.
            return account.IIAType != IIAType.ClassB
                && account.IIAType != IIAType.ClassC
                && account.IIAType != IIAType.ClassA;
        }

        public static string GetDescription(this AccountWithIIA account)
        {
            if (!account.CheckIfNotIIAAccount())
            {
                return  $"{account.IdAccount} (ИИС)";
            }

            return $"{account.IdAccount}";
        }
    }
}
