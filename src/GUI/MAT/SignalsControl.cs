/*
 * Shows strategy signals as a read-only, two-row banded DevExpress grid backed by a DataTable
 * built from SignalPoint. Once the grid loads, the control subscribes to the engine. Each batch of
 * changes then goes to UpdateData, which updates rows matched on SID and StrategyID, inserts
 * unmatched points at the top, and drops rows whose strategy has no running MTS worker. The saved
 * grouping mode and GroupingIDFI drive CustomRowFilter, and the IGrouppable members feed
 * ADGoupingControl's menu, tabs and per-strategy counters. Worker start and stop events rebuild
 * those tabs, and Disposed removes every subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTab;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using GUI.Controls;
using MTS;
using TA.Script;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;

namespace GUI.MAT
{
	public class SignalsControl : TwoRowsControl, GUI.Controls.IGrouppable
	{
		/// <summary>
		/// Built in the constructor on BaseTabControl. It is redrawn when UpdateData adds or
		/// removes rows and on every RefreshControl, and InitTabbedControl delegates to it.
		/// </summary>
		GUI.Controls.ADGoupingControl GroupingControl;
		

		/// <summary>
		/// Read by CustomRowFilter on every row. It is changed through the Grouping setter, which
		/// also rebuilds tabs and layout.
		/// </summary>
		[SaveInConfig]
		public enumSignalsGrouping grouping = enumSignalsGrouping.None;

		/// <summary>
		/// Runs once from the constructor. It creates the designer components before anything below
		/// touches gridView, and adds the MTSManager handlers that SignalsControl_Disposed removes.
		/// </summary>
		public void InitializeControl()
		{			
			InitializeComponent();
			MinRowHeightCorrection = 0;
			
			InnerIndent = -1;
			gridView.CellPaddingLeft = 4;
			
			MTSManager.Instance.OnWorkerAdded += Instance_OnWorkerAdded;
			MTSManager.Instance.OnWorkerKilled += Instance_OnWorkerKilled;
		}

		/// <summary>
		/// The strategy tabs mirror the running workers, so they are rebuilt whenever one starts or
		/// stops.
		/// </summary>
		private void Instance_OnWorkerKilled(MTS.MTSWorker worker)
		{
			InitTabbedControl();
			RefreshControl();
		}

		/// <summary>
		/// Tabs are rebuilt before RefreshControl, because RefreshControl redraws GroupingControl
		/// and needs the new tabs to draw.
		/// </summary>
		private void Instance_OnWorkerAdded(MTS.MTSWorker worker)
		{
			
			InitTabbedControl();
			RefreshControl();
		}

		/// <summary>
		/// Undoes the subscriptions made in InitializeControl and gridControl_Load, so the
		/// MTSManager and Engine singletons stop calling into a disposed control.
		/// </summary>
		private void SignalsControl_Disposed(object sender, EventArgs e)
		{
			MTSManager.Instance.OnWorkerAdded -= Instance_OnWorkerAdded;
			MTSManager.Instance.OnWorkerKilled -= Instance_OnWorkerKilled;
			Engine.Instance.UnsubscribeSignals(this);			
		}
		/// <summary>
		/// Backing field for GroupingIDFI; -1 means no grouping value is selected.
		/// </summary>
		int _groupingIDFI = -1;
		
		/// <summary>
		/// InitializeControl must run first, since every step below uses gridView, gridControl or
		/// BaseTabControl, which it creates.
		/// </summary>
		public SignalsControl(BaseForm baseForm)
			: base(baseForm)
		{
			InitializeControl();			
			
			gridView.CustomRowFilter += gridView_CustomRowFilter;
			gridControl.Load += gridControl_Load;
			GridControl = gridControl;
			Type = FormType.Strategies;

			// The columns come from SignalPoint by name; UpdateData depends on "SID" and
			// "StrategyID", and the row filter depends on "Signal".
			dataTable = gridControl.GenerateDataTable(typeof(SignalPoint), DataTableFields.ByName);
			gridControl.DataSource = dataTable;

			baseForm.FormCaptionButtonPressed += baseForm_FormCaptionButtonPressed;

			// Needs BaseTabControl from InitializeComponent, so it must stay after
			// InitializeControl.
			GroupingControl = new GUI.Controls.ADGoupingControl(this, BaseTabControl, baseForm);
			GroupingControl.Font = gridView.Appearance.GroupRow.Font;

			this.Disposed += SignalsControl_Disposed;

			// The cast requires ControlSettings to be a TwoRowsControlHelper; any other type
			// throws InvalidCastException here.
			TwoRowsControlHelper twoRowsParameters = (TwoRowsControlHelper)((ITwoRowsControl)this).ControlSettings;
			twoRowsParameters.ApplyFirstRowDefaultColor(true);
			twoRowsParameters.ApplyFirstRowDefaultFont(true);
			twoRowsParameters.ApplySecondRowDefaultColor(true);
			twoRowsParameters.ApplySecondRowDefaultFont(true);
			gridView.ConvertForTwoRowsView(false);
			gridView.UpdateBandNames();
		}

		#region Реализация IData

		void gridControl_Load(object sender, EventArgs e)
		{
			// Toggling twice leaves ShowColumnHeaders unchanged; only the side effect of the
			// setter is wanted. Signals are subscribed only once the grid has loaded, and
			// unsubscribed on Disposed.
			this.gridView.OptionsView.ShowColumnHeaders = !this.gridView.OptionsView.ShowColumnHeaders;
			this.gridView.OptionsView.ShowColumnHeaders = !this.gridView.OptionsView.ShowColumnHeaders;
			Engine.Instance.SubscribeSignals(this);
		}

		/// <summary>
		/// Returns at once for null changes, apart from the check at the end. An empty list still
		/// runs the pruning step whenever the table has rows.
		/// </summary>
		public void UpdateData(IList<SignalPoint> changes)
		{
			bool needRefreshGroupingControl = false;
			if (changes != null)
			{
				foreach (SignalPoint signalPoint in changes)
				{
					// A row is matched on both SID and StrategyID, so equal signal IDs from
					// different strategies stay separate rows. The lookup scans the whole table
					// once per change.
					DataRow dataRow = dataTable.AsEnumerable().FirstOrDefault(r => r.Field<int>("SID") == signalPoint.SignalID && r.Field<int>("StrategyID") == signalPoint.StrategyID);

					if ((dataRow != null) && (dataRow.Field<int>("StrategyID") == signalPoint._strategyID))
					{
						// Writes the point's values into the existing row in place, so the row
						// keeps its position and no grouping redraw is needed.
						ControlTableUpdater.ApplyUpdates<SignalPoint>(typeof(SignalsControl), dataRow, new SignalPoint[] { signalPoint });
					}
					else
					{
						// The detached row is filled before insertion, so the grid never sees it
						// half-populated.
						DataRow newRow = dataTable.NewRow();
						ControlTableUpdater.ApplyUpdates<SignalPoint>(typeof(SignalsControl), newRow, new SignalPoint[] { signalPoint });
						// New signals go to the top, so the newest stays first.
						dataTable.Rows.InsertAt(newRow, 0);
						needRefreshGroupingControl = true;
					}
				}

				//обрабатываем случай, когда сигналы есть, а исполняющего Скрипта уже нет
				if (changes.Count < dataTable.Rows.Count)
				{
					// The pruning only runs when the batch is smaller than the table. For example,
					// 2 changes against 5 rows triggers it, but 5 changes against 5 rows skips it,
					// even if a strategy has stopped.
					List<MTSWorker> allWorkers = MTSManager.Instance.GetMTSList(null);
					List<int> existingStrategiysID = new List<int>();

					foreach (var worker in allWorkers)
					{
						existingStrategiysID.Add(worker.MTSID);
					}
					List<DataRow> dataRowsForDelete = new List<DataRow>();
					// Any row whose StrategyID is not some worker's MTSID is collected for
					// removal.
					foreach (DataRow dataRow in dataTable.Rows) 
					{
						int strategyID = (int)dataRow["StrategyID"];
						if (!existingStrategiysID.Contains(strategyID))
						{
							dataRowsForDelete.Add(dataRow);
							needRefreshGroupingControl = true;
						}
					}
					// изменять коллекцию при перечислении нельзя, поэтому удаляем собранные после перечисления
					foreach (var dataRow in dataRowsForDelete)
					{
						dataTable.Rows.Remove(dataRow);
					}
				}
			}
			// The grouping tabs show per-strategy row counts, so they are redrawn only when rows
			// were added or removed, not on in-place updates.
			if (needRefreshGroupingControl)
				GroupingControl.Refresh(GroupingFontHeight, GroupingColor, CounterFontHeight, CounterColor);
		}

		#endregion		

		/// <summary>
		/// The best-width handler is set again on every refresh, and grouping is redrawn before the
		/// base refresh.
		/// </summary>
		public override void RefreshControl()
		{	
			// устанавливаем обработчик, переносящий ячейки на вторую строку и наоборот
			gridView.OnCalcColumnBestWidth = OnCalcColumnBestWidth;

			// Makes SymbolObject the first sort column.
			SymbolObject.SortIndex = 0;
			GroupingControl.Refresh(GroupingFontHeight, GroupingColor, CounterFontHeight, CounterColor);

			base.RefreshControl();
		}

		public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
		{
			// Grouping on/off is the only toolbar action this control offers.
			return new List<ToolBarActionAndData> { new ToolBarActionAndData(ToolBarAction.GroupingOnOff, null, AdSubMenus.asmUnused) };
		}

		#region Обработчики событий

		/// <summary>
		/// Persisted with the config; GroupingValue translates it, turning -1 and lower into null.
		/// </summary>
		[SaveInConfig]
		public int GroupingIDFI
		{
			get { return _groupingIDFI; }
			set { _groupingIDFI = value; }
		}

		/// <summary>
		/// Rows whose "Signal" cell is not a SignalPoint keep the visibility they arrived with,
		/// because e.Visible is set only for SignalPoint rows.
		/// </summary>
		private void gridView_CustomRowFilter(object sender, RowFilterEventArgs e)
		{
			try
			{
				// ListSourceRow indexes dataTable directly; this relies on the grid's DataSource
				// being dataTable, as set in the constructor.
				var signalPoint = dataTable.Rows[e.ListSourceRow]["Signal"] as SignalPoint;
				if (signalPoint != null)
				{
					switch (grouping)
					{
						case enumSignalsGrouping.None:
							e.Visible = true;
							break;
						case enumSignalsGrouping.ByStrategy:
							// A null GroupingValue (stored as -1 or lower) shows every strategy.
							e.Visible = (GroupingValue == null) || (signalPoint._strategyID == (int)GroupingValue);
							break;
					}
				}
			}
			catch (Exception x)
			{
				// Errors are only logged, and the event is still marked handled below.
				LogFileManager.AddError("CustomRowFilter", x, "error");
			}
			//необходимо всегда ставить признак того, что событие обработано, иначе делается свой контроль видимости строки сетки, а это быстро
			e.Handled = true;
		}
		
		void baseForm_FormCaptionButtonPressed(ADCaptionButton button)
		{
			switch (button.Action.Action)
			{
				case ToolBarAction.BestFitColumns:
					gridView.BestFitColumns();
					break;
				case ToolBarAction.GroupingOnOff:
					// The grouping button stays checked while its menu is open.
					button.Checked = true;
					// The menu opens under the button, offset from the parent form's location. For
					// example, a form at (100, 50) and a button with X = 20 and Bottom = 18 give
					// (120, 68).
					Point coord = ParentForm.Location;
					coord.X += button.ButtonRectangle.X;
					coord.Y += button.ButtonRectangle.Bottom;
					GroupingControl.ShowMenu(coord);
					break;
			}
		}		
		
		#endregion
		
		#region Реализация интерфейса IGrouppable

		/// <summary>
		/// The getter boxes the current mode. The setter unboxes its value to enumSignalsGrouping,
		/// and a null value would fail there, which is why SelectGroupingParameter maps null to
		/// None first.
		/// </summary>
		public Object Grouping
		{
			get
			{
				return grouping;
			}
			set
			{
				// The button's checked state is synced on every set, but tabs and layout are
				// rebuilt only when the mode actually changes.
				BaseForm.SetButtonChecked(ToolBarAction.GroupingOnOff, ((enumSignalsGrouping)value) != enumSignalsGrouping.None);		

				if(grouping != (enumSignalsGrouping)value)
				{
					grouping = (enumSignalsGrouping)value;
					InitTabbedControl();
					RefreshControl();
				}
			}
		}

		/// <summary>
		/// For example, a set of 7 stores 7 and reads back 7, while a set of null stores -1 and
		/// reads back null.
		/// </summary>
		public object GroupingValue
		{
			get
			{
				// -1 is the "no value" marker; GroupingIDFI is saved in the config, so this
				// survives restarts.
				return GroupingIDFI <= -1 ? null : (object)GroupingIDFI;
			}
			set
			{
				// A non-null value must be a boxed int, or the unboxing throws.
				GroupingIDFI = value == null ? -1 : (int)value;
			}
		}

		public void SelectGroupingParameter(object value)
		{
			if (value == null)
			{
				// A null parameter is the "Нет группировки" entry and means no grouping.
				Grouping = enumSignalsGrouping.None;
			}
			else
				Grouping = (enumSignalsGrouping)value;

		}
		
		/// <summary>
		/// SortedList orders the entries by key string comparison, not by the order written here.
		/// </summary>
		public SortedList<string, object> GetGroupingParameters()
		{
			return new SortedList<string, object>()
			       	{
			       		{ "Нет группировки", null },
			       		{ "По стратегии", enumSignalsGrouping.ByStrategy },
			       	};
		}

		/// <summary>
		/// ByStrategy offers the active strategies from MTSManager; every other mode returns null.
		/// </summary>
		public SortedList<string, object> GetGroupingValues(object parameter)
		{
			SortedList<string, object> res = null;
			// With null or None there are no values to offer, so null is returned.
			var mode = parameter == null ? enumSignalsGrouping.None : (enumSignalsGrouping)parameter;
			switch (mode)
			{
				case enumSignalsGrouping.ByStrategy:
					res = MTSManager.Instance.GetActiveStrategies(true);
					break;
				default:
					break;
			}

			return res;
		}

		/// <summary>
		/// Returns the boxed mode, or null when no grouping is active.
		/// </summary>
		public object GetActiveGrouping()
		{
			return grouping != enumSignalsGrouping.None ? Grouping : null;
		}
		
		/// <summary>
		/// For example, ByStrategy with key 7 runs the filter "StrategyID = 7" and returns the
		/// number of matching rows. A null key or any other mode gives 0.
		/// </summary>
		public int GetCount4GroupingValue(object grouping, object key)
		{
			var groupMode = grouping == null ? enumSignalsGrouping.None : (enumSignalsGrouping)grouping;
			var count = 0;
			if (key != null)
			{
				switch (groupMode)
				{
					case enumSignalsGrouping.ByStrategy:
						// This counts rows of the given strategy, including rows the current
						// filter hides.
						count = dataTable.Select(string.Format("StrategyID = {0}", (int)key)).Length;
						break;
					default:
						break;
				}
			}
			return count;
		}

		//Вызывается при изменении выбранного элемента группировки
		public void GroupingValueChanging(object grouping, object value, bool final)
		{
			// While the choice is still in progress, only the selection is reset. The final choice
			// stores the value and refreshes the grid so CustomRowFilter runs again.
			if (!final)
			{
				//Сбрасываем выделение
				gridView.ClearSelection();
				return;
			}

			GroupingValue = value;

			gridView.ClearSelection();
			gridView.RefreshData();
		}
		
		#endregion
		
		/// <summary>
		/// Passes the current mode and value so the tabs match the filter. Worker events and the
		/// Grouping setter call it before RefreshControl.
		/// </summary>
		public void InitTabbedControl()
		{
			GroupingControl.InitTabbedControl(Grouping, GroupingValue);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components stays null in this designer code, so only base.Dispose does real work.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{			
			this.BaseTabControl = new DevExpress.XtraTab.XtraTabControl();
			this.tpMain = new DevExpress.XtraTab.XtraTabPage();
			this.BasePanel = new DevExpress.XtraEditors.PanelControl();
			this.gridControl = new GUI.ADGridControl();
			this.gridView = new GUI.ADGridView();
			this.gbStartegy = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this.StrategyName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.Portfolio = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.gbSecurity = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this.SymbolObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.NameMarketBoard = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.gbAction = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this.OrderTypeName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.ActionName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.gbSize = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this.OperationSize = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.OperationExecuted = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.gbResult = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this.OperationPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.OperationResult = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.gbParameters = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this.SignalPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.SignalTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.gbOrder = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this.OrderPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.CurrentPosition = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.MTS = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.Signal = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.StrategyID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.ActionID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.SID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.PSID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.filterPanel = new GUI.Controls.FilterPanel();
			((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BaseTabControl)).BeginInit();
			this.BaseTabControl.SuspendLayout();
			this.tpMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.BasePanel)).BeginInit();
			this.BasePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			this.SuspendLayout();
			// 
			// BaseTabControl
			// 
			this.BaseTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BaseTabControl.HeaderAutoFill = DevExpress.Utils.DefaultBoolean.False;
			this.BaseTabControl.Location = new System.Drawing.Point(0, 0);
			this.BaseTabControl.MultiLine = DevExpress.Utils.DefaultBoolean.True;
			this.BaseTabControl.Name = "BaseTabControl";
			this.BaseTabControl.SelectedTabPage = this.tpMain;
			this.BaseTabControl.Size = new System.Drawing.Size(844, 403);
			this.BaseTabControl.TabIndex = 28;
			this.BaseTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpMain});
			// 
			// tpMain
			// 
			this.tpMain.Controls.Add(this.BasePanel);
			this.tpMain.Name = "tpMain";
			this.tpMain.Size = new System.Drawing.Size(838, 375);
			this.tpMain.Text = "xtraTabPage1";
			// 
			// BasePanel
			// 
			this.BasePanel.Controls.Add(this.gridControl);
			this.BasePanel.Controls.Add(this.filterPanel);
			this.BasePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BasePanel.Location = new System.Drawing.Point(0, 0);
			this.BasePanel.Name = "BasePanel";
			this.BasePanel.Size = new System.Drawing.Size(838, 375);
			this.BasePanel.TabIndex = 33;
			// 
			// gridControl
			// 
			this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl.Location = new System.Drawing.Point(2, 32);
			this.gridControl.MainView = this.gridView;
			this.gridControl.Name = "gridControl";
			this.gridControl.Size = new System.Drawing.Size(834, 341);
			this.gridControl.TabIndex = 33;
			this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
			// 
			// gridView
			// 
			this.gridView.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gridView.Appearance.Row.BackColor = System.Drawing.Color.WhiteSmoke;
			this.gridView.Appearance.Row.BackColor2 = System.Drawing.Color.LightGray;
			this.gridView.Appearance.Row.ForeColor = System.Drawing.Color.Black;
			this.gridView.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gridView.Appearance.Row.Options.UseBackColor = true;
			this.gridView.Appearance.Row.Options.UseForeColor = true;
			this.gridView.Appearance.Row.Options.UseTextOptions = true;
			this.gridView.Appearance.Row.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
			this.gridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gbStartegy,
            this.gbSecurity,
            this.gbAction,
            this.gbSize,
            this.gbResult,
            this.gbParameters,
            this.gbOrder});
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.StrategyName,
            this.Portfolio,
            this.SymbolObject,
            this.NameMarketBoard,
            this.OrderTypeName,
            this.ActionName,
            this.OperationSize,
            this.OperationExecuted,
            this.OperationPrice,
            this.OperationResult,
            this.MTS,
            this.Signal,
            this.StrategyID,
            this.ActionID,
            this.SignalPrice,
            this.SignalTime,
            this.CurrentPosition,
            this.OrderPrice,
            this.SID,
            this.PSID});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.GroupFormat = "{1}";
            this.gridView.MinRowHeightCorrection = 0;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsBehavior.ReadOnly = true;
            this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView.OptionsNavigation.AutoFocusNewRow = true;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ColumnAutoWidth = true;
            this.gridView.OptionsView.ShowColumnHeaders = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.gridView.ShowHorizontalLine = false;
            // 
            // gbStartegy
            // 
            this.gbStartegy.Caption = "Стратегия\nСубсчёт";
            this.gbStartegy.Columns.Add(this.StrategyName);
            this.gbStartegy.Columns.Add(this.Portfolio);
            this.gbStartegy.Name = "gbStartegy";
            this.gbStartegy.RowCount = 2;
            this.gbStartegy.Width = 110;
            // 
            // StrategyName
            // 
            this.StrategyName.AppearanceCell.Options.UseTextOptions = true;
            this.StrategyName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.StrategyName.Caption = "StrategyName";
            this.StrategyName.Name = "StrategyName";
            this.StrategyName.RowCount = 3;
            this.StrategyName.Visible = true;
            this.StrategyName.Width = 110;
            // 
            // Portfolio
            // 
            this.Portfolio.AppearanceCell.Options.UseTextOptions = true;
            this.Portfolio.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Portfolio.Caption = "Portfolio";
            this.Portfolio.Name = "Portfolio";
            this.Portfolio.RowCount = 2;
            this.Portfolio.RowIndex = 1;
            this.Portfolio.Visible = true;
            this.Portfolio.Width = 110;
            // 
            // gbSecurity
            // 
            this.gbSecurity.AppearanceHeader.Options.UseTextOptions = true;
            this.gbSecurity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gbSecurity.Caption = "Инструмент\nРынок";
            this.gbSecurity.Columns.Add(this.SymbolObject);
            this.gbSecurity.Columns.Add(this.NameMarketBoard);
            this.gbSecurity.Name = "gbSecurity";
            this.gbSecurity.RowCount = 2;
            this.gbSecurity.Width = 75;
            // 
            // SymbolObject
            // 
            this.SymbolObject.AppearanceCell.Options.UseTextOptions = true;
            this.SymbolObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SymbolObject.Caption = "SymbolObject";
            this.SymbolObject.Name = "SymbolObject";
            this.SymbolObject.RowCount = 3;
            this.SymbolObject.Visible = true;
            // 
            // NameMarketBoard
            // 
            this.NameMarketBoard.AppearanceCell.Options.UseTextOptions = true;
            this.NameMarketBoard.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameMarketBoard.Caption = "Рынок";
            this.NameMarketBoard.Name = "NameMarketBoard";
            this.NameMarketBoard.RowCount = 2;
            this.NameMarketBoard.RowIndex = 1;
            this.NameMarketBoard.Visible = true;
            // 
            // gbAction
            // 
            this.gbAction.AppearanceHeader.Options.UseTextOptions = true;
            this.gbAction.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gbAction.Caption = "Операция\nСигнал";
            this.gbAction.Columns.Add(this.OrderTypeName);
            this.gbAction.Columns.Add(this.ActionName);
            this.gbAction.Name = "gbAction";
            this.gbAction.RowCount = 2;
            this.gbAction.Width = 78;
            // 
            // OrderTypeName
            // 
            this.OrderTypeName.AppearanceCell.Options.UseTextOptions = true;
            this.OrderTypeName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.OrderTypeName.Caption = "OrderTypeName";
            this.OrderTypeName.Name = "OrderTypeName";
            this.OrderTypeName.RowCount = 3;
            this.OrderTypeName.Visible = true;
            this.OrderTypeName.Width = 78;
            // 
            // ActionName
            // 
            this.ActionName.AppearanceCell.Options.UseTextOptions = true;
            this.ActionName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ActionName.Caption = "ActionName";
            this.ActionName.Name = "ActionName";
            this.ActionName.RowCount = 2;
            this.ActionName.RowIndex = 1;
            this.ActionName.Visible = true;
            this.ActionName.Width = 78;
            // 
            // gbSize
            // 
            this.gbSize.AppearanceHeader.Options.UseTextOptions = true;
            this.gbSize.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbSize.Caption = "Заявка\nИсполнено";
            this.gbSize.Columns.Add(this.OperationSize);
            this.gbSize.Columns.Add(this.OperationExecuted);
            this.gbSize.Name = "gbSize";
            this.gbSize.RowCount = 2;
            this.gbSize.Width = 126;
            // 
            // OperationSize
            // 
            this.OperationSize.AppearanceCell.Options.UseTextOptions = true;
            this.OperationSize.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OperationSize.Caption = "OperationSize";
            this.OperationSize.Name = "OperationSize";
            this.OperationSize.RowCount = 3;
            this.OperationSize.Visible = true;
            this.OperationSize.Width = 126;
            // 
            // OperationExecuted
            // 
            this.OperationExecuted.AppearanceCell.Options.UseTextOptions = true;
            this.OperationExecuted.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OperationExecuted.Caption = "OperationExecuted";
            this.OperationExecuted.Name = "OperationExecuted";
            this.OperationExecuted.RowCount = 2;
            this.OperationExecuted.RowIndex = 1;
            this.OperationExecuted.Visible = true;
            this.OperationExecuted.Width = 126;
            // 
            // gbResult
            // 
            this.gbResult.AppearanceHeader.Options.UseTextOptions = true;
            this.gbResult.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbResult.Caption = "Цена исполнения\nРезультат";
            this.gbResult.Columns.Add(this.OperationPrice);
            this.gbResult.Columns.Add(this.OperationResult);
            this.gbResult.Name = "gbResult";
            this.gbResult.RowCount = 2;
            this.gbResult.Width = 121;
            // 
            // OperationPrice
            // 
            this.OperationPrice.AppearanceCell.Options.UseTextOptions = true;
            this.OperationPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OperationPrice.Caption = "OperationPrice";
            this.OperationPrice.Name = "OperationPrice";
            this.OperationPrice.RowCount = 3;
            this.OperationPrice.Visible = true;
            this.OperationPrice.Width = 121;
            // 
            // OperationResult
            // 
            this.OperationResult.AppearanceCell.Options.UseTextOptions = true;
            this.OperationResult.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OperationResult.Caption = "OperationResult";
            this.OperationResult.Name = "OperationResult";
            this.OperationResult.RowCount = 2;
            this.OperationResult.RowIndex = 1;
            this.OperationResult.Visible = true;
            this.OperationResult.Width = 121;
            // 
            // gbParameters
            // 
            this.gbParameters.AppearanceHeader.Options.UseTextOptions = true;
            this.gbParameters.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbParameters.Caption = "Цена сигнала\nВремя сигнала";
            this.gbParameters.Columns.Add(this.SignalPrice);
            this.gbParameters.Columns.Add(this.SignalTime);
            this.gbParameters.Name = "gbParameters";
            this.gbParameters.RowCount = 2;
            this.gbParameters.Width = 88;
            // 
            // SignalPrice
            // 
            this.SignalPrice.AppearanceCell.Options.UseTextOptions = true;
            this.SignalPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SignalPrice.Caption = "SignalPrice";
            this.SignalPrice.Name = "SignalPrice";
            this.SignalPrice.RowCount = 3;
            this.SignalPrice.Visible = true;
            this.SignalPrice.Width = 88;
            // 
            // SignalTime
            // 
            this.SignalTime.AppearanceCell.Options.UseTextOptions = true;
            this.SignalTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SignalTime.Caption = "SignalTime";
            this.SignalTime.Name = "SignalTime";
            this.SignalTime.RowCount = 2;
            this.SignalTime.RowIndex = 1;
            this.SignalTime.Visible = true;
            this.SignalTime.Width = 88;
            // 
            // gbOrder
            // 
            this.gbOrder.AppearanceHeader.Options.UseTextOptions = true;
            this.gbOrder.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbOrder.Caption = "Цена заявки\nПозиция";
            this.gbOrder.Columns.Add(this.OrderPrice);
            this.gbOrder.Columns.Add(this.CurrentPosition);
            this.gbOrder.Name = "gbOrder";
            this.gbOrder.RowCount = 2;
            this.gbOrder.Width = 87;
            // 
            // OrderPrice
            // 
            this.OrderPrice.AppearanceCell.Options.UseTextOptions = true;
            this.OrderPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OrderPrice.Caption = "OrderPrice";
            this.OrderPrice.Name = "OrderPrice";
            this.OrderPrice.RowCount = 3;
            this.OrderPrice.Visible = true;
            this.OrderPrice.Width = 87;
            // 
            // CurrentPosition
            // 
            this.CurrentPosition.AppearanceCell.Options.UseTextOptions = true;
            this.CurrentPosition.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.CurrentPosition.Caption = "CurrentPosition";
            this.CurrentPosition.Name = "CurrentPosition";
            this.CurrentPosition.RowCount = 2;
            this.CurrentPosition.RowIndex = 1;
            this.CurrentPosition.Visible = true;
            this.CurrentPosition.Width = 87;
            // 
            // MTS
            // 
            this.MTS.Caption = "MTS";
            this.MTS.Name = "MTS";
            this.MTS.Visible = true;
            // 
            // Signal
            // 
            this.Signal.Caption = "Signal";
            this.Signal.Name = "Signal";
            this.Signal.Visible = true;
            // 
            // StrategyID
            // 
            this.StrategyID.Caption = "StrategyID";
            this.StrategyID.Name = "StrategyID";
            this.StrategyID.Visible = true;
            // 
            // ActionID
            // 
            this.ActionID.Caption = "ActionID";
            this.ActionID.Name = "ActionID";
            this.ActionID.Visible = true;
            // 
            // SID
            // 
            this.SID.AppearanceCell.Options.UseTextOptions = true;
            this.SID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SID.AppearanceHeader.Options.UseTextOptions = true;
            this.SID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SID.Caption = "SID";
            this.SID.Name = "SID";
            this.SID.RowCount = 3;
            // 
            // PSID
            // 
            this.PSID.AppearanceCell.Options.UseTextOptions = true;
            this.PSID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PSID.AppearanceHeader.Options.UseTextOptions = true;
            this.PSID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PSID.Caption = "PSID";
            this.PSID.Name = "PSID";
            this.PSID.RowCount = 2;
            this.PSID.RowIndex = 1;
            // 
            // filterPanel
            // 
            this.filterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.filterPanel.Location = new System.Drawing.Point(2, 2);
            this.filterPanel.Name = "filterPanel";
            this.filterPanel.Size = new System.Drawing.Size(834, 30);
            this.filterPanel.TabIndex = 32;
            this.filterPanel.Visible = false;
            // 
            // SignalsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BaseTabControl);
            this.Name = "SignalsControl";
            this.Size = new System.Drawing.Size(844, 403);
            this.Controls.SetChildIndex(this.BaseTabControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BaseTabControl)).EndInit();
            this.BaseTabControl.ResumeLayout(false);
            this.tpMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.BasePanel)).EndInit();
            this.BasePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Checked for null in Dispose.
		/// </summary>
		System.ComponentModel.IContainer components = null;
		XtraTabControl BaseTabControl;
		XtraTabPage tpMain;
		PanelControl BasePanel;
		/// <summary>
		/// Internal, so other classes in the same assembly can reach the grid and its view
		/// directly.
		/// </summary>
		internal ADGridControl gridControl;
		internal ADGridView gridView;
		GridBand gbStartegy;
		GridBand gbSecurity;
		GridBand gbAction;
		GridBand gbSize;
		GridBand gbResult;
		GridBand gbParameters;
		GridBand gbOrder;
		BandedGridColumn StrategyName;
		BandedGridColumn Portfolio;
		BandedGridColumn SymbolObject;
		BandedGridColumn NameMarketBoard;
		BandedGridColumn OrderTypeName;
		BandedGridColumn ActionName;
		BandedGridColumn OperationSize;
		BandedGridColumn OperationExecuted;
		BandedGridColumn OperationPrice;
		BandedGridColumn OperationResult;
		BandedGridColumn SignalPrice;
		BandedGridColumn SignalTime;
		BandedGridColumn OrderPrice;
		BandedGridColumn CurrentPosition;
		/// <summary>
		/// These four columns belong to no band, so the banded layout does not place them among the
		/// two-row band cells.
		/// </summary>
		BandedGridColumn MTS;
		/// <summary>
		/// The matching data column holds the SignalPoint object itself, which CustomRowFilter
		/// reads from dataTable.
		/// </summary>
		BandedGridColumn Signal;
		BandedGridColumn StrategyID;
		BandedGridColumn ActionID;
		FilterPanel filterPanel;
		/// <summary>
		/// SID and PSID have no Visible setting in the designer code above. UpdateData matches rows
		/// on the "SID" data field.
		/// </summary>
		BandedGridColumn SID;
		BandedGridColumn PSID;
	}
}
