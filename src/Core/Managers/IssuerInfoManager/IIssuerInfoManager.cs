/*
 * Contract for issuer data per instrument. Two asynchronous Fill methods take a batch of quotes,
 * and two synchronous getters return a description model or an icon for one idFI.
 */
using SELRABEX.Common.DataStructures;
using Core.Model.IssuerInfo;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Core.Managers.IssuerInfoManager
{
    public interface IIssuerInfoManager
    {
        Task FillIssuerInfo(IEnumerable<ExchangeQuoteClient> quotes);
        Task FillSymbolIcon(IEnumerable<ExchangeQuoteClient> quotes);

        IssuerInfoModel GetInssuerDescription(int idFI);
        Bitmap GetSymbolIcon(int idFI);
    }
}
