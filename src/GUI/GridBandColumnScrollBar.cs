/*
 * Shows or hides a band's columns so that only a window of rows appears, while the first fixed
 * rows stay in place. Each change to the visible count, the first visible index or the fixed-row
 * count goes through the base setter first. It then recomputes visibility and row positions from a
 * snapshot of the band's columns.
 */
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using System.Collections.Generic;
using System.Linq;

namespace GUI;

public class GridBandColumnScrollBar : GridBandScrollBar
{
    protected IList<BandedGridColumn> _columns;

    protected override void SetVisibleCount(int value)
    {            
        base.SetVisibleCount(value);

        UpdateColumns();
    }

    protected override void SetFirstVisibleIndex(int value)
    {            
        base.SetFirstVisibleIndex(value);

        UpdateColumns();
    }

    protected override void SetTopFixedRowCount(int value)
    {
        base.SetTopFixedRowCount(value);

        UpdateColumns();
    }

    /// <summary>
    /// index is a running row offset: a column spans VisibleRowCount rows if it fills down,
    /// otherwise its own RowCount. Example: visible 12, first 2, fixed 1 gives window 3..13. Offset
    /// 0 stays at row 0, offsets 1 and 2 are hidden, offset 3 goes to row 1 and offset 13 to row
    /// 11.
    /// </summary>
    private void UpdateColumns()
    {
        var index = 0;

        var indexFrom = _firstVisibleIndex + _topFixedRowCount;

        var indexTo = indexFrom + _visibleRowCount - 1 - _topFixedRowCount;

        foreach (var column in _columns)
        {
            if (index < _topFixedRowCount)
            {
                column.Visible = true;

                column.RowIndex = index;
            }
            else if (index < indexFrom || index > indexTo)
            {
                column.Visible = false;
            }
            else if (index <= indexTo)
            {
                column.Visible = true;

                column.RowIndex = index - _firstVisibleIndex;
            }

            if (column.AutoFillDown)
            {
                index += _visibleRowCount;
            }
            else
            {
                index += column.RowCount;
            }
        }
    }

    protected override int GetRealRowCount()
    {
        return _columns.Count;
    }

    public GridBandColumnScrollBar(GridBand band) : base(band)
    {
        RebuildColumnList();
    }
        
    /// <summary>
    /// UpdateColumns walks this snapshot, so call this again whenever the band's columns change.
    /// </summary>
    public override void RebuildColumnList()
    {
        _columns = _band.Columns.Cast<BandedGridColumn>().ToList();
    }        
}
