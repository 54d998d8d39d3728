/*
 * Draws a button inside a grid cell, given the cell draw args and bounds.
 */
namespace GUI
{
    using DevExpress.XtraGrid.Views.Base;
    using System.Drawing;

    public delegate void DrawButtonInRow(RowCellCustomDrawEventArgs e, Rectangle r);
}
