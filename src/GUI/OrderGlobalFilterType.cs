/*
 * Three global order categories, valued 0 to 2 by declaration order.
 */
namespace GUI
{
    #region Using Directives


    #endregion

    public enum OrderGlobalFilterType
    {
        Trade,
        Repo,
        Transactions,
    }
}
