/*
 * Customizes a banded grid. The view info keeps header and data rows at least ColumnRowHeight
 * tall, and the handler starts column-header drags on any pointer movement.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;


using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace GUI {
public class DetailedQuoteVievInfo : ADGridViewInfo {
	public DetailedQuoteVievInfo(AdvBandedGridView gridView) : base(gridView) {
	}

	protected override int CalcMinColumnRowHeight(int headerHeight) {
		// The header row takes the taller value, so a header of 18 with ColumnRowHeight 22 gives
		// 22.
		return Math.Max(headerHeight, ColumnRowHeight);
	}

	protected override int CalcMinRowHeight() {
		return ColumnRowHeight;
	}
}

public sealed class DetailedQuoteGridHandler : ADGridHandler {
	public DetailedQuoteGridHandler(AdvBandedGridView gridView) : base(gridView) {}

	protected override object CanStartDragObject(GridHitInfo hi, Point offs) {
		// Any nonzero offset, even one pixel, qualifies. The column is returned only if the press
		// landed on a header the view lets drag; otherwise the base decides.
		if(Math.Abs(offs.X) > 0 || Math.Abs(offs.Y) > 0) {
			if(DownPointHitInfo.InColumn && (object)DownPointHitInfo.Column != null && ((GridView)View).CanDragColumn((GridColumn)DownPointHitInfo.Column))
				return DownPointHitInfo.Column;
		}	
		return base.CanStartDragObject(hi, offs);
	}
}
}
