using System.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace GUI
{
    public static class GridViewExtensions
    {
        /// <summary>
        /// Bounds of the cell in the view's current layout (as ADGridView.GetCellRect, for any grid
        /// view); empty when the cell is not shown.
        /// </summary>
        public static Rectangle GetCellRectExt(this GridView view, int rowHandle, GridColumn column)
        {
            var viewInfo = view.GetViewInfo() as GridViewInfo;
            GridCellInfo cell = viewInfo == null ? null : viewInfo.GetGridCellInfo(rowHandle, column);
            return cell == null ? Rectangle.Empty : cell.Bounds;
        }
    }
}
