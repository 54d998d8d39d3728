/*
 * Extends the DevExpress advanced banded grid view with custom mouse and keyboard handling,
 * row-height rules, manual cell-edge resizing and text export. Mouse, key and selection handlers
 * keep FoucusedRowEx in step with the clicked or keyed row and raise DataRowSelectedEx, either at
 * once on a click or through a 200 ms timer after a selection change. Row heights come from
 * PrepareCalcRowHeight, which fills _rowMaxFont for the CalcRowHeight handler that
 * ConvertForTwoRowsView attaches. Resizing runs from MouseDown (start, sets IsSizing) to MouseUp
 * (finish). ADBeginUpdate and ADEndUpdate share EnteredBeginUpdate and bPreventGridRefresh, so
 * they must be called as a pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using SELRABEX.Common.Helpers;

namespace GUI
{
	public class ADGridView : AdvBandedGridView, IExportableView
	{
		public event System.EventHandler IncreaseFontSize,DecreaseFontSize;
		public event GridBandClickHandler OnGridBandClick;
		public event System.EventHandler BandPositionChanged;
		/// <summary>
		/// Handle of the row this view treats as focused; -1 until a row is clicked or keyed to,
		/// and reset to -1 by Escape when multi-select is off.
		/// </summary>
		public int FoucusedRowEx = -1;
		/// <summary>
		/// Delays DataRowSelectedEx after a selection change or navigation key; each tick stops the
		/// timer, so it fires once per start.
		/// </summary>
		private Timer checkRowSelected = new Timer();
		public event DataRowSelectedExDelegate DataRowSelectedEx;
		private DateTime selectionTime;
		Point mouseDownLocation = Point.Empty;
		/// <summary>
		/// Set while the left button is down on the column panel or a group column; it makes
		/// ADBeginUpdate do nothing until the left button is released.
		/// </summary>
		private bool bPreventGridRefresh;
		private bool EnteredBeginUpdate;
		/// <summary>
		/// True from the start of a manual resize in MouseDown until MouseUp; it blocks SetState
		/// and the cursor changes in MouseMove.
		/// </summary>
		private bool IsSizing;
		/// <summary>
		/// Remembers that the resize cursor is shown, so MouseMove sets the cursor only when the
		/// state flips.
		/// </summary>
		private bool cursorSet;
		public int CellPaddingLeft
		{
			get { return UserCellPadding.Left; }
			set
			{
				// Padding is a struct, so it is copied, changed and assigned back; writing the old
				// value again is skipped.
				System.Windows.Forms.Padding p = UserCellPadding;
				if (p.Left != value)
				{
					p.Left = value;
					UserCellPadding = p;
				}
			}
		}

		public int CellPaddingRight
		{
			get { return UserCellPadding.Right; }
			set
			{
				System.Windows.Forms.Padding p = UserCellPadding;
				if (p.Right != value)
				{
					p.Right =  value;
					UserCellPadding = p;
				}
			}
		}
		int m_MinRowHeightCorrection;
		/// <summary>
		/// Pixels added to each row-height entry in PrepareCalcRowHeight; the new value applies on
		/// the next PrepareCalcRowHeight call.
		/// </summary>
		public int MinRowHeightCorrection
		{
			get { return m_MinRowHeightCorrection; }
			set 
			{ 
				if (m_MinRowHeightCorrection == value)
					return;
				// A negative value is stored as 2, not clamped to zero.
				m_MinRowHeightCorrection = value < 0 ? 2 : value;
				RefreshData();
			}
		}

		public ADGridView() : this(null)
		{
			FilterEditorCreated += new FilterControlEventHandler(ADGridView_FilterEditorCreated);
		}

		/// <summary>
		/// Shows the filter builder in the taskbar and gives it the main form's icon when a main
		/// form exists.
		/// </summary>
		void ADGridView_FilterEditorCreated(object sender, FilterControlEventArgs e)
		{
			e.FilterBuilder.ShowInTaskbar = true;
			if (MainForm.Instance != null)
				e.FilterBuilder.Icon = MainForm.Instance.Icon;
		}
		public bool StretchBandRows { get; set; }
		public ADAutoScrollDirection AutoScrollDirection { get; set; }
		public bool ColumnHeadersActive { get; set; }
		void ADGridView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Key char 27 is Escape.
			if (e.KeyChar == 27)
			{
				if (OptionsSelection.MultiSelect)
					this.ClearSelection();
				else
					FoucusedRowEx = -1;
			}

		}
		/// <summary>
		/// In band view, lines come from a one-pixel row separator and the built-in horizontal
		/// lines stay off; elsewhere the view option is used.
		/// </summary>
		public bool ShowHorizontalLine 
		{
			get 
			{ 
				if (BandView)
					return RowSeparatorHeight == 1;
				return OptionsView.ShowHorizontalLines != DevExpress.Utils.DefaultBoolean.False;
			}
			set 
			{ 
				if (BandView)
				{
					OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
					RowSeparatorHeight = value ? 1 : 0;
				}
				else
					OptionsView.ShowHorizontalLines = value ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
			}
		}
		/// <summary>
		/// Both handlers are removed before one is added, so repeated calls never stack handlers;
		/// removing one that is not attached does nothing.
		/// </summary>
		public void ConvertForTwoRowsView(bool isSingle = false)
		{
			BandView = true;
			CalcRowHeight -= new RowHeightEventHandler(ADGridView_CalcSingleRowHeight);
			CalcRowHeight -= new RowHeightEventHandler(ADGridView_CalcEachRowHeight);

			if (isSingle)
				CalcRowHeight += new RowHeightEventHandler(ADGridView_CalcSingleRowHeight);
			else
				CalcRowHeight += new RowHeightEventHandler(ADGridView_CalcEachRowHeight);
		}

		public int MaxRowIndex
		{
			// The cast holds because CreateViewInfo always builds an ADGridViewInfo.
			get { return ((ADGridViewInfo)ViewInfo).MaxRowIndex; }
		}
		/// <summary>
		/// Bands for which IsToolbar() is true are left out. Each entry gets MinRowHeightCorrection
		/// added, then entry 0 is raised to the largest entry. Example: [14, 16] with correction 2
		/// becomes [16, 18], then [18, 18].
		/// </summary>
		public void PrepareCalcRowHeight(IEnumerable<GridBand> bands)
		{
			var viewInfo = (ADGridViewInfo)ViewInfo;
			viewInfo.PrepareCalcRowHeight(bands.Where(b => !b.IsToolbar()), out _rowMaxFont);
			for (int i = 0; i < _rowMaxFont.Count; i++)
				_rowMaxFont[i] += MinRowHeightCorrection;
			if (_rowMaxFont.Count > 0)
				_rowMaxFont[0] = _rowMaxFont.Max();
		}

		/// <summary>
		/// Adding 0.99 before truncating rounds the width up unless it is already whole: 10.2 gives
		/// 11, 10.0 gives 10.
		/// </summary>
		public int TextWidth(string text, Font font)
		{
			System.Drawing.Graphics g = ViewInfo.GInfo.AddGraphics(null);
			try
			{
				SizeF size = g.MeasureString(text, font);
				return (int)(size.Width + 0.99f);
			}
			finally
			{
				ViewInfo.GInfo.ReleaseGraphics();
			}
		}
		/// <summary>
		/// Every row gets the largest entry, which PrepareCalcRowHeight stores at index 0.
		/// </summary>
		void ADGridView_CalcEachRowHeight(object sender, RowHeightEventArgs e)
		{
			if (_rowMaxFont == null || _rowMaxFont.Count == 0)
				return;
			e.RowHeight = _rowMaxFont[0];
		}

		/// <summary>
		/// With several entries the height is 60% of their sum, truncated: [18, 18] gives (int)21.6
		/// = 21. With no prepared data the grid's own height stays.
		/// </summary>
		void ADGridView_CalcSingleRowHeight(object sender, RowHeightEventArgs e)
		{
			if (_rowMaxFont == null || _rowMaxFont.Count == 0)
				return;
			if (_rowMaxFont.Count == 1)
				e.RowHeight = _rowMaxFont[0];
			else
				e.RowHeight = (int)(0.6 * _rowMaxFont.Sum());
		}
		public event ShowPopupEvent ShowPopup;
		private IList<int> _rowMaxFont;
		public bool BandView;

		/// <summary>
		/// Write-only pass-through to the view info; the cast holds because CreateViewInfo builds
		/// an ADGridViewInfo.
		/// </summary>
		public OnCalcColumnBestWidthHandler OnCalcColumnBestWidth
		{
			set { (ViewInfo as ADGridViewInfo).OnCalcColumnBestWidth = value; }
		}
		public GetControlTextHandler GetControlText
		{
			set { (ViewInfo as ADGridViewInfo).GetControlText = value; }
		}

		public ADGridView(DevExpress.XtraGrid.GridControl grid) : base(grid)
		{
			AutoScrollDirection = ADAutoScrollDirection.Ascending;
			Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;

			MouseUp += new System.Windows.Forms.MouseEventHandler(ADGridView_MouseUp);
			MouseDown += new System.Windows.Forms.MouseEventHandler(ADGridView_MouseDown);
			MouseWheel += new System.Windows.Forms.MouseEventHandler(ADGridView_MouseWheel);
			PopupMenuShowing += new PopupMenuShowingEventHandler(ADGridView_PopupMenuShowing);
			MouseMove += new System.Windows.Forms.MouseEventHandler(ADGridView_MouseMove);
			KeyPress += new System.Windows.Forms.KeyPressEventHandler(ADGridView_KeyPress);
			KeyUp += new System.Windows.Forms.KeyEventHandler(ADGridView_KeyUp);
			SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(ADGridView_SelectionChanged);
			DragObjectOver += ADGridView_DragObjectOver;
			DragObjectDrop += ADGridView_DragObjectDrop;
			checkRowSelected.Interval = 200;
			checkRowSelected.Tick += new System.EventHandler(checkRowSelected_Tick);
		}

		void ADGridView_DragObjectDrop(object sender, DevExpress.XtraGrid.Views.Base.DragObjectDropEventArgs e)
		{
			// Only band drops raise BandPositionChanged, with null event args.
			if (e.DragObject is GridBand && BandPositionChanged != null)
				BandPositionChanged(this, null);
		}

		protected virtual void ADGridView_DragObjectOver(object sender, DevExpress.XtraGrid.Views.Base.DragObjectOverEventArgs e)
		{
			try
			{
				// A column may be dropped only within its own row index of the band; other drop
				// targets are marked invalid.
				if (MainForm.Instance != null && e.DragObject is BandedGridColumn)
				{
					BandedGridColumn column = e.DragObject as BandedGridColumn;
					AdvBandedColumnPositionInfo position = e.DropInfo as AdvBandedColumnPositionInfo;
					if (column != null && position != null)
						e.DropInfo.Valid = column.RowIndex == position.RowIndex;

				}
			}
			catch (Exception exception)
			{
				LogFileManager.AddError("ADGridView_DragObjectOver exception", exception, "error");
			}
		}

		void ADGridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			// Group rows have negative handles; they are collected first, then deselected, so
			// multi-selection holds only data rows.
			if (OptionsSelection.MultiSelect)
			{
				List<int> eventToInvert = new List<int>();
				foreach (var row in GetSelectedRows())
				{
					if (row < 0)
						eventToInvert.Add(row);

				}
				foreach (var row in eventToInvert)
					this.InvertRowSelection(row);

			}

			selectionTime = DateTime.Now;
			checkRowSelected.Start();
		}
		public void FoucusedRowChangedOutside()
		{
			// Syncs FoucusedRowEx only when exactly one row is selected; otherwise it stays as it
			// was.
			int[] rows = this.GetSelectedRows();
			if (rows.Length == 1)
				FoucusedRowEx = rows[0];
		}

		void checkRowSelected_Tick(object sender, System.EventArgs e)
		{
			checkRowSelected.Stop();
			selectionTime = DateTime.Now;
			SelectedInstrumentChangedBody();
		}

        /// <summary>
        /// Raises DataRowSelectedEx only for a single selected row that has a DataRow behind it.
        /// </summary>
        private void SelectedInstrumentChangedBody()
		{
			int[] rows = this.GetSelectedRows();
			if (rows.Length == 1 && DataRowSelectedEx != null)
			{
				DataRow row = GetDataRow(rows[0]);
				if (row != null)
					DataRowSelectedEx(row);
			}
		}


		void ADGridView_KeyUp(object sender, KeyEventArgs e)
		{
			// Arrow, Home and End move focus. Both the old and new rows are refreshed so they
			// redraw with the new FoucusedRowEx value.
			if(e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
			{
				
				var oldRow = FoucusedRowEx;
				FoucusedRowEx = FocusedRowHandle;
				RefreshRow(oldRow);
				RefreshRow(FoucusedRowEx);

				selectionTime = DateTime.Now;
				checkRowSelected.Start();
			}
			
		}
		/// <summary>
		/// While a manual resize is running, state changes from the base view are ignored so the
		/// resize begun in MouseDown is not replaced.
		/// </summary>
		protected override void SetState(int value)
		{
			if (IsSizing)
				return;
			base.SetState(value);
		}
		/// <summary>
		/// Finds which column's right edge lies within one pixel of the point. A hit on a column
		/// edge, with vertical lines shown, is moved one pixel left so it lands inside a cell.
		/// </summary>
		bool CanBeginResize(Point Location, out BandedGridColumn column)
		{
			BandedGridHitInfo hit = CalcHitInfo(Location);
			if( !(hit == null) && OptionsView.ShowVerticalLines != DevExpress.Utils.DefaultBoolean.False && hit.HitTest == BandedGridHitTest.ColumnEdge )
			{
				Location.X--;
				hit = CalcHitInfo(Location);
			}
			if( !(hit == null) && hit.InRowCell)
			{
				Rectangle Rect = GetCellRect(hit.RowHandle, hit.Column );
				// Near the cell's right edge: resize this column.
				if ( Rect.Right - Location.X <= 1)
				{
					column = hit.Column;
					return true;
				}
				else if ( Location.X - Rect.X <= 1)
				{
					// Near the left edge: resize the column before it. In band view the band's
					// lowest visible index is used, so the previous column is the one just left of
					// the whole band. At index 0 there is none and false is returned.
					int FPrevVisibleIndex = hit.Column.VisibleIndex;
					if (BandView)
					{
						var band = hit.Column.OwnerBand;
						foreach (BandedGridColumn bandColumn in band.Columns)
						{
							if (FPrevVisibleIndex > bandColumn.VisibleIndex)
								FPrevVisibleIndex = bandColumn.VisibleIndex;
						}
					}
					if (FPrevVisibleIndex > 0)
					{
						column = (BandedGridColumn)VisibleColumns[FPrevVisibleIndex - 1];
						return true;
					}
				}
			}
			column = null;
			return false;
		}

		DXMenuItem GetItemByStringId(DXPopupMenu menu, GridStringId id) 
		{
			// Matches by localized caption because the menu items carry no id; the menu is assumed
			// to be a submenu item.
			return ((DXSubMenuItem)menu).Items.OfType<DXMenuItem>().FirstOrDefault(
				item => item.Caption == GridLocalizer.Active.GetLocalizedString(id)
			);
		}
		void ADGridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
		{
			if (e.MenuType == GridMenuType.Column)
			{
				// The column header menu loses its best-fit item.
				DXMenuItem item = GetItemByStringId(e.Menu, GridStringId.MenuColumnBestFit);
				if( !(item == null) )
					item.Visible = false;
			}
		}

		void ADGridView_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only Ctrl alone counts; Ctrl with Shift does nothing. Up-scroll raises
			// IncreaseFontSize, down-scroll DecreaseFontSize, inside one update batch.
			if(Control.ModifierKeys == Keys.Control )
			{
				ADBeginUpdate();
				if(e.Delta > 0)
				{
					if(IncreaseFontSize != null)
						IncreaseFontSize(this, null );
				}
				else
				{
					if(DecreaseFontSize != null)
						DecreaseFontSize(this, null );
				}
				ADEndUpdate();
			}
		}

		void ADGridView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Edge resizing by the cursor is offered only when both column headers and bands are
			// hidden, since those headers normally give the sizing edges.
			if ( !OptionsView.ShowColumnHeaders && !OptionsView.ShowBands && !IsSizing)
			{
				BandedGridColumn Column;
				if (CanBeginResize(e.Location, out Column))
				{
					if(!cursorSet)
					{
						GridControl.Cursor = Cursors.SizeWE;
						cursorSet = true;
					}
				}
				else if(cursorSet)
				{
					cursorSet = false;
					GridControl.Cursor = Cursors.Default;
				}
			}
		}

		void ADGridView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				mouseDownLocation = e.Location;
				if (e.Button == System.Windows.Forms.MouseButtons.Left )
				{
					BandedGridHitInfo hitInfo = CalcHitInfo(e.Location);
					// Dragging from the header or group panel blocks ADBeginUpdate until MouseUp
					// clears the flag.
					if(hitInfo.InColumnPanel || hitInfo.InGroupColumn )
						bPreventGridRefresh = true;
					if(hitInfo.InRow)
					{
						var oldRow = FoucusedRowEx;
						FoucusedRowEx = hitInfo.RowHandle;
						RefreshRow(hitInfo.RowHandle);
						RefreshRow(oldRow);
					}


					BandedGridColumn Column;
					if (CanBeginResize(e.Location, out Column))
					{
						// In band view the whole owning band is resized, not the single column.
						if (BandView)
						{
							if (Column == null)
								CanBeginResize(e.Location, out Column);
							(Handler as ADGridHandler).StartBandSizing(Column.OwnerBand, e.Location);
						}
						else
							(Handler as ADGridHandler).StartColumnSizing(Column, e.Location);
						IsSizing = true;
					}

					// A row click raises DataRowSelectedEx at once; selection changes use the
					// timer path.
					if (hitInfo.InRow && DataRowSelectedEx != null)
					{
						DataRow row = GetDataRow(hitInfo.RowHandle);
						if (row != null)
							DataRowSelectedEx(row);
					}
				}
			}
			catch (Exception exception)
			{
				LogFileManager.AddError("ADGridView_MouseDown exception", exception, "error");
			}
		}
		public override void BestFitColumns()
		{
			// Skipped during config loading and skin application.
			if (Config.IsLoading || PreferencesForm.ApplyingSkin)
				return;

			base.BestFitColumns();
		}
		/// <summary>
		/// Keeps at most one BeginUpdate open; a nested call, or one made while bPreventGridRefresh
		/// is set, does nothing, and ADEndUpdate then closes nothing.
		/// </summary>
		public void ADBeginUpdate()
		{
			if( EnteredBeginUpdate || bPreventGridRefresh)
				return;
			EnteredBeginUpdate = true;
			BeginUpdate();
		}
		public void ADEndUpdate()
		{
			if( !EnteredBeginUpdate)
				return;
			EndUpdate();
			EnteredBeginUpdate = false;
		}

		void ADGridView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				if( IsSizing)
				{
					IsSizing = false;
                    // The resize is applied only when the sizer moved and an object is being
                    // resized; the painter's sizing state is cleared in every case.
                    if (Painter.StartSizerPos != Painter.CurrentSizerPos && Painter.ReSizingObject != null)
                    {
                        Painter.CurrentSizerPos++;
                        if (BandView)
                            EndBandSizing();
                        else
                            EndColumnSizing();
                    }
					Painter.StopSizing();
				}
				if( e.Button == System.Windows.Forms.MouseButtons.Left)
					bPreventGridRefresh = false;

				if (ShowPopup != null && e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					GridHitInfo hitInfo = CalcHitInfo(e.Location);

					// The popup shows only for a right-click released within 5 pixels of where it
					// was pressed, and not over the group, column or filter panels.
					if (!hitInfo.InGroupPanel && !hitInfo.InColumnPanel && !hitInfo.InFilterPanel
						&& PointsNear(mouseDownLocation, e.Location))
                        ShowPopup(e.Location);
				}

				if (OnGridBandClick != null && e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					BandedGridHitInfo bandedHit = CalcHitInfo(e.Location);
					// A band click needs a band header hit outside the band panel's row area,
					// again released near the press point.
					if (bandedHit.InBandPanel && bandedHit.HitTest != BandedGridHitTest.BandPanelRow
						&& bandedHit.Band != null && PointsNear(mouseDownLocation, e.Location))
						OnGridBandClick(bandedHit.Band);
				}
			}
			catch (Exception exception)
			{
				LogFileManager.AddError("ADGridView_MouseUp exception", exception, "error");
			}
		}

		protected override string ViewName { get { return "MyGridView"; } }
		protected override GridViewInfo CreateViewInfo() { return new ADGridViewInfo(this); }
		protected override DevExpress.XtraGrid.Views.Grid.BaseGridHandler CreateHandler() { return new ADGridHandler(this); }
		#region Calc Position Helpers
		/// <summary>
		/// True when both axis distances are under 5 pixels: (10,10) and (14,12) are near, (10,10)
		/// and (15,10) are not.
		/// </summary>
		private bool PointsNear(Point point1, Point point2)
		{
			int deltaX = Math.Abs(point1.X - point2.X);
			int deltaY = Math.Abs(point1.Y - point2.Y);
			if (deltaX < 5 && deltaY < 5)
				return true;
			return false;
		} 

		public Rectangle GetCellRect(int rowHandle, GridColumn column) 
		{
			GridViewInfo viewInfo = (GridViewInfo)GetViewInfo();
			GridCellInfo cell = viewInfo.GetGridCellInfo(rowHandle, column);
			// Empty rectangle when the view info holds no cell for this row and column.
			if (cell == null) return Rectangle.Empty;
			return cell.Bounds;
		}
		#endregion Calc Position Helpers

		public void UpdateBandNames()
		{
			// The visible-band query is lazy and runs twice: once for the row heights, once for
			// the loop.
			var visibleBands = Bands.OfType<GridBand>().Where(b => b.Visible);
			BeginUpdate();
			PrepareCalcRowHeight(visibleBands);

			foreach (var band in visibleBands)
			{
				// Every visible band gets as many rows as the deepest column row index needs.
				band.RowCount = MaxRowIndex + 1;
				if (band.IsToolbar())
				{
					// Toolbar bands get single-row columns that fill down to the band's full
					// height.
					foreach (var column in band.Columns.OfType<BandedGridColumn>().Where(c => c.Visible).ToList())
					{
						column.AutoFillDown = true;
						column.RowCount = 1;
					}
					continue;
				}
				int visibleNumber = 0;
				BandedGridColumn VisibleColumn = null;
				string nameCaption = "";
				foreach (var column in band.Columns.OfType<BandedGridColumn>().ToList())
				{
					if (column.Visible)
					{
						visibleNumber++;
						VisibleColumn = column;
						column.RowCount = 1;
						column.AppearanceHeader.Options.UseTextOptions = true;
						column.AppearanceHeader.TextOptions.HAlignment = column.AppearanceCell.HAlignment;
						// Captions of visible columns with ShowCaption set are joined by line
						// breaks: captions "A" and "B" give "A", newline, "B". With none, the old
						// band caption is kept.
						if (column.OptionsColumn.ShowCaption)
						{
							if (nameCaption.Length > 0)
							{
								nameCaption += Environment.NewLine;
							}
							nameCaption += column.Caption;
						}
					}
				}
				band.Caption = string.IsNullOrEmpty(nameCaption) ? band.Caption : nameCaption;
				// A lone visible column is moved to row 0 and stretched over all the band's rows.
				if (visibleNumber == 1)
				{
					if (VisibleColumn.RowIndex != 0)
						SetColumnPosition(VisibleColumn, 0, 0);
					VisibleColumn.RowCount = band.RowCount;
				}
			}
			EndUpdate();
		}


		#region Exports
		public virtual IEnumerable<BandedGridColumn> ExportColumns(bool onlyVisible = true, IEnumerable<DataColumn> notExportingColumns = null)
		{
			// Columns with a negative ColumnHandle are dropped, and so are those whose FieldName
			// matches a ColumnName in notExportingColumns.
			var result = (onlyVisible ? VisibleColumns.OfType<BandedGridColumn>() : Columns.OfType<BandedGridColumn>()).Where(c => c.ColumnHandle >= 0).ToList();
			if (notExportingColumns != null && notExportingColumns.Any())
				result.RemoveAll(x => notExportingColumns.Any(c => c.ColumnName == x.FieldName));
			return result;
		}
		public virtual string ColumnTitles(string separator, bool onlyVisible = true)
		{
			return ColumnTitles(separator, ExportColumns(onlyVisible)) + Environment.NewLine;

		}
		public virtual string ColumnTitles(string separator, IEnumerable<BandedGridColumn> columns)
		{
			// Names have the separator removed so no name splits into two fields; separator ","
			// turns "a,b" into "ab".
			return string.Join(separator, (columns.Select(c => c.Name.Replace(separator, string.Empty))).ToArray());
		}
		public virtual string ColumnCaptions(string separator, bool onlyVisible = true)
		{
			return ColumnCaptions(separator, ExportColumns(onlyVisible)) + Environment.NewLine;
		}
		public virtual string ColumnCaptions(string separator, IEnumerable<BandedGridColumn> columns)
		{
			return string.Join(separator, (columns.Select(c => c.Caption.Replace(separator, string.Empty))).ToArray());
		}
		public virtual string RowValues(string separator, int rowHandle, IEnumerable<BandedGridColumn> columns)
		{
			return string.Join(separator, columns.Select(c => 
				{
					// Strings lose the separator. Dates use the column's display format string and
					// provider when one is set. Null becomes empty text, and other values use
					// ToString as they are.
					object value = GetRowCellValue(rowHandle, c);
					if (value is string)
						return value.ToString().Replace(separator, string.Empty);

					var format = c.DisplayFormat;
					if (value is DateTime && format != null && !string.IsNullOrEmpty(format.FormatString))
						return ((DateTime)value).ToString(format.FormatString,format.Format);
						
					return (value ?? "").ToString();
				}).ToArray()) + Environment.NewLine;
		}
		public virtual IEnumerable<string> TableValues(string separator, bool onlyVisible = true)
		{
			var columns = ExportColumns(onlyVisible);
			return TableValues(separator, columns);
		}
		/// <summary>
		/// Lazy iterator: each visible row is read only when enumerated. The walk ends when
		/// GetVisibleRowHandle returns int.MinValue past the last visible row.
		/// </summary>
		public virtual IEnumerable<string> TableValues(string separator, IEnumerable<BandedGridColumn> columns)
		{
			int i = 0;

			var rowHandle = GetVisibleRowHandle(i);
			while (rowHandle != int.MinValue)
			{
				yield return RowValues(separator, rowHandle, columns);
				i = GetNextVisibleRow(i);
				rowHandle = GetVisibleRowHandle(i);
			}
		}

		/// <summary>
		/// Same walk as TableValues, but the callback gets each row handle and stops the walk by
		/// returning false.
		/// </summary>
		public virtual void VisitVisibleRows(Func<int, bool> applyValues)
		{
			int i = 0;

			var rowHandle = GetVisibleRowHandle(i);
			while (rowHandle != int.MinValue)
			{
				if (!applyValues(rowHandle))
					break;
				i = GetNextVisibleRow(i);
				rowHandle = GetVisibleRowHandle(i);
			}
		}
		public override int RowCount
		{
			get
			{
				// Reports DataRowCount instead of the base count.
				return DataRowCount;
			}
		}




		#endregion Exports

		/// <summary>
		/// One subscription attaches the handler to end of sorting, column filter changes and
		/// InternalDatasetChanged. Removal mirrors it so all three are detached.
		/// </summary>
		public event System.EventHandler DatasetChanged
		{
			add
			{
				EndSorting += value;
				ColumnFilterChanged += value;

				InternalDatasetChanged += value;
			}
			remove
			{
				EndSorting -= value;
				ColumnFilterChanged -= value;

				InternalDatasetChanged -= value;
			}
		}
		/// <summary>
		/// Public delegate field that callers invoke to raise DatasetChanged by hand.
		/// </summary>
		public System.EventHandler InternalDatasetChanged;

		/// <summary>
		/// Forwards straight to the data controller's list-change events.
		/// </summary>
		public event System.ComponentModel.ListChangedEventHandler BeforeListChanged
		{
			add { DataController.BeforeListChanged += value; }
			remove { DataController.BeforeListChanged -= value; }
		}

		public event System.ComponentModel.ListChangedEventHandler AfterListChanged
		{
			add { DataController.ListChanged += value; }
			remove { DataController.ListChanged -= value; }
		}

	}
}
