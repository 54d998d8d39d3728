/*
 * Pairs each asynchronous fetch, issuer info by ISIN or an icon by object id, with its own
 * synchronous permission check.
 */
using System.Drawing;
using System.Threading.Tasks;

namespace Core.Services.Interfaces
{
    public interface IIssuerInfoApiServise
    {
        bool CheckInfoGettingPermission();
        Task<string> GetIssuerInfo(string instrumentISIN);

        bool CheckIconGettingPermission();
        Task<Bitmap> GetSymbolIcon(int idObject);
    }
}
