/*
 * Callback asked whether a given banded grid column may be dragged; returns true or false.
 */
namespace GUI
{
    using DevExpress.XtraGrid.Views.BandedGrid;

    public delegate bool AllowDragHandler(BandedGridColumn column);
}
