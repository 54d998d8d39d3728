using System.Threading.Tasks;
using Core;

namespace GUI.Views.Forms
{
    /// <summary>
    /// Address of the money-transfer page MoneyTransferForm shows: the client's personal account
    /// (LkBaseAddress of ConnectionInfo.cfg), where money is moved and withdrawn.
    /// </summary>
    public class MoneyTransferAddressProvider : IWebviewHostAddressProvider
    {
        public Task<string> GetAddressAsync()
        {
            return Task.FromResult(ConnectionInfo.Instance.LkBaseAddress);
        }

        public Task<string> GetAddress()
        {
            return GetAddressAsync();
        }
    }
}
