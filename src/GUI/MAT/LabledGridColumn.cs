/*
 * Pairs a DevExpress grid column with two brushes, one for its label and one for its value, kept
 * in public fields.
 */
using DevExpress.XtraGrid.Columns;
using System.Drawing;

namespace GUI.MAT
{
    public class LabledGridColumn
    {
        public GridColumn GridColumn;
        public Brush LabelBrush;
        public Brush ValueBrush;

        public LabledGridColumn(GridColumn column, Brush label, Brush value)
        {
            this.GridColumn = column;
            this.LabelBrush = label;
            this.ValueBrush = value;
        }
    }
}
