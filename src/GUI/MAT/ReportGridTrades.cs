/*
 * Shows trade report rows in a read-only banded grid and draws a thin separator under each visible
 * row after every paint. The constructor hands MainGrid and its view to the base control,
 * subscribes to the grid's paint-done event and sets the row colours. Assigning Source stores the
 * report worker and binds the grid to a fresh table whose columns come from Signal4Report's
 * fields, matched by name. Rows are not filled here; the table starts empty.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace GUI.MAT
{
    public partial class ReportGridTrades : ADControl
    {
        /// <summary>
        /// Dark grey at alpha 100 of 255, so the separators blend with the row colour; GridPen can
        /// replace it.
        /// </summary>
        private Pen _gridPen = new Pen(Color.FromArgb(100, 60, 60, 60));
        MTS.IWorkerReport _source;
        public DataTable dataTable;

        public ReportGridTrades()
        {
            InitializeComponent();
            Type = FormType.MTSReportTrades;

            GridControl = MainGrid;
            gridView = MainGrid.MainView as ADGridView;
            MainGrid.EnableFocusRowEx = true;
            // Hooked once here, so every repaint of MainGrid ends by redrawing the separators over
            // the finished grid.
            MainGrid.OnPaintDone += new OnPaintHandler(MainGrid_OnPaintDone);
            ApplySkin();
        }

        public MTS.IWorkerReport Source { get { return _source; } set { SetSource(value); } }
        private void SetSource(MTS.IWorkerReport value)
        {
            _source = value;
            dataTable = new DataTable();
            // Each assignment replaces and rebinds the table, so rows from an earlier source are
            // no longer shown.
            dataTable = MainGrid.GenerateDataTable(typeof(MTS.Signal4Report), DataTableFields.ByName);
            MainGrid.DataSource = dataTable;
        }

        public void ApplySkin()
        {
            RowColor = Color.Black;
            MainFontColor = Color.Wheat;
            FocusedRowColor = Color.Green;
        }

        public Pen GridPen
        {
            get { return _gridPen; }
            set { _gridPen = value; }
        }

        private void MainGrid_OnPaintDone(PaintEventArgs e)
        {
            GridViewInfo viewInfo = gridView.GetViewInfo() as GridViewInfo;
            
            foreach (GridRowInfo row in viewInfo.RowsInfo)
            {
                // Draws along the bottom edge of each row: a row at X=0, Y=20, Width=600,
                // Height=18 gets a line from (0,38) to (600,38). The designer turns off the grid's
                // own horizontal lines, so these are the only row separators.
                e.Graphics.DrawLine(GridPen, row.Bounds.X, row.Bounds.Y + row.Bounds.Height, row.Bounds.X + row.Bounds.Width, row.Bounds.Y + row.Bounds.Height);
            }
        }
    }
}
