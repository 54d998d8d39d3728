/*
 * A BalanceControl subclass that adds nothing and only passes the parent form on.
 */
namespace GUI
{
    public class BalanceControlAccounts : BalanceControl
    {
        public BalanceControlAccounts(BaseForm parent):base(parent)
        {
        }
    }
}
