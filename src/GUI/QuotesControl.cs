/*
 * Implements a quotes grid that shows price changes against the previous close and opens an order
 * ticket when a row is clicked for trading. Settings passes move bands, install a width hook for
 * the Last column and show or hide column bands as columns are included or excluded. Including an
 * issuer-info column also asks the engine to fill issuer data for the current filter's papers.
 * Two-row font, alignment and colour settings are passed through to _twoRowsControlHelper. Add and
 * delete hotkeys are handled here. Setting GroupInstrument selects or focuses the first row
 * showing that instrument.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using GUI.Services;

namespace GUI
{
	public partial class QuotesControl : ADControl, IQuoteControl, IControlWithPriceChangeIndicator, IBandedGridColumnSetControl, ITwoRowsControl, GUI.Services.IHotkeyReceiver, IGroupOutsideSelection, IIssuerInfoSettings
	{
        /// <summary>
        /// Starts the popup's hide timer and resets the cursor only when it is the hand cursor; any
        /// other cursor is left as it is.
        /// </summary>
        private void gridView_MouseLeave(object sender, System.EventArgs e)
        {
            PopupQuotesInfo.Instance.StartHideTimer();
            if (gridControl.Cursor == Cursors.Hand)
                gridControl.Cursor = Cursors.Default;
        }

        #region OnClickAction

        /// <summary>
        /// Trade and BuySellAction both open the same order ticket; every other action is handled
        /// by the base class.
        /// </summary>
        protected override void OnClickActionHandler(OnClickAction action, Rectangle cellRect, object row, ADGridView gridView)
        {
            var r = (DataRow)row;
            switch (action)
            {
                case OnClickAction.Trade:
                case OnClickAction.BuySellAction:
                    // The ticket is placed at the clicked cell in screen coordinates, and its
                    // price is the Last cell only when that cell holds a double, otherwise 0.
                    OrderTicket.CreateOrder(new OrderTicket.Params()
                    {
                        IdFI = (int)r[IdFI.ColumnHandle],
                        Price = r[Last.ColumnHandle] is double ? (double)r[Last.ColumnHandle] : 0,
                        Rect = this.gridControl.RectangleToScreen(cellRect),
                        SendFrom = Core.Enums.MetricaEnums.OrderSendFrom.ContextMenu
                    });
                    break;
                default:
                    base.OnClickActionHandler(action, cellRect, row, gridView);
                    break;
            }
        }

        #endregion OnClickAction

        #region Change

        /// <summary>
        /// Возвращает цену и изменение цены строки.
        /// </summary>
        /// <param name="rowHandle">Ручка строки.</param>
        /// <param name="last">Выходной параметр. Цена последней сделки.</param>
        /// <param name="change">Выходной параметр. Изменение цены последней сделки относительно цены закрытия предыдущей сессии.</param>
        public bool GetChange(int rowHandle, out double last, out double change)
        {
            // Both outputs are zeroed first, so every false return leaves last and change at 0.
            last = change = 0;
            object prevClose = gridView.GetRowCellValue(rowHandle, PrevLast);
            // Succeeds only when the previous close and the last price are both nonzero doubles;
            // for example, previous close 100 and last 103 give change 3.
            if (prevClose is double)
            {
                double pc = (double)prevClose;
                if (pc != 0)
                {
                    object lastPrice = gridView.GetRowCellValue(rowHandle, Last);
                    if (lastPrice is double)
                    {
                        last = (double)lastPrice;
                        // A zero last price counts as no trade, so the method returns false
                        // although last is already set.
                        if (last != 0)
                        {
                            change = last - pc;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool GetChangePercent(int rowHandle, out double changePercent)
        {
            double last;
            double change;
            if (GetChange(rowHandle, out last, out change))
            {
                // last - change gives back the previous close; with last 103 and change 3 this is
                // 103 / 100 - 1 = 0.03, times 100 = 3 percent.
                if (last - change != 0)
                {
                    changePercent = (last / (last - change) - 1) * 100;
                    return true;
                }
                else
                {
                    // A zero base still reports success, with 0 percent.
                    changePercent = 0;
                    return true;
                }
            }
            // When GetChange fails, the method reports failure with 0 percent.
            changePercent = 0;
            return false;
        }

        /// <summary>
        /// Возвращает отображаемый в стоплбце ChangePercent результат
        /// </summary>
        public string GetChangeDisplayText(int rowHandle, out double change)
        {
            change = 0;
            double last;

            if (GetChange(rowHandle, out last, out change))
            {
                string f;
                // Uses group separators, up to six decimals and no trailing zeros, formatted in
                // the current culture; for example, a change of 1234.5 gives 1,234.5 in a culture
                // with comma groups.
                f = "#,##0.######";
                return string.Format("{0}", change.ToString(f));
            }
            // The text is empty when GetChange fails, and change stays 0.
            return "";
        }

        #endregion Change

        public override void RefreshControl()
        {
            // Band names are updated before the base refresh runs.
            gridView.UpdateBandNames();

            base.RefreshControl();
        }

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            // Returns one main preferences item that holds the price-change and issuer-font
            // modules.
            return new[] { PreferencesItem.Main(new PriceChangeModule(), new IssuerInfoFontModule()) };
        }

        public override void RefreshControlAfterConfig()
        {
            // A visible gridBand0 is moved to the first position, and gridBand1 is always shown.
            // Band headers are hidden, and ChangePercent sorts by its value rather than its
            // display text.
            if (gridBand0.Visible)
                gridView.Bands.MoveTo(0, gridBand0);
            gridBand1.Visible = true;
            gridView.OptionsView.ShowBands = false;
            gridView.OnCalcColumnBestWidth = OnCalcColumnBestWidth;
            ChangePercent.SortMode = ColumnSortMode.Value;

            base.RefreshControlAfterConfig();
        }

        private void OnCalcColumnBestWidth(EventCalcColumnBestWidth e)
        {
            // Only Last gets a custom width: horizontal padding plus 25 plus the base best width
            // measured with the column's own font. Other columns keep Handled false and get the
            // default calculation.
            if (e.Column == Last)
            {
                var viewInfo = gridView.GetViewInfo() as ADGridViewInfo;
                e.NewWidth = gridView.UserCellPadding.Horizontal + 25 + viewInfo.CalcColumnBestWidthBase(e.Column, GetColumnFont((BandedGridColumn)e.Column));
                e.Handled = true;
            }
        }

        protected Font GetColumnFont(BandedGridColumn column)
        {
            // Uses the cell font only when the column's appearance overrides the font, otherwise
            // the default cell font.
            return column.AppearanceCell.Options.UseFont ? column.AppearanceCell.Font : GetDefaultCellFont(column);
        }

        private void gridView_RowCellDefaultAlignment(object sender, DevExpress.XtraGrid.Views.Base.RowCellAlignmentEventArgs e)
        {
            // Last keeps its default cell alignment, while other columns align cells like their
            // header.
            if (e.Column == Last) return;
            e.HorzAlignment = e.Column.AppearanceHeader.HAlignment;
        }

        #region ITabQuotesControl Members (IBandedGridColumnSetControl impl)

        public void Include(BandedGridColumn column)
        {
            // Columns with no band, other than IssuerInfo, go to gridBand1. A gridBand0 column
            // shows that band, and issuer-info columns are moved and shown by
            // setIssuerInfoColVisible. Two-row settings are applied before the column becomes
            // visible.
            if ((column.OwnerBand == null) && (column != this.IssuerInfo))
                column.OwnerBand = this.gridBand1;
            else if (column.OwnerBand == gridBand0)
                gridBand0.Visible = true;
            else if (column.OwnerBand == gridBandIssuerInfo || column == this.IssuerInfo)
                setIssuerInfoColVisible(column);

            _twoRowsControlHelper.Apply(column);

            column.Visible = true;
        }

        private void setIssuerInfoColVisible(BandedGridColumn column)
        {
            // Puts the column into the issuer band, shows that band at index 1, then fills issuer
            // info from the owning form's filter, falling back to this control's filter. If
            // neither filter exists, nothing is filled.
            if (column.OwnerBand != gridBandIssuerInfo)
                column.OwnerBand = gridBandIssuerInfo;
            this.gridBandIssuerInfo.Visible = true;
            this.gridView.Bands.MoveTo(1, gridBandIssuerInfo);
            if (this.BaseForm != null && this.BaseForm.Filter != null)
                Engine.Instance.FillIssuerInfo(this.BaseForm.Filter.PapersList, this);
            else if (Filter != null)
                Engine.Instance.FillIssuerInfo(this.Filter.PapersList, this);
        }

        public bool IsIncluded(BandedGridColumn column)
        {
            // True only for columns offered in customization that are currently hidden, so a
            // visible column reports false.
            return column.OptionsColumn.ShowInCustomizationForm && !column.Visible;
        }

        public void Exclude(BandedGridColumn column)
        {
            column.Visible = false;
            // Hides the whole gridBand0 or issuer band whenever any of its columns is excluded,
            // even if other columns in that band are still visible.
            if (column.OwnerBand == gridBand0)
                gridBand0.Visible = false;
            else if (column.OwnerBand == gridBandIssuerInfo)
                gridBandIssuerInfo.Visible = false;
        }

        public IEnumerable<BandedGridColumn> Columns
        {
            get
            {
                // Lists banded columns except ChartCell and those not offered in customization,
                // ordered by VisibleIndex. Hidden columns have VisibleIndex -1 in the grid, so
                // they come first.
                return gridView.Columns
                    .OfType<BandedGridColumn>()
                    .Where(c => c != ChartCell && c.OptionsColumn.ShowInCustomizationForm)
                    .OrderBy(c => c.VisibleIndex);
            }
        }

        #endregion

        #region IControlWithFontSize Members (ITwoRowsControl impl)

        /// <summary>
        /// Captions are always shown.
        /// </summary>
        public bool ShowCaptions
        {
            get { return true; }
        }

        /// <summary>
        /// These persisted properties only forward to _twoRowsControlHelper, which
        /// ITwoRowsControl.ControlSettings also returns, so both see the same values.
        /// </summary>
        [SaveInConfig]
        public int FirstRowFontSize
        {
            get
            {
                return _twoRowsControlHelper.FirstRowFontSize;
            }
            set
            {
                _twoRowsControlHelper.FirstRowFontSize = value;
            }
        }

        [SaveInConfig]
        public int SecondRowFontSize
        {
            get
            {
                return _twoRowsControlHelper.SecondRowFontSize;
            }
            set
            {
                _twoRowsControlHelper.SecondRowFontSize = value;
            }
        }

        [SaveInConfig]
        public System.Drawing.Font FirstRowFont
        {
            get
            {
                return _twoRowsControlHelper.FirstRowFont;
            }
            set
            {
                _twoRowsControlHelper.FirstRowFont = value;
            }
        }

        [SaveInConfig]
        public System.Drawing.Font SecondRowFont
        {
            get
            {
                return _twoRowsControlHelper.SecondRowFont;
            }
            set
            {
                _twoRowsControlHelper.SecondRowFont = value;
            }
        }

        [SaveInConfig]
        public DevExpress.Utils.VertAlignment FirstRowVertAlignment
        {
            get
            {
                return _twoRowsControlHelper.FirstRowVertAlignment;
            }
            set
            {
                _twoRowsControlHelper.FirstRowVertAlignment = value;
            }
        }

        [SaveInConfig]
        public DevExpress.Utils.VertAlignment SecondRowVertAlignment
        {
            get
            {
                return _twoRowsControlHelper.SecondRowVertAlignment;
            }
            set
            {
                _twoRowsControlHelper.SecondRowVertAlignment = value;
            }
        }

        [SaveInConfig]
        public System.Drawing.Color FirstRowColor
        {
            get
            {
                return _twoRowsControlHelper.FirstRowColor;
            }
            set
            {
                _twoRowsControlHelper.FirstRowColor = value;
            }
        }

        [SaveInConfig]
        public System.Drawing.Color SecondRowColor
        {
            get
            {
                return _twoRowsControlHelper.SecondRowColor;
            }
            set
            {
                _twoRowsControlHelper.SecondRowColor = value;
            }
        }

        ITwoRowsControlSettings ITwoRowsControl.ControlSettings
        {
            get
            {
                return _twoRowsControlHelper;
            }
        }

        ADGridView ITwoRowsControl.GridView
        {
            get
            {
                return gridView;
            }
        }

        #endregion

        #region IHotkeyReceiver Members

        /// <summary>
        /// Because this method is declared with new, a call through an ADControl reference reaches
        /// the base method. Calls through IHotkeyReceiver reach this one because the class lists
        /// that interface again.
        /// </summary>
        public new void OnHotkey(HotkeyAction hotkeyAction)
        {
            switch (hotkeyAction)
            {
                case HotkeyAction.AddInstrument:
                    AddInstrument();
                    break;
                case HotkeyAction.DeleteInstrument:
                    RemoveInstrument();
                    break;
                default:
                    base.OnHotkey(hotkeyAction);
                    break;
            }
        }

        #endregion

        #region IGroupOutsideSelection Members

        /// <summary>
		/// Группировка котировок
		/// </summary>
		public int GroupInstrument
		{
			get { return _groupInstrument; }
			set
			{
				// Setting the same value does nothing. Zero is stored but selects no row.
				if (_groupInstrument == value) return;

				_groupInstrument = value;

				if (_groupInstrument == 0) return;

				// Scans rows in view order and skips rows whose IdFI is null. The first match is
				// added to the selection in multi-select mode, or focused otherwise, and the scan
				// then stops.
				var _colIdFI = Table.Columns.IndexOf(IdFiName);

				for (int i = 0; i < View.RowCount; i++)
				{
					var position = View.GetDataRow(i);

					if (position.IsNull(_colIdFI) || _groupInstrument != ((int)position[_colIdFI])) continue;

					if (View.OptionsSelection.MultiSelect)
						View.SelectRow(i);
					else
					{
						View.FocusedRowHandle = i;
						View.FoucusedRowEx = i;
					}

					return;
				}
			}
		}

		/// <summary>
		/// Группировка по subaccount
		/// </summary>
		public int GroupSubAccount { get; set; }

		/// <summary>
		/// Группировка по edocuments
		/// </summary>
		public long GroupNumEDocument { get; set; }

		/// <summary>
		/// Группировка по object
		/// </summary>
		public int GroupObject { get; set; }

		#endregion

	}
}
