/*
 * Scrolls a band over a row count supplied by a delegate, and repaints the band's view whenever
 * the first visible index actually changes.
 */
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;

namespace GUI;

public class GridBandTableScrollBar : GridBandScrollBar
{
    private GetMaximumHandler GetMaximum;

    public GridBandTableScrollBar(GridBand band, GetMaximumHandler getMaximum) : base(band)
    {
        GetMaximum = getMaximum;
    }

    protected override void SetFirstVisibleIndex(int value)
    {            
        // This comparison comes before the base call, which overwrites the index.
        var refreshRequired = value != FirstVisibleIndex;
            
        base.SetFirstVisibleIndex(value);

        if (refreshRequired)
        {
            _band.View.Invalidate();
        }
    }

    protected override int GetRealRowCount()
    {
        return GetMaximum();
    }

    protected override int GetFirstVisibleIndex()
    {
        return base.GetFirstVisibleIndex();
    }

    /// <summary>
    /// Fixed rows are limited by the visible row count instead of the band's RowCount.
    /// </summary>
    protected override int GetBandRowCount()
    {
        return VisibleRowCount;
    }
}
