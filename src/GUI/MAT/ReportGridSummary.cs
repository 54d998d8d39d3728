/*
 * Shows a read-only summary grid of name and value rows bound to a DataTable built from the
 * TableCell type. The constructor sets up the grid, builds and binds the table, then applies the
 * colour skin. AddRow fills that table, RowCellStyle colours each row's text from its
 * EntityForeColor value, and after each paint a thin separator is drawn under every visible row
 * that has a name.
 */
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.BandedGrid;
using System.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using System;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace GUI.MAT
{
    public partial class ReportGridSummary : ADControl
    {
        /// <summary>
        /// The table the grid is bound to; AddRow writes into it and both handlers read its columns
        /// by name.
        /// </summary>
        public DataTable dataTable;

        /// <summary>
        /// Dark gray with alpha 100 of 255, one pixel wide, used for the row separators.
        /// </summary>
        private Pen _gridPen = new Pen(Color.FromArgb(100, 60, 60, 60), 1);
        public Pen GridPen
        {
            set { _gridPen = value; }
            get { return _gridPen; }
        }


        public ReportGridSummary()
        {
            InitializeComponent();
            Type = FormType.MTSReportSummary;
            GridControl = MainGrid;
            this.gridView = MainGrid.MainView as ADGridView;
            MainGrid.EnableFocusRowEx = true;

            (this.gridView as BandedGridView).Appearance.Row.Font = new Font(((BandedGridView)gridView).Appearance.Row.Font.FontFamily, 10);
            this.MainGrid.OnPaintDone += MainGrid_OnPaintDone;

            dataTable = new DataTable();
            // AddRow and the handlers index this table by the names EntityName, EntityValue,
            // EntityBackColor and EntityForeColor, so the generated columns must carry those
            // names.
            dataTable = MainGrid.GenerateDataTable(typeof(TableCell), DataTableFields.ByName);
            MainGrid.DataSource = dataTable;


            ApplySkin();
        }

        private void MainGrid_OnPaintDone(PaintEventArgs e)
        {
            var info = (this.gridView as BandedGridView).GetViewInfo() as DevExpress.XtraGrid.Views.Grid.ViewInfo.GridViewInfo;

            // Only rows currently laid out on screen are visited; each line runs at the row's
            // bottom edge from the name cell's left edge to the value cell's right edge.
            foreach (var i in info.RowsInfo as List<DevExpress.XtraGrid.Views.Grid.ViewInfo.GridRowInfo>)
            {
                var c1 = info.GetGridCellInfo(i.RowHandle, (this.gridView as BandedGridView).Columns["EntityName"]);
                var c2 = info.GetGridCellInfo(i.RowHandle, (this.gridView as BandedGridView).Columns["EntityValue"]);

                var row = (this.gridView as BandedGridView).GetDataRow(i.RowHandle);

                string name = row["EntityName"].ToString();
                // Rows with an empty name get no separator.
                if (name != "")
                {
                    e.Graphics.DrawLine(GridPen, c1.Bounds.X, i.Bounds.Y + i.Bounds.Height, c2.Bounds.X + c2.Bounds.Width, i.Bounds.Y + i.Bounds.Height);
                }
            }
        }

        private void AddRow(string name, string value, Color back, Color fore)
        {
            var row = dataTable.NewRow();
            row["EntityName"] = name;
            row["EntityValue"] = value;
            row["EntityBackColor"] = back;
            row["EntityForeColor"] = fore;
            dataTable.Rows.Add(row);
        }

        public void ApplySkin()
        {
            RowColor = Color.Black;
            MainFontColor = Color.Wheat;
            FocusedRowColor = Color.Green;
        }


        private void gridViewInner_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var row = gridView.GetDataRow(e.RowHandle);
            if (row != null)
            {
                // Row is null for handles without a data row, such as group rows, which keep the
                // default text colour.
                e.Appearance.ForeColor = (Color)row["EntityForeColor"];
            }
        }

        private void gridViewInner_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Leaves drawing to the grid's default painting.
            e.Handled = false;
        }
    }
}
