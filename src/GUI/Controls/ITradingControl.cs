/*
 * Trading control contract; the account is read as a string but set by an int id.
 */
namespace GUI.Controls
{
    /// <summary>
    /// Интерфейс торгового контрола
    /// </summary>
    public interface ITradingControl
    {
        bool TradeInLots { get; set; }

        string GetSelectedAccount();
        void SetSelectedAccount(int idSubAccount);
        int GetIdFI();
    }
}
