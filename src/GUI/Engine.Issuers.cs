namespace GUI
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Core;
    using SELRABEX.Common.Helpers;
    using IssuerInfoManager = Core.Managers.IssuerInfoManager.IssuerInfoManager;

    public partial class Engine
    {
        /// <summary>
        /// Has IssuerInfoManager fetch the issuers of the instruments (each one once) and writes each
        /// issuer's name into the IssuerInfo cell of the quotes window's rows.
        /// </summary>
        public async void FillIssuerInfo(IEnumerable<int> papers, QuotesControl control)
        {
            var quotes = papers.Select(id => QuotesManager.Instance.GetSafeCopy(id)).Where(q => q != null).ToList();
            try
            {
                await IssuerInfoManager.Instance.FillIssuerInfo(quotes);
            }
            catch (System.Exception e)
            {
                LogFileManager.AddError("Engine.FillIssuerInfo", e, "error");
                return;
            }
            MarketDataGrid.Post(control, () =>
            {
                foreach (DataRow row in control.Table.Rows)
                {
                    var info = IssuerInfoManager.Instance.GetInssuerDescription((int)row[control.IdFiName]);
                    if (info != null)
                        row[control.IssuerInfo.FieldName] = info.Name;
                }
            });
        }
    }
}
