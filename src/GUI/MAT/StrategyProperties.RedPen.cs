/*
 * Adds to StrategyProperties one static red pen, one pixel wide, created once and shared by every
 * instance of the form.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;

namespace GUI.MAT
{
    public partial class StrategyProperties : XtraForm
    {
        private static Pen redPen = new Pen(Color.Red, 1);
    }
}
