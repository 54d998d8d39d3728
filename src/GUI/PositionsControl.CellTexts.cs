/*
 * Builds display text for three grid cells of a position row: yield from the quotes manager and
 * next coupon date from extended financial info, both keyed by the row's IdFiBalance value, and
 * maturity date from shared object storage keyed by IdObject. When a lookup returns null, the cell
 * shows an empty string. Also declares an action enum.
 */
using System;
using DevExpress.XtraGrid;
using SELRABEX.Common.DataStructures;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using SELRABEX.Common.Helpers;
namespace GUI
{
    public partial class PositionsControl : TwoRowsControl, ITabbedControl, IDisposable, IGroupOutsideSelection
    {
        string ITabbedControl.Name => base.Name;

        private string GetYieldText(GridColumn column, int rowHandle)
        {
            // Unboxing to int throws if the cell holds null or a non-int value.
            int idfinInfo = (int)gridView.GetRowCellValue(rowHandle, IdFiBalance);
            ExchangeQuoteClient eqc = null;
            // The singleton is cast to its BaseInitManager base type so its indexer can look up
            // the quote client by id.
            eqc = ((SELRABEX.Common.Helpers.BaseInitManager<SELRABEX.Common.DataStructures.ExchangeQuoteClient, SELRABEX.Common.Helpers.PacketItem>)Core.QuotesManager.Instance)[idfinInfo];
            string text;
            if (eqc != null)
            {
                text = eqc.Yield.ToString();
            }
            else
            {
                text = null;
            }
            return text ?? "";
        }

        private string GetMaturityDateText(GridColumn column, int rowHandle)
        {
            int idObject = (int)gridView.GetRowCellValue(rowHandle, IdObject);
            ObjectEntity objectEntity;
            string text;
            if ((objectEntity = Core.DataStorageShared.Objects[idObject]) != null)
            {
                // ToShortDateString follows the current culture's short date pattern.
                text = objectEntity.MatDateObject.ToShortDateString();
            }
            else
            {
                text = null;
            }
            return text ?? "";
        }

        private string GetNextCouponText(GridColumn column, int rowHandle)
        {
            int idfinInfo = (int)gridView.GetRowCellValue(rowHandle, IdFiBalance);
            FinInfoExtEntity finInfoExtEntity = Core.DataStorageShared.FinInfoExt[idfinInfo];
            string text;
            if (finInfoExtEntity != null)
            {
                text = finInfoExtEntity.NextCoupon.ToShortDateString();
            }
            else
            {
                text = null;
            }
            return text ?? "";
        }

        public enum ApplyAction
        {
            /// <summary>
            /// None is zero, the enum's default value.
            /// </summary>
            None = 0,
            Update = 1,
            Append = 2,
            Delete = 3,
        }
    }
}
