/*
 * Shows report values and a small equity chart side by side: a vertical grid bound to a one-row
 * DataTable of string fields, and a picture box that paints the "Equity" series as an area chart.
 * Callers register series with AddSeries, fill them with AddPoint, write grid values with SetField
 * and reset with ClearSeries and ClearFields. Painting reads the series while holding
 * seriesLocker. Both grid custom-draw handlers use GetForeColor, which colors ProfitLoss and
 * DrawDown values, and the percent text drawn into their row headers, by the sign of the value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using ChartEngines;
using GUI.Controls;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GUI.MAT
{
    public partial class ComplexGrid : ADControl
    {
        /// <summary>
        /// Chart helper that is reinitialized to the picture box bounds on every paint; ClearSeries
        /// resets its limits.
        /// </summary>
        private SmallChartSeries seriesEquity;        
        /// <summary>
        /// Grid backing store: one string column per grid row field name and exactly one data row,
        /// which SetField and ClearFields address as Rows[0].
        /// </summary>
        private DataTable reportDataTable = new DataTable();

        /// <summary>
        /// SortedList keeps each series in ascending id order, so Values gives the chart its
        /// drawing order; only the "Equity" entry is drawn.
        /// </summary>
        private Dictionary<string, SortedList<long, double>> Series;
        /// <summary>
        /// Passed unchanged to DrawRegression; it is null until SetReportIndexes is called.
        /// </summary>
        private Dictionary<TA.OptimizationResult.Kind, double> reportIndexes;
        public object seriesLocker = new object();
        public event ShowPopupEvent ShowPopup;
        public Action ChartDoubleClicked;
        private List<string> fieldsForColor = new List<string>() { "ProfitLoss", "DrawDown" };

        /// <summary>
        /// Builds the table schema before binding: each designer row with a nonempty FieldName,
        /// including the hidden ...Percent rows, gets a string column, and duplicate names are
        /// skipped by AddDataColumn's Contains check.
        /// </summary>
        public ComplexGrid():base()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            Series = new Dictionary<string, SortedList<long, double>>();
            seriesEquity = new SmallChartSeries();

            var columns = reportDataTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToList();
            foreach (var row in vGridControl1.Rows)
            {
                if (row.Properties.FieldName != "" && !columns.Contains(row.Properties.FieldName))
                {
                    AddDataColumn(reportDataTable, row.Properties.FieldName);
                }
            }

            // The grid shows this single record, and all later field access assumes it exists at
            // index 0.
            var dr = reportDataTable.NewRow();
            reportDataTable.Rows.Add(dr);
            vGridControl1.DataSource = reportDataTable;
        }

        /// <summary>
        /// A series must be registered here before AddPoint stores anything for it; registering the
        /// same name twice throws from Dictionary.Add.
        /// </summary>
        public void AddSeries(string name)
        {
            Series.Add(name, new SortedList<long, double>());
        }

        private DataColumn AddDataColumn(DataTable table, string name)
        {
            return AddDataColumn(table, name, typeof(string));
        }

        /// <summary>
        /// Returns the new column, or null when the name already exists or Columns.Add fails; a
        /// failure is logged, not rethrown.
        /// </summary>
        public DataColumn AddDataColumn(DataTable table, string name, Type type)
        {
            DataColumn result = null;
            try
            {
                if (!table.Columns.Contains(name))
                {
                    result = table.Columns.Add(name, type);
                    result.ColumnName = name;
                }
            }
            catch (Exception ex)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("AddDataColumn", ex, "error");
            }
            return result;
        }

        /// <summary>
        /// Empties each series but keeps its name, so AddPoint can refill it without another
        /// AddSeries.
        /// </summary>
        public void ClearSeries()
        {
            foreach (var list in Series)
            {
                list.Value.Clear();
            }

            seriesEquity.ClearLimits();
        }

        /// <summary>
        /// Upserts: an existing id has its value overwritten and a new id is inserted at its sorted
        /// position; points for unregistered series are dropped.
        /// </summary>
        public void AddPoint(string series, long id, double value)
        {
            SortedList<long, double> list;

            if (Series.TryGetValue(series, out list))
            {
                if (list.ContainsKey(id))
                {
                    list[id] = value;
                }
                else
                {
                    list.Add(id, value);
                }
            }
        }

        /// <summary>
        /// Writes into the single data row when a column of that name exists, and ignores unknown
        /// names there.
        /// </summary>
        public void SetField(string field, object value)
        {
            if (reportDataTable.Columns.Contains(field))
            {
                reportDataTable.Rows[0][field] = value;
            }

            // No column has this name, so a value sent as "ProfitOrLoss" in any casing only
            // replaces the profit row's header caption, e.g. "Profit" becomes the caption text.
            if (field.ToLowerInvariant() == "profitorloss")
            {
                rowProfitLoss.Properties.Caption = value.ToString();                
            }
        }

        /// <summary>
        /// The gradient rectangle starts one chart height above the chart and is twice as tall, so
        /// for a chart 200 pixels high it spans y from -200 to 200 and only its second half is
        /// visible. UseGradient chooses gradient or solid fills.
        /// </summary>
        private void chartPictureBox_Paint(object sender, PaintEventArgs e)
        {
            var chartControl = sender as System.Windows.Forms.Control;
            var chartRect = new Rectangle(new Point(0, 0), new Size(chartControl.Width, chartControl.Height));
            var gradientRect = new Rectangle(chartRect.X, chartRect.Y - chartRect.Height, chartRect.Width, chartRect.Height * 2);

            Brush plusBrush = UseGradient
                ? new LinearGradientBrush(gradientRect, Color.PaleGreen, Color.Black, 90f) as Brush
                : new SolidBrush(Color.PaleGreen) as Brush;

            Brush minusBrush = UseGradient
                ? new LinearGradientBrush(gradientRect, Color.Peru, Color.Black, 270f) as Brush
                : new SolidBrush(Color.Peru) as Brush;

            var penMinus = new Pen(Color.Peru);
            var penPlus = new Pen(Color.PaleGreen);
            var penMax = new Pen(Color.DodgerBlue, 2);
            DrawEquityChart(e.Graphics, chartRect, penPlus, penMinus, plusBrush, minusBrush, penMax);
        }


        /// <summary>
        /// Draws only when an "Equity" series exists and has points; otherwise nothing is painted
        /// over the picture box. The last point index is passed to DrawRegression with
        /// reportIndexes.
        /// </summary>
        private bool DrawEquityChart(Graphics canvas, Rectangle bounds,
            Pen penPositive, Pen penNegative, Brush brushPositive, Brush brushNegative, Pen penMax)
        {
            if (Series.ContainsKey("Equity"))
            {
                IList<double> seria = Series["Equity"].Values;

                if (seria.Count > 0)
                {
                    lock (seriesLocker)
                    {
                        seriesEquity.Initialize(seria.Count, bounds, Color.Black, false, 2, 2, 3, 3);
                        seriesEquity.SetLimits(seria, 0);
                        seriesEquity.DrawBackgound(canvas);
                        seriesEquity.DrawAreaSeries(canvas, seria, true, true, penPositive, penNegative, brushPositive, brushNegative);
                        seriesEquity.DrawRegression(canvas, reportIndexes, seria.Count - 1);
                    }
                }
            }

            return true;
        }

        private void ChartPanel_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only stores the reference for the next chart paint and does not trigger a repaint.
        /// </summary>
        internal void SetReportIndexes(Dictionary<TA.OptimizationResult.Kind, double> indexes)
        {
            reportIndexes = indexes;
        }

        private void chartPictureBox_DoubleClick(object sender, EventArgs e)
        {
            if (ChartDoubleClicked != null)
            {
                ChartDoubleClicked();
            }
        }

        /// <summary>
        /// Gives header cells the value cells' background. When a companion
        /// "&lt;FieldName&gt;Percent" column holds nonblank text, that text is drawn right-aligned
        /// in the caption area, colored by the sign of the main field. For example, ProfitLoss
        /// "-150" with ProfitLossPercent "-3%" draws "-3%" in LightCoral. If the main value does
        /// not parse, nothing extra is drawn.
        /// </summary>
        private void vGridControl1_CustomDrawRowHeaderCell(object sender, DevExpress.XtraVerticalGrid.Events.CustomDrawRowHeaderCellEventArgs e)
        {
            e.Appearance.BackColor = this.vGridControl1.Appearance.RecordValue.BackColor;
            var percentFieldName = e.Row.Properties.FieldName + "Percent";
            if (reportDataTable.Columns.Contains(percentFieldName))
            {
                var cellValue = reportDataTable.Rows[e.CellIndex][e.Row.Properties.FieldName] as string;
                var percentStr = reportDataTable.Rows[e.CellIndex][percentFieldName] as string;
                if (!string.IsNullOrWhiteSpace(percentStr))
                {
                    var foreColor = this.GetForeColor(cellValue);
                    if (foreColor.HasValue)
                    {
                        // The caption rectangle is narrowed by 60 pixels on the left; with Far
                        // alignment the text ends at the caption's right edge.
                        var rect = new Rectangle(e.CaptionRect.X + 60, e.CaptionRect.Y, e.CaptionRect.Width - 60, e.CaptionRect.Height);
                        using (var brush = new SolidBrush(foreColor.Value))
                        {

                            var stringFormat = new StringFormat();
                            stringFormat.Alignment = StringAlignment.Far;
                            e.Appearance.DrawString(e.Cache, percentStr, rect, brush, stringFormat);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only fields listed in fieldsForColor are recolored; text that does not parse keeps the
        /// default color.
        /// </summary>
        void vGridControl1_CustomDrawRowValueCell(object sender, DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventArgs e)
        {
            if (fieldsForColor.Contains(e.Properties.FieldName))
            {
                var cellValue = e.CellValue as string;
                var foreColor = this.GetForeColor(cellValue);
                if (foreColor.HasValue)
                {
                    e.Appearance.ForeColor = foreColor.Value;
                }
            }
        }

        /// <summary>
        /// Removes all Unicode separator characters, then parses with invariant culture: "-1 250.5"
        /// becomes "-1250.5" and gives LightCoral, while zero or any positive number gives Lime.
        /// Blank, null or unparsable text such as "3%" yields null, so the caller leaves its color
        /// unchanged.
        /// </summary>
        private Color? GetForeColor(string valueStr)
        {
            if (!string.IsNullOrWhiteSpace(valueStr))
            {
                double value = 0;
                valueStr = Regex.Replace(valueStr, @"\p{Z}", "");
                if (double.TryParse(valueStr, System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                {
                    if (value < 0)
                    {
                        return Color.LightCoral;
                    }
                    else
                    {
                        return Color.Lime;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Blanks every column, including the hidden percent fields, so the header overlays and
        /// sign colors vanish until new values arrive; series data is left to ClearSeries.
        /// </summary>
        internal void ClearFields()
        {
            var dr = reportDataTable.Rows[0];
            for (int i = 0; i < reportDataTable.Columns.Count; i++)
            {
                dr[i] = "" as object;
            }
        }
    }
}
