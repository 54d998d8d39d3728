namespace GUI
{
    using DevExpress.XtraGrid.Views.BandedGrid;

    public static class GridBandExtensions
    {
        /// <summary>
        /// A toolbar band holds the buttons and icons of a row (cancel, edit, info, ...): it has
        /// a fixed width and shows no caption. Its columns are laid out apart from the data
        /// columns and are not offered in the column settings.
        /// </summary>
        public static bool IsToolbar(this GridBand band)
        {
            return band != null && band.OptionsBand.FixedWidth && !band.OptionsBand.ShowCaption;
        }
    }
}
