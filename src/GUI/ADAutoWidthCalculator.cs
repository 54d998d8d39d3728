/*
 * Wraps DevExpress's advanced banded grid auto-width calculator in a subclass that adds no
 * behaviour of its own, so all column sizing comes from the base class.
 */
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.Handler;
using DevExpress.XtraGrid;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace GUI
{
    public class ADAutoWidthCalculator : AdvBandAutoWidthCalculator
    {
        /// <summary>
        /// Hands the view straight to the base constructor and stores nothing else.
        /// </summary>
        public ADAutoWidthCalculator(AdvBandedGridView view)
            : base(view)
        {
        }
    }
}
