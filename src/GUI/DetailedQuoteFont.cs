/*
 * Preferences page that moves font and color settings between a detailed-quotes form and its
 * editors. LoadSettings fills the editors from the grid view's row and header appearance, the
 * form's main control and the DetailedQuotesControl. StoreSettings writes the editor values back
 * to the same places, building each font from its size combo and its bold and italic toggles.
 * GetControl hands this page to its host.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace GUI
{
	public partial class DetailedQuoteFont: DevExpress.XtraEditors.XtraUserControl, IPreferencesModule
	{
	    public DetailedQuoteFont()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Precondition: form.control must be a DetailedQuotesControl and the main view an
		/// ADGridView; otherwise the 'as' gives null and later accesses throw, or the cast throws.
		/// </summary>
		public void LoadSettings(BaseForm form)
		{
		    var gridView = (ADGridView) form.GridControl.MainView;
            var control = form.control as DetailedQuotesControl;

            ValuesFontColor.Color = form.control.MainFontColor;
            // Sizes are truncated to whole points, so 10.5 shows as "10".
            ValuesFontSize.Text = ((int)form.control.MainFontSize).ToString();
            ValuesFontBold.Checked = gridView.Appearance.Row.Font.Bold;
            ValuesFontItalic.Checked = gridView.Appearance.Row.Font.Italic;

            HeaderFontColor.Color = gridView.Appearance.HeaderPanel.ForeColor;
            HeaderFontSize.Text = ((int)gridView.Appearance.HeaderPanel.Font.Size).ToString();
            HeaderFontBold.Checked = gridView.Appearance.HeaderPanel.Font.Bold;
            HeaderFontItalic.Checked = gridView.Appearance.HeaderPanel.Font.Italic;

            QuoteFontColor.Color = control.QuoteFontColor;
            QuoteFontSize.Text = ((int) control.QuoteFont.Size).ToString();
            QuoteFontBold.Checked = control.QuoteFont.Bold;
            QuoteFontItalic.Checked = control.QuoteFont.Italic;

            BuyColor.Color = control.BuyColor;
            SellColor.Color = control.SellColor;
            ChartLineColor.Color = control.ChartLineColor;
            ChartRegionColor.Color = control.ChartRegionColor;
            InactiveColor.Color = control.InactiveRowColor;
        }

	    public void StoreSettings(BaseForm form)
	    {
	        var gridView = (ADGridView) form.GridControl.MainView;
            var control = form.control as DetailedQuotesControl;

	        form.control.MainFontColor = ValuesFontColor.Color;
	        // The size combos block typing, so the text is a listed item such as "14" or a value
	        // LoadSettings wrote; it must still parse as an int.
	        form.control.MainFontSize = int.Parse(ValuesFontSize.Text);
	        // Toggles combine as flags: both checked gives Bold | Italic, neither leaves Regular.
	        var fontStyle = FontStyle.Regular;
	        if (ValuesFontBold.Checked)
	        {
	            fontStyle |= FontStyle.Bold;
	        }
	        if (ValuesFontItalic.Checked)
	        {
	            fontStyle |= FontStyle.Italic;
	        }
            // All three fonts take the family of MainFont; only size and style come from this
            // page.
            gridView.Appearance.Row.Font = new Font(form.control.MainFont, (float)form.control.MainFontSize, fontStyle);

	        gridView.Appearance.HeaderPanel.ForeColor = HeaderFontColor.Color;
	        fontStyle = FontStyle.Regular;
	        if (HeaderFontBold.Checked)
	        {
	            fontStyle |= FontStyle.Bold;
	        }
	        if (HeaderFontItalic.Checked)
	        {
	            fontStyle |= FontStyle.Italic;
	        }
	        gridView.Appearance.HeaderPanel.Font = new Font(form.control.MainFont, float.Parse(HeaderFontSize.Text),
	            fontStyle);

	        control.QuoteFontColor = QuoteFontColor.Color;
            fontStyle = FontStyle.Regular;
            if (QuoteFontBold.Checked)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (QuoteFontItalic.Checked)
            {
                fontStyle |= FontStyle.Italic;
            }
            control.QuoteFont = new Font(form.control.MainFont, float.Parse(QuoteFontSize.Text), fontStyle);
            control.BuyColor = BuyColor.Color;
            control.SellColor = SellColor.Color;
            control.ChartLineColor = ChartLineColor.Color;
            control.ChartRegionColor = ChartRegionColor.Color;
            control.InactiveRowColor = InactiveColor.Color;

            // Runs after every font is assigned and passes all GridBands of the view.
            gridView.PrepareCalcRowHeight(gridView.Bands.OfType<GridBand>());
	    }

	    #region Члены IPreferencesModule

		/// <summary>
		/// Returns the page itself for the host to place.
		/// </summary>
		public Control GetControl()
		{
			return this;
		}

		#endregion
	}
}
