using DevExpress.XtraGrid.Views.BandedGrid;

namespace GUI
{
    /// <summary>
    /// Grid band/column settings shared by the preference pages.
    /// </summary>
    public class PreferencesGridBands
    {
        /// <summary>
        /// A grid column offered in a combo box: the box shows the column's caption, and the
        /// item gives back the column.
        /// </summary>
        public class GridBandComboBoxItem
        {
            public BandedGridColumn Column { get; private set; }

            public GridBandComboBoxItem(BandedGridColumn column)
            {
                Column = column;
            }

            public override string ToString()
            {
                return Column.Caption;
            }
        }
    }
}
