/*
 * Lays out a banded grid view whose columns are split across two rows. Each visible band's height
 * in rows comes from the control settings, and each visible column is sized by the row it sits on,
 * with its header aligned to match its cells. The band caption is built from the captions of its
 * visible columns, joined by line breaks. In toolbar bands, every column fills down one row. All
 * changes happen between BeginUpdate and EndUpdate, so the view redraws once.
 */
using DevExpress.XtraGrid.Views.BandedGrid;
using System.Linq;

namespace GUI
{
    public static class TwoRowsControlExtension
    {
        public static void UpdateBandNames(this ITwoRowsControl twoRowControl)
        {
            if (twoRowControl.GridView == null)
                return;

            var view = twoRowControl.GridView;
            var settings = twoRowControl.ControlSettings;

            var bands = view.Bands.OfType<GridBand>().Where(b => b.Visible);
            view.BeginUpdate();
            view.PrepareCalcRowHeight(bands);

            foreach (var band in bands)
            {
                // For example, with FirstRowRows 2 and SecondRowRows 1, a band is 3 rows high when
                // the view uses a second row (MaxRowIndex non-zero), and 2 otherwise.
                band.RowCount = settings.FirstRowRows + (view.MaxRowIndex == 0 ? 0 : settings.SecondRowRows);
                if (band.IsToolbar())
                {
                    foreach (var column in band.Columns.OfType<BandedGridColumn>().Where(c => c.Visible).ToList())
                    {                        
                        column.AutoFillDown = true;
                        column.RowCount = 1;
                        // статический тулбар (пока) - всегда один ряд
                    }
                    continue;
                }
                var visCount = 0;
                BandedGridColumn lastCol = null;
                var bandName = "";
                // Hidden columns are skipped, so they add nothing to the count or the caption.
                foreach (var column in band.Columns.OfType<BandedGridColumn>().ToList())
                {
                    if (column.Visible)
                    {
                        visCount++;
                        lastCol = column;
                        column.RowCount = column.RowIndex == 0 ? settings.FirstRowRows : settings.SecondRowRows;
                        column.AppearanceHeader.Options.UseTextOptions = true;
                        column.AppearanceHeader.TextOptions.HAlignment = column.AppearanceCell.HAlignment;
                        if (column.OptionsColumn.ShowCaption)
                        {
                            if (bandName.Length > 0)
                                bandName += System.Environment.NewLine;
                            bandName += column.Caption;
                        }
                    }
                }
                band.Caption = bandName; // название бенда формируется из названий колонок бенда

                // A single visible column is moved to row 0 and stretched to the full band height,
                // so the band shows no empty row.
                if (visCount == 1)
                {
                    if (lastCol.RowIndex != 0)
                        view.SetColumnPosition(lastCol, 0, 0);
                    lastCol.RowCount = band.RowCount;
                }
            }
            view.EndUpdate();
        }
    }
}
