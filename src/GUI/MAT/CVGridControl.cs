/*
 * A DevExpress vertical grid lets callers set the row indent width. CreateViewInfo picks a
 * view-info subclass that matches LayoutStyle. Each of the three subclasses reads the owning
 * grid's IndentWidth and returns it when it is zero or more, and otherwise falls back to the
 * library's own width. The IndentWidth setter calls LayoutChanged so the new width is applied.
 */
using System.ComponentModel;
using DevExpress.XtraVerticalGrid;

namespace GUI.MAT
{
	public class CVGridControl : VGridControl
  {
    private int _indentWidth;
    public CVGridControl()
    {
      // -1 means no override, and it matches the DefaultValue attribute on IndentWidth.
      _indentWidth = -1;
    }
    protected override DevExpress.XtraVerticalGrid.ViewInfo.BaseViewInfo CreateViewInfo(bool isPrinting)
    {
      switch (LayoutStyle)
      {
        case LayoutViewStyle.BandsView:
          return new CBandsViewInfo(this, isPrinting);
        case LayoutViewStyle.SingleRecordView:
          return new CSingleRecordViewInfo(this, isPrinting);
        case LayoutViewStyle.MultiRecordView:
          return new CMultiRecordViewInfo(this, isPrinting);
      }
      return null;
    }
    [DefaultValue(-1)]
    public int IndentWidth
    {
      get
      {
        return _indentWidth;
      }
      set
      {
        _indentWidth = value;
        // Requests a fresh layout so the new indent is used.
        LayoutChanged();
      }
    }
  }

  public class CSingleRecordViewInfo : DevExpress.XtraVerticalGrid.ViewInfo.SingleRecordViewInfo
  {
    public CSingleRecordViewInfo(DevExpress.XtraVerticalGrid.VGridControlBase grid, bool isPrinting)
      : base(grid, isPrinting)
    {
    }
    public override int RowIndentWidth
    {
      get
      {
        // Only a CVGridControl host can override the width. For example, IndentWidth 0 gives rows
        // no indent, while -1 keeps base.RowIndentWidth.
        if (Grid is CVGridControl)
        {
          var control = (CVGridControl)Grid;
          if (control.IndentWidth >= 0)
            return control.IndentWidth;
        }

        return base.RowIndentWidth;
      }
    }
  }

  public class CMultiRecordViewInfo : DevExpress.XtraVerticalGrid.ViewInfo.MultiRecordViewInfo
  {
    public CMultiRecordViewInfo(DevExpress.XtraVerticalGrid.VGridControlBase grid, bool isPrinting)
      : base(grid, isPrinting)
    {
    }
    public override int RowIndentWidth
    {
      get
      {
        // Same rule as the single-record view.
        if (Grid is CVGridControl)
        {
          var control = (CVGridControl)Grid;
          if (control.IndentWidth >= 0)
            return control.IndentWidth;
        }

        return base.RowIndentWidth;
      }
    }
  }

  public class CBandsViewInfo : DevExpress.XtraVerticalGrid.ViewInfo.BandsViewInfo
  {
    public CBandsViewInfo(DevExpress.XtraVerticalGrid.VGridControlBase grid, bool isPrinting)
      : base(grid, isPrinting)
    {
    }
    public override int RowIndentWidth
    {
      get
      {
        // Same rule for the bands layout.
        if (Grid is CVGridControl)
        {
          var control = (CVGridControl)Grid;
          if (control.IndentWidth >= 0)
            return control.IndentWidth;
        }

        return base.RowIndentWidth;
        }
    }
  }
}
