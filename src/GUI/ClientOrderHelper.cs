using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// Guards against sending the same order twice by a repeated click: an order equal to one
    /// passed in the last few seconds (same sub-account, instrument, side, type, price and
    /// quantity) is sent only after the user confirms it.
    /// </summary>
    public static class ClientOrderHelper
    {
        private static readonly TimeSpan RepeatInterval = TimeSpan.FromSeconds(3);
        private static readonly object locker = new object();
        private static readonly List<KeyValuePair<DateTime, ClientOrderEntity>> lastOrders = new List<KeyValuePair<DateTime, ClientOrderEntity>>();

        public static bool CanCreateDoubleOrder(ClientOrderEntity order, IWin32Window owner)
        {
            if (order == null)
                return false;
            DateTime now = DateTime.Now;
            bool repeated;
            lock (locker)
            {
                lastOrders.RemoveAll(o => now - o.Key > RepeatInterval);
                repeated = lastOrders.Exists(o => IsSame(o.Value, order));
            }
            if (repeated && XtraMessageBox.Show(owner,
                    "Такая же заявка только что отправлена. Отправить ещё одну?",
                    "Повторная заявка", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }
            lock (locker)
                lastOrders.Add(new KeyValuePair<DateTime, ClientOrderEntity>(DateTime.Now, order));
            return true;
        }

        private static bool IsSame(ClientOrderEntity a, ClientOrderEntity b)
        {
            return a.IdSubAccount == b.IdSubAccount && a.IdRazdel == b.IdRazdel && a.IdObject == b.IdObject
                   && a.IdMarketBoard == b.IdMarketBoard && a.BuySell == b.BuySell && a.IdOrderType == b.IdOrderType
                   && a.LimitPrice == b.LimitPrice && a.StopPrice == b.StopPrice && a.Quantity == b.Quantity;
        }
    }
}
