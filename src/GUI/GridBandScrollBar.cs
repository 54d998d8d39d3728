/*
 * Holds the scroll state of a band drawn as a vertical scroll strip: how many rows fit, which row
 * is first, how many top rows stay fixed and how many rows exist. Public properties route through
 * virtual getters and setters, and the scroll methods assign through FirstVisibleIndex, so
 * subclasses react to every change. Draw lays out four arrow areas from the cell bounds and paints
 * them. OnClick hit-tests those same areas, so it does nothing until Draw has run. MainColor must
 * be set before Draw, which strokes with its pen.
 */
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GUI;

public class GridBandScrollBar
{
    protected readonly GridBand _band;

    /// <summary>
    /// These defaults do not pass through the setters, so subclass updates run only once a property
    /// is assigned.
    /// </summary>
    protected int _visibleRowCount = 12;

    protected int _firstVisibleIndex = 0;

    protected int _topFixedRowCount = 1;

    protected int _realRowCount = 0;

    protected int _bandRowCount = 0;

    public int VisibleRowCount
    {
        get => GetVisibleCount();
        set => SetVisibleCount(value);
    }

    protected virtual int GetVisibleCount()
    {
        return _visibleRowCount;
    }

    protected virtual void SetVisibleCount(int value)
    {
        if (value <= 0)
        {
            throw new InvalidOperationException("row count must be positive");
        }

        _visibleRowCount = value;
    }

    public int FirstVisibleIndex
    {
        get => GetFirstVisibleIndex();
        set => SetFirstVisibleIndex(value);
    }

    /// <summary>
    /// An unchanged value returns before the range check. There is no upper bound here; the scroll
    /// methods keep the index at most RealRowCount minus VisibleRowCount.
    /// </summary>
    protected virtual void SetFirstVisibleIndex(int value)
    {
        if (value == _firstVisibleIndex) return;

        if (value < 0)
        {
            throw new InvalidOperationException("first visible index must be positive");
        }

        _firstVisibleIndex = value;
    }

    protected virtual int GetFirstVisibleIndex()
    {
        return _firstVisibleIndex;
    }

    protected int TopFixedRowCount
    {
        get => GetTopFixedRowCount();
        set => SetTopFixedRowCount(value);
    }

    /// <summary>
    /// BandRowCount reads the band's own RowCount unless a subclass overrides it; values of 0 or
    /// less throw after this check.
    /// </summary>
    protected virtual void SetTopFixedRowCount(int value)
    {
        if (value > BandRowCount)
        {
            throw new InvalidOperationException("row count must be not greater than band row count");
        }

        if (value <= 0)
        {
            throw new InvalidOperationException("row count must be positive");
        }

        _topFixedRowCount = value;
    }

    protected virtual int GetTopFixedRowCount()
    {
        return _topFixedRowCount;
    }

    public int RealRowCount
    {
        get => GetRealRowCount();
        set => SetRealRowCount(value);
    }

    protected virtual int GetRealRowCount()
    {
        return _realRowCount;
    }

    protected virtual void SetRealRowCount(int value)
    {            
        _realRowCount = value;
    }

    public int BandRowCount
    {
        get => GetBandRowCount();
        set => SetBandRowCount(value);
    }

    protected virtual int GetBandRowCount()
    {
        return _band.RowCount;
    }

    protected virtual void SetBandRowCount(int value)
    {
        _bandRowCount = value;
    }

    public GridBandScrollBar(GridBand band)
    {
        if (band is null)
        {
            throw new InvalidOperationException("band must not be null");
        }

        _band = band;
    }

    public virtual void ScrollUp()
    {
        if (_firstVisibleIndex <= 0) return;

        var newIndex = FirstVisibleIndex - 1;

        FirstVisibleIndex = newIndex;
    }

    /// <summary>
    /// Example: with 20 real rows and 12 visible, scrolling stops at first index 8.
    /// </summary>
    public virtual void ScrollDown()
    {
        if (_firstVisibleIndex >= RealRowCount - _visibleRowCount) return;

        var newIndex = FirstVisibleIndex + 1;

        FirstVisibleIndex = newIndex;
    }

    /// <summary>
    /// Near the top the index snaps to 0; otherwise it steps back by a page minus the fixed rows
    /// and one overlap row. Example: visible 12 and fixed 1 step by 10, so 30 becomes 20 and 11
    /// becomes 0.
    /// </summary>
    public virtual void ScrollPageUp()
    {
        if (_firstVisibleIndex <= 0) return;

        if (FirstVisibleIndex <= _visibleRowCount)
        {
            FirstVisibleIndex = 0;

            return;
        }

        FirstVisibleIndex -= _visibleRowCount - _topFixedRowCount - 1;
    }

    /// <summary>
    /// Steps forward by the same page size, clamped to the last full page and then to 0. Example:
    /// 20 real, 12 visible, 1 fixed, first 0 gives 10, clamped to 8. With fewer real rows than
    /// visible ones the limit is negative and the index becomes 0.
    /// </summary>
    public virtual void ScrollPageDown()
    {
        var limit = RealRowCount - _visibleRowCount;

        var newIndex = FirstVisibleIndex + _visibleRowCount - _topFixedRowCount - 1;

        if (newIndex >= limit)
        {
            newIndex = limit;
        }

        if (newIndex < 0)
        {
            newIndex = 0;
        }

        FirstVisibleIndex = newIndex;
    }

    /// <summary>
    /// Hit areas are set by each Draw call and are empty before it.
    /// </summary>
    private Rectangle upArrowRect;

    private Rectangle upPageArrowRect;

    private Rectangle downArrowRect;

    private Rectangle downPageArrowRect;

    /// <summary>
    /// The checks run in this order, which decides the action when areas overlap, as they do when
    /// the cell is shorter than four times its width.
    /// </summary>
    public void OnClick(Point point)
    {
        if (upArrowRect.Contains(point))
        {
            ScrollUp();

            return;
        }

        if (downArrowRect.Contains(point))
        {
            ScrollDown();

            return;
        }

        if (upPageArrowRect.Contains(point))
        {
            ScrollPageUp();

            return;
        }

        if (downPageArrowRect.Contains(point))
        {
            ScrollPageDown();

            return;
        }
    }

    private Brush _brush;

    private Pen _pen;

    /// <summary>
    /// Reading before the first assignment fails because _pen is null; each assignment disposes the
    /// previous brush and pen first.
    /// </summary>
    public Color MainColor
    {
        get => _pen.Color;
        set
        {
            if (!(_brush is null))
            {
                _brush.Dispose();
            }

            _brush = new SolidBrush(value);

            if (!(_pen is null))
            {
                _pen.Dispose();
            }

            _pen = new Pen(_brush);
        }
    }

    public void Draw(RowCellCustomDrawEventArgs e)
    {
        var b = e.Bounds;

        var g = e.Graphics;

        // Each area is a square with side equal to the cell width: page-up at the top, up below
        // it, page-down at the bottom and down above it. Example: bounds 0,0,16,200 give tops 0,
        // 16, 184 and 168.
        upPageArrowRect = new Rectangle(b.Left, b.Top, b.Width, b.Width);

        upArrowRect = new Rectangle(upPageArrowRect.Left, upPageArrowRect.Bottom, upPageArrowRect.Width, upPageArrowRect.Height);

        downPageArrowRect = new Rectangle(upPageArrowRect.Left, b.Bottom - upPageArrowRect.Height, upPageArrowRect.Width, upPageArrowRect.Height);

        downArrowRect = new Rectangle(upPageArrowRect.Left, downPageArrowRect.Top - downPageArrowRect.Height, downPageArrowRect.Width, downPageArrowRect.Height);

        var xCenter = upPageArrowRect.Left + upPageArrowRect.Width / 2;

        // Chevron height: width 16 gives 7, with xCenter 8.
        var dif = upPageArrowRect.Height / 2 - 1;

        using (var path = new GraphicsPath())
        {
            // The page arrows draw two stacked chevrons and the single arrows one. This first up
            // chevron has its base two thirds down the square, e.g. y 10 with apex 3.
            var yStart = upPageArrowRect.Top + (upPageArrowRect.Height * 2) / 3;

            path.AddLines(new[]
            {
                new Point(upPageArrowRect.Left + 1, yStart),
                new Point(xCenter, yStart - dif),
                new Point(upPageArrowRect.Right - 1, yStart)
            });

            g.DrawPath(_pen, path);
        }

        using (var path = new GraphicsPath())
        {
            path.AddLines(new[]
            {
                new Point(upPageArrowRect.Left + 1, upPageArrowRect.Bottom ),
                new Point(xCenter, upPageArrowRect.Bottom - dif),
                new Point(upPageArrowRect.Right - 1, upPageArrowRect.Bottom)
            });

            g.DrawPath(_pen, path);
        }

        using (var path = new GraphicsPath())
        {
            path.AddLines(new[]
            {
                new Point(upArrowRect.Left + 1,  upArrowRect.Bottom ),
                new Point(xCenter, upArrowRect.Bottom - dif),
                new Point( upArrowRect.Right - 1, upArrowRect.Bottom)

            });

            g.DrawPath(_pen, path);
        }

        using (var path = new GraphicsPath())
        {
            // Mirrors the up case with the base a third down, e.g. y 189 with apex 196 for the
            // example bounds.
            var yStart = downPageArrowRect.Top + downPageArrowRect.Height / 3;

            path.AddLines(new[]
            {
                new Point(downPageArrowRect.Left + 1, yStart),
                new Point(xCenter, yStart + dif),
                new Point(downPageArrowRect.Right - 1, yStart)
            });

            g.DrawPath(_pen, path);
        }

        using (var path = new GraphicsPath())
        {
            path.AddLines(new[]
            {
                new Point(downPageArrowRect.Left + 1, downPageArrowRect.Top ),
                new Point(xCenter, downPageArrowRect.Top + dif),
                new Point(downPageArrowRect.Right - 1, downPageArrowRect.Top)
            });

            g.DrawPath(_pen, path);
        }

        using (var path = new GraphicsPath())
        {
            path.AddLines(new[]
            {
                new Point(downArrowRect.Left + 1,  downArrowRect.Top ),
                new Point(xCenter, downArrowRect.Top + dif),
                new Point( downArrowRect.Right - 1, downArrowRect.Top)

            });

            g.DrawPath(_pen, path);
        }

        // Marks the cell as painted so the grid skips its default drawing.
        e.Handled = true;
    }

    /// <summary>
    /// Does nothing here; subclasses that cache the band's columns rebuild them.
    /// </summary>
    public virtual void RebuildColumnList()
    {
            
    }
}
