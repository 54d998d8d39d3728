using System.Threading.Tasks;
using Core;

namespace GUI.Views.Forms
{
    /// <summary>
    /// The page the money transfer window shows: the personal account site named in
    /// ConnectionInfo.cfg (LkAddresses).
    /// </summary>
    public class MoneyTransferAddressProvider
    {
        public Task<string> GetAddressAsync()
        {
            return Task.FromResult(ConnectionInfo.Instance.LkAddresses);
        }
    }
}
