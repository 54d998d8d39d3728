/*
 * Loads a queue grid control's display settings into the editors and writes the edited values
 * back. FillParamsInternal reads from Control, while Apply writes to parentForm.control. Both
 * methods cast the control to QueueControl to reach the order-queue settings, so any other control
 * type makes them throw InvalidCastException. Alpha channels of line colours are kept out of the
 * colour editors and carried over separately on apply.
 */
using System.Drawing;
using System.Windows.Forms;


namespace GUI {
    public partial class PreferencesGridCommon : PreferencesBase {
        public PreferencesGridCommon() {
            InitializeComponent();
        }

        protected override void FillParamsInternal() {

            spinEditRowHeighCorrection.Value   = Control.MinRowHeightCorrection;
            spinEditRowInnerIndent.Value       = Control.InnerIndent;
            fontEdit.SelectedItem              = Control.MainFont;
            
            // The horizontal indent is loaded, and the row-spacing panel's visibility set from the
            // view's BandView flag, only when a main view exists.
            var control = (ADGridView)Control.GridControl.MainView;
            if (control != null) {
                panelControl2Row.Visible  = control.BandView;
                spinEditHorizontalIndent.Value = Control.HorizontalIndent;
            }
            
            var qControl                       = (QueueControl)Control;
            checkEditRows.Checked              = qControl.HighlightRows;
            // Both check edits share radio group 0, so exactly one is on. HighlightRows true
            // selects row-count highlighting and false selects volume-threshold highlighting, and
            // Apply stores only checkEditRows.Checked.
            checkEditVolume.Checked            = ! qControl.HighlightRows;
            rowCountForHighlight.Value         = qControl.RowCountForHighlight;
            bigVolumeForHighlight.Value        = qControl.BigVolumeForHighlight;
            colorBigVolume.Color               = qControl.BigVolumeColor;
            penWidthEx4.SetPen(qControl.BidAskSeparatorColor, qControl.BidAskSeparatorWidth);
            checkEdit1.Checked                 = qControl.ShowVerticalLines;
            checkEdit4.Checked                 = qControl.ShowBidAskSeparator;
            // Alpha is forced to 255 so the editors show an opaque colour; Apply puts the stored
            // alpha back.
            extendedColorEdit1.Color           = Color.FromArgb(255, qControl.VerticalLinesColor);
            extendedColorEdit4.Color           = Color.FromArgb(255, qControl.BidAskSeparatorColor);
            checkEditShowBuySellHistogram.Checked = qControl.ShowBuySellHistogram;
            QueueMainFontColor.Color              = qControl.MainFontColor;
            QueueBuyColor.Color               = qControl.BuyColor;
            QueueSellColor.Color              = qControl.SellColor;
            // Font sizes are truncated to whole points for the size list, so a 10.5 pt font shows
            // as "10".
            QueueMainFontSize.Text            = ((int)qControl.MainRowFont.Size).ToString();
            QueueMainFontBold.Checked         = qControl.MainRowFont.Bold;
            QueueMainFontItalic.Checked       = qControl.MainRowFont.Italic;
            QueueBuySellFontSize.Text         = ((int)qControl.BuySellFont.Size).ToString();
            QueueBuySellFontBold.Checked      = qControl.BuySellFont.Bold;
            QueueBuySellFontItalic.Checked    = qControl.BuySellFont.Italic;
            QueueBestBuySellFontSize.Text     = ((int)qControl.BestBuySellFont.Size).ToString();
            QueueBestBuySellFontBold.Checked  = qControl.BestBuySellFont.Bold;
            QueueBestBuySellFontItalic.Checked= qControl.BestBuySellFont.Italic;
            QueueBuyBackColor.Color           = qControl.BuyRegionColor;
            QueueSellBackColor.Color          = qControl.SellRegionColor;
            QueueBestBuySellBackColor.Color   = qControl.BestBuySellRegionColor;
            QueueRowColor.Color               = Control.RowColor;
        }

        protected override void Apply(bool preApply) {
            
            var control                    = parentForm.control;
            // A spin edit's EditValue holds a boxed decimal, which must be unboxed as decimal
            // before it can be converted to int; a direct (int) cast would throw.
            control.MinRowHeightCorrection = (int) (decimal) spinEditRowHeighCorrection.EditValue;
            control.InnerIndent            = (int) (decimal) spinEditRowInnerIndent.EditValue;
            control.MainFont               = (string) fontEdit.SelectedItem;
            control.HorizontalIndent       = (int)spinEditHorizontalIndent.Value;

            var qControl                   = (QueueControl) control;
            qControl.ShowBuySellHistogram  = checkEditShowBuySellHistogram.Checked;
            qControl.MainFontColor         = QueueMainFontColor.Color;
            qControl.BuyColor              = QueueBuyColor.Color;
            qControl.SellColor             = QueueSellColor.Color;
            
            // Each font is rebuilt from its own size, bold and italic editors.
            qControl.MainRowFont        = GetFont(QueueMainFontSize, QueueMainFontBold, QueueMainFontItalic);
            qControl.BuySellFont        = GetFont(QueueBuySellFontSize, QueueBuySellFontBold, QueueBuySellFontItalic);
            qControl.BestBuySellFont    = GetFont(QueueBestBuySellFontSize, QueueBestBuySellFontBold, QueueBestBuySellFontItalic);
            
            qControl.BuyRegionColor     = QueueBuyBackColor.Color;
            qControl.SellRegionColor    = QueueSellBackColor.Color;
            qControl.BestBuySellRegionColor = QueueBestBuySellBackColor.Color;
            control.RowColor            = QueueRowColor.Color;
            
            Color c;
            // The pen editor supplies the width, which is written straight into the field. Only
            // the alpha of its colour is used: with pen alpha 128 and red in extendedColorEdit4,
            // the separator becomes red at alpha 128.
            penWidthEx4.GetSelectedPen(out c, out qControl.BidAskSeparatorWidth);
            // One grid colour editor drives the vertical lines and both horizontal line sets, each
            // keeping its own alpha. For example, an existing alpha of 64 plus blue gives blue at
            // alpha 64. Likewise, checkEdit1 switches all three line sets at once.
            qControl.VerticalLinesColor    = Color.FromArgb(qControl.VerticalLinesColor.A, extendedColorEdit1.Color);
            qControl.HorizontalLinesColor1 = Color.FromArgb(qControl.HorizontalLinesColor1.A, extendedColorEdit1.Color);
            qControl.HorizontalLinesColor2 = Color.FromArgb(qControl.HorizontalLinesColor2.A, extendedColorEdit1.Color);
            qControl.BidAskSeparatorColor  = Color.FromArgb(c.A, extendedColorEdit4.Color);
            qControl.ShowVerticalLines     = checkEdit1.Checked;
            qControl.ShowHorizontalLines1  = checkEdit1.Checked;
            qControl.ShowHorizontalLines2  = checkEdit1.Checked;
            qControl.ShowBidAskSeparator   = checkEdit4.Checked;
            qControl.BigVolumeColor        = colorBigVolume.Color;
            // Spin values are truncated to int. The designer limits both of them to the range 0 to
            // 1,000,000.
            qControl.BigVolumeForHighlight = (int)bigVolumeForHighlight.Value;
            qControl.RowCountForHighlight  = (int)rowCountForHighlight.Value;
            qControl.HighlightRows         = checkEditRows.Checked;
        }
    }

}
