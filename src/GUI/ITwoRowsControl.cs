/*
 * Describes settings for a control drawn in two rows. Each row has its own font, font size, colour
 * and vertical alignment. Each row also has a read-only default font and a read-only count of
 * layout rows. ITwoRowsControl pairs these settings with an ADGridView.
 */
namespace GUI
{
    using System.Drawing;

    using DevExpress.Utils;

    public interface ITwoRowsControlSettings
    {
        #region Public Properties

        int FirstRowFontSize { get; set; }

        int SecondRowFontSize { get; set; }

        Font FirstRowFont { get; set; }

        Font FirstRowFontDefault { get; }

        Font SecondRowFont { get; set; }

        Font SecondRowFontDefault { get; }

        Color FirstRowColor { get; set; }

        Color SecondRowColor { get; set; }

        VertAlignment FirstRowVertAlignment { get; set; }

        VertAlignment SecondRowVertAlignment { get; set; }

        /// <summary>
        /// Layout rows a band gives the first and the second row (TwoRowsControlExtension).
        /// </summary>
        int FirstRowRows { get; }

        /// <summary>
        /// Same meaning as FirstRowRows, for the second row.
        /// </summary>
        int SecondRowRows { get; }

        #endregion
    }

    public interface ITwoRowsControl
    {
        ITwoRowsControlSettings ControlSettings { get; }

        ADGridView GridView { get; }
    }
}
