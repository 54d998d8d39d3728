/*
 * Shows the strategy library as a read-only, two-row banded grid bound to a DataTable whose
 * primary key is StrategyID. Bottom buttons and a context menu let the user create, edit, test or
 * compile, optimize, delete and launch strategies. UpdateData reconciles the table with a given
 * strategy list under a lock, then restores focus and selection. The selected row then drives
 * EnableButtons through gridView_DataRowSelectedEx. Actions read their target through
 * GetSelectedStrategy, directly or through the TestRunner callback, and most successful changes
 * end by passing ScriptLibrary.GetLoadedStrategies to Engine.Instance.UpdateLibraries. Custom
 * drawing gives the in-row buttons their captions and the compiled and blocked columns their
 * images, and a paste popup turns clipboard text into robot parameters for a test run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid.Events;

using SELRABEX.Common.Helpers;
using Core;
using Core.Classes;
using GUI.MAT.Helper;
using GUI.Services;
using MTS;
using MTS.Parameters;
using TA.Script;

namespace GUI.MAT
{
    /// <summary>
    /// Библиотека стратегий
    /// </summary>
    public class StrategiesLibrary : TwoRowsControl, IStrategiesControl, IHotkeyReceiver
    {
        /// <summary>
        /// Backing field of the AddImage property; it stays null until that getter first runs.
        /// </summary>
        private static Image addImage;
        /// <summary>
        /// Backing field of the BlockedImage property, filled the same lazy way from
        /// ProjectResources.edUnlocked.
        /// </summary>
        private static Image blockedImage;
        /// <summary>
        /// Holds ScriptsManager.Instance, assigned once in the constructor.
        /// </summary>
        private readonly IScriptLibrary _library;
        /// <summary>
        /// Context-menu items created in AddButtonsActionsToPopup. EnableButtons retitles bbTest
        /// and shows or hides bbOptimize and bbCreate, so these items track the bottom buttons.
        /// </summary>
        private BarButtonItem bbNewStrategy;
        private BarButtonItem bbTest;
        private BarButtonItem bbOptimize;
        private BarButtonItem bbCreate;
        /// <summary>
        /// Created in the constructor and shared by the bottom buttons, the context menu and the
        /// paste popup. The buttons and menu call it with null arguments, while the paste popup
        /// passes parsed parameters.
        /// </summary>
        private readonly TestRunner testRunner;
        /// <summary>
        /// Skin highlight colour and regular-weight font, both set in ddbPaste_ShowDropDownControl
        /// and read by the two propertyGridControl custom-draw handlers. They keep their default
        /// values until the popup first opens.
        /// </summary>
        private Color textColor;
        private Font textFont;

        #region Dispose
        /// <summary>
        /// While a test runs, the grid and the four bottom buttons are disabled so the selection
        /// the runner reads cannot change. Passing false enables all of them again.
        /// </summary>
        public void EnableProgress(bool testing, bool optimizing)
        {
            gridControl.Enabled = !testing;
            _launchStrategyButton.Enabled = !testing;
            _testStrategyButton.Enabled = !testing;
            _optimizeStrategyButton.Enabled = !testing;
            _newStrategyButton.Enabled = !testing;
        }

        #endregion

        #region Init
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="parent">Родительская форма</param>
        public StrategiesLibrary(BaseForm parent)
            : base(parent)
        {
            // Must run first, because every designer field used below (grid, view, columns,
            // buttons) is null until it does.
            InitializeComponent();

            // The runner gets a callback to the current grid selection rather than a fixed
            // strategy. Its actions therefore work on whichever row is selected when they run.
            testRunner = new TestRunner(parent, GetSelectedStrategy);
            SiteTorlafenScriptManager saScriptManager = SiteTorlafenScriptManager.Instance;
            ReadyRobotManager rrManager = ReadyRobotManager.Instance;
            _library = ScriptsManager.Instance;

            // Hands the grid to the base class through its GridControl property before the table
            // is generated and bound.
            GridControl = gridControl;
            ((ADGridView)gridControl.MainView).BandView = true;

            Type = FormType.StrategiesLibrary;

            // Code below indexes DataRows both by grid column Name (dr[Strategy.Name]) and by
            // ColumnHandle (dr[StrategyID.ColumnHandle]). The generated columns must therefore
            // carry the grid column names and also sit at the ordinals matching the grid's
            // handles.
            dataTable = gridControl.GenerateDataTable(typeof(MTSItem), DataTableFields.ByName);
            // StrategyID is the primary key, so Rows.Find in UpdateData can look rows up by
            // MTSItem.Name. That column must hold the strategy Name for rows to match.
            DataColumn[] primaryKey = { dataTable.Columns["StrategyID"] };
            dataTable.PrimaryKey = primaryKey;
            this.gridControl.DataSource = this.dataTable;

            this.Disposed += new EventHandler(StrategiesLibrary_Disposed);

            // Registers the three action columns and two status columns with the base class.
            // ButtonIsVisible, DrawDetailsForButton, GetText and GridCellClicked compare against
            // these same column objects.
            ColumnsInUse.Add(ControlEdit);
            ColumnsInUse.Add(ControlTest);
            ColumnsInUse.Add(ControlOptimize);
            ColumnsInUse.Add(IsCompiled);
            ColumnsInUse.Add(IsBlocked);
            // Maps each status column to its painter, so IsCompiled and IsBlocked show images
            // instead of text. GetText returns an empty string for the same two columns.
            DrawButtonsForColumns.Add(IsCompiled, DrawCompiled);
            DrawButtonsForColumns.Add(IsBlocked, DrawBlocked);

            // These handlers are attached in code rather than in the designer: the delete menu
            // item, per-popup enabling, engine subscription on grid load, and selection tracking
            // that feeds EnableButtons.
            bbiKillStrategy.ItemClick += bbiKillStrategy_ItemClick;
            popupMenuBase.BeforePopup += popupMenuBase_BeforePopup;
            this.gridControl.Load += this.gridControl_Load;
            gridView.DataRowSelectedEx += this.gridView_DataRowSelectedEx;
            this.gridView.RowClick += gridView_RowClick;

            // Buttons start disabled until a compiled strategy is selected.
            EnableButtons(false);
            // Turns off the two-row control's horizontal separator, matching ShowHorizontalLines =
            // False set on gridView in the designer.
            ShowHorizontalLine = false;

            // Casts the base ControlSettings to TwoRowsControlHelper to reset both rows to the
            // default colour and font. The view is then converted to the two-row layout and its
            // band names are refreshed.
            var cs = ((TwoRowsControlHelper)((ITwoRowsControl)this).ControlSettings);
            cs.ApplyFirstRowDefaultColor(true);
            cs.ApplyFirstRowDefaultFont(true);

            cs.ApplySecondRowDefaultColor(true);
            cs.ApplySecondRowDefaultFont(true);
            gridView.ConvertForTwoRowsView(true);
            gridView.UpdateBandNames();

            // Show strategy properties
            bbiRobotEdit.ItemClick += (sender, args) =>
            {
                // sbEdit_Click returns quietly when no row is selected, so this menu item does
                // nothing without a selection.
                this.sbEdit_Click();
            };

            // Caption buttons are wired only when the control is hosted in a form.
            if (parent != null)
            {
                parent.FormCaptionButtonPressed += baseForm_FormCaptionButtonPressed;
            }
        }

        protected override IEnumerable<DataColumn> GetNotExportingColumns()
        {
            // The Description column is left out of exports.
            return dataTable.Columns.OfType<DataColumn>().Where(x => x.ColumnName == "Description");
        }

        /// <summary>
        /// Only the designer container is released here. The engine unsubscribe runs in
        /// StrategiesLibrary_Disposed, which handles the Disposed event raised during base
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Returns the same DataTable instance the grid is bound to, not a copy.
        /// </summary>
        public DataTable Table
        {
            get
            {
                return dataTable;
            }

        }

        #region Update table
        /// <summary>
        /// Rebuilds the table from the given strategies while keeping the grid focus. Rows whose
        /// StrategyID matches no strategy Name are removed, existing rows are updated in place, and
        /// missing ones are added. The lock guards the table against concurrent callers.
        /// </summary>
        public void UpdateData(IEnumerable<MTSItem> strategies)
        {
            // toRemove collects rows whose StrategyID matches no strategy Name. currentRow is the
            // focused row before the change. firstAddedRow is the first row this call creates, in
            // StrategyName order.
            List<DataRow> toRemove = new List<DataRow>();
            DataRow currentRow = null;
            DataRow firstAddedRow = null;
            //
            // Данные библиотеки важны при измененнии в отдельном потоке
            //
            lock (locker)
            {
                // Load mode suspends notifications and index upkeep during the bulk change.
                // EndLoadData in the finally block turns them back on.
                dataTable.BeginLoadData();

                try
                {
                    // Read before any row is removed. If this row is removed later, Rows.IndexOf
                    // returns -1 for it in the finally block.
                    currentRow = gridView.GetFocusedDataRow();
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        // Assumed stale until some strategy's Name equals this row's StrategyID.
                        bool removingRequired = true;

                        foreach (MTSItem strategy in strategies)
                        {

                            // Each row is checked against every strategy, so the cost is rows ×
                            // strategies.
                            if ((string) (dataRow[StrategyID.ColumnHandle]) == strategy.Name)
                            {
                                removingRequired = false;
                                break;
                            }
                            
                        }

                        // For example, with rows A, B, C and strategies A, C, D, only row B finds
                        // no match and is queued here, and D is added by the loop below.
                        if (removingRequired)
                            toRemove.Add(dataRow);

                    }

                    // Rows are removed only after the scan, because removing from dataTable.Rows
                    // inside the foreach would throw InvalidOperationException.
                    foreach (DataRow dataRow in toRemove)
                    {
                        dataTable.Rows.Remove(dataRow);
                    }

                    // Sorting by StrategyName makes firstAddedRow the alphabetically first new
                    // strategy. That row receives focus.
                    foreach (MTSItem item in strategies
                        .OrderBy(s => s.StrategyName))
                    {
                        // Rows.Find searches the StrategyID primary key set in the constructor. A
                        // null result means the strategy is new to the table.
                        DataRow dataRow = dataTable.Rows.Find(item.Name);

                        if (dataRow == null)
                        {
                            dataRow = dataTable.NewRow();
                            // The row is filled before Rows.Add, so it enters the table already
                            // complete.
                            Engine.UpdateRowFromEntity(dataRow, item);
                            dataTable.Rows.Add(dataRow);
                            if (firstAddedRow == null)
                            {
                                firstAddedRow = dataRow;
                            }
                        }
                        else
                        {
                            // Existing rows are refreshed in place and keep the same DataRow
                            // object, so currentRow still points at a row in the table.
                            Engine.UpdateRowFromEntity(dataRow, item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and not rethrown. The finally block still ends load mode
                    // and restores focus.
                    LogFileManager.AddError("UpdateData", ex, "error");
                }
                finally
                {
                    dataTable.EndLoadData();
                    // When nothing was added, focus goes back to the row that was focused before
                    // the update.
                    if (firstAddedRow == null)
                    {
                        firstAddedRow = currentRow;
                    }
                    if (firstAddedRow != null)
                    {
                        // IndexOf returns -1 when the previously focused row was removed by this
                        // update.
                        int indexOfAddedRow = dataTable.Rows.IndexOf(firstAddedRow);

                        // The view's own focused index is used only when the target row is gone
                        // and the view still reports a focus. For example, if the focused row was
                        // deleted, IndexOf gives -1, and a FoucusedRowEx of 3 makes index 3 the
                        // target.
                        if (indexOfAddedRow < 0 && gridView.FoucusedRowEx >= 0)
                        {
                            indexOfAddedRow = gridView.FoucusedRowEx; // Restore focus after filter change
                        }

                        // A negative index at this point leaves focus, selection and button state
                        // as they were.
                        if (indexOfAddedRow >= 0)
                        {
                            // Grid row handles differ from data-table indexes once the view is
                            // sorted or filtered, so the index is converted first.
                            int rowHandle = gridView.DataController.GetControllerRow(indexOfAddedRow);

                            // Both focus and selection are set, because GetSelectedStrategy reads
                            // the selection, not the focused row.
                            gridView.FocusedRowHandle = rowHandle;
                            gridView.SelectRow(rowHandle);

                            if (gridView.IsRowVisible(rowHandle) != RowVisibleState.Visible)
                            {
                                gridView.MakeRowVisible(rowHandle, true);
                            }
                            // Button state follows the focused row, or firstAddedRow if it is
                            // still in the table.
                            if (dataTable.AsEnumerable().Any(row => row == firstAddedRow))
                            {
                                gridView_DataRowSelectedEx(firstAddedRow);
                            }
                            else if (gridView.GetFocusedDataRow()!=null)
                            {
                                gridView_DataRowSelectedEx(gridView.GetFocusedDataRow());
                            }
                            gridView.FoucusedRowChangedOutside();
                        }
                    }
                }
            }
            
        }

        #endregion

        /// <summary>
        /// Passes the row from GetSelectedRow through the same path as DataRowSelectedEx, so a
        /// click also refreshes the button state.
        /// </summary>
        private void gridView_RowClick(object sender, RowClickEventArgs e)
        {
            gridView_DataRowSelectedEx(GetSelectedRow());
        }

        /// <summary>
        /// The Strategy cell holds the MTSItem object itself, so IsCompiled is read from that
        /// object rather than from a table column.
        /// </summary>
        private void gridView_DataRowSelectedEx(DataRow dr)
        {
            // Buttons are enabled only for a compiled strategy. An empty cell or a non-compiled
            // one switches the test button to compile mode.
            if ((dr[Strategy.Name] as MTSItem) != null)
                EnableButtons(((MTSItem)dr[Strategy.Name]).IsCompiled);
            else
                EnableButtons(false);
        }

        /// <summary>
        /// After the base refresh, OnCalcColumnBestWidth is attached to the view again.
        /// </summary>
        public override void RefreshControlAfterConfig()
        {
            base.RefreshControlAfterConfig();
            gridView.OnCalcColumnBestWidth = this.OnCalcColumnBestWidth;
        }

        /// <summary>
        /// Offers the main preference modules (focused row, grid lines, background, font) plus the
        /// standard Columns page.
        /// </summary>
        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new PreferencesItem[]
            {
                PreferencesItem.Main(
                    new FocusedRowModule(),
                    new MainGridLinesModule(),
                    new MainBackgroundModule(true),
                    new MainFontModule(true, true)),
                PreferencesItem.Columns
            };
        }

        private void baseForm_FormCaptionButtonPressed(ADCaptionButton button)
        {
            switch (button.Action.Action)
            {
                // Marks the grouping button checked and computes a screen point just below it,
                // offset from the parent form's location.
                case ToolBarAction.GroupingOnOff:
                    button.Checked = true;
                    var point = ParentForm.Location;
                    point.X += button.ButtonRectangle.X;
                    point.Y += button.ButtonRectangle.Bottom;
                    break;
                case ToolBarAction.BestFitColumns:
                    this.gridView.BestFitColumns();
                    break;
                // The Update caption button and the "Скачать из базы" menu item both end in
                // RunUpdateStrategies.
                case ToolBarAction.Update:
                    RunUpdateStrategies();
                    break;
            }
        }

        /// <summary>
        /// Builds one update view opened on its strategy tab, with one presenter for indicators and
        /// one for strategies over that same view. A combined presenter then shows the view as a
        /// dialog.
        /// </summary>
        private void RunUpdateStrategies()
        {
            var front = new UpdateIndicatorsAndStrategies();
            front.SetActiveStrategyTab();
            var indicatorPresentor = new UpdateIndicatorsPresenter(front);
            var strategyPresentor = new UpdateStrategiesPresenter(front);
            var updateAllPresenter = new UpdateIndicatorsAndStrategiesPresenter(indicatorPresentor, strategyPresentor);
            updateAllPresenter.ViewShowDialog(null, true);
        }

        /// <summary>
        /// Выбор отображаемых на текущей строке кнопок
        /// </summary>
        /// <param name="button">Кнопка</param>
        /// <param name="row">Строка</param>
        /// <returns>true - кнопка отображается</returns>
        protected override bool ButtonIsVisible(BandedGridColumn button, int row)
        {
            // For example, with 5 rows, row 7 fails the bounds check, strategy stays null, and
            // only ControlEdit is reported visible.
            MTSItem strategy = null;

            // Bounds check on the row index. The edit button is always shown; the other buttons
            // appear only when the row holds a strategy object.
            if ((row > -1) && (dataTable.Rows.Count > row))
                strategy = GetCell(row, Strategy.ColumnHandle)
                    as MTSItem;

            return (button == ControlEdit) ||
                (strategy != null);
        }

        /// <summary>
        /// Does nothing when no row is selected. Cancel is the default button, so pressing Enter in
        /// the dialog keeps the strategy. Any exception from the removal or the reload is logged
        /// and not shown to the user.
        /// </summary>
        public void KillStrategy()
        {         
            try
            {
                var strategy = GetSelectedStrategy();
                if (strategy != null)
                {
                    // уточняем о необходимости удаления
                    string messageText = $"Вы уверены, что хотите удалить стратегию {strategy.Name}?";
                    const string messageCaption = "Внимание";

                    DialogResult dialogResult = XtraMessageBox.Show(this, messageText, messageCaption, MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

                    if (dialogResult != DialogResult.OK)
                        return;

                    // After removal, the engine receives the reloaded strategy list.
                    ScriptLibrary.RemoveScript(ScriptedCodeType.Strategy, strategy.Name, false);
                    Engine.Instance.UpdateLibraries(ScriptLibrary.GetLoadedStrategies(false));
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Kill strategy in library", ex, "error");
            }
        }

        void bbiKillStrategy_ItemClick(object sender, ItemClickEventArgs e)
        {
            KillStrategy();
        }

        /// <summary>
        /// text starts as null, so a path that leaves it unset still satisfies the out parameter.
        /// </summary>
        public override bool GetText(GridColumn column, int rowHandle, out string text)
        {
            text = null;
            // Both columns are drawn as images by DrawCompiled and DrawBlocked, so they get no
            // text.
            if ((column == IsCompiled) || (column == IsBlocked))
            {
                text = "";
                return true;
            }
            // Line breaks are flattened so the description fits one cell line: "a\r\nb" shows as
            // "a b". A null or non-string value leaves text null, and the method still returns
            // true.
            if (column == Description)
            {
                string description = gridView.GetRowCellValue(rowHandle, this.Description) as string;
                if (description != null)
                    text = description.Replace("\r\n", " ");
                return true;
            }
            return base.GetText(column, rowHandle, out text);
        }

        /// <summary>
        /// Прорисовка кнопок для строки
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="bitmap">Рисунок</param>
        /// <param name="buttonRect">Координаты кнопки</param>
        /// <param name="column">Колонка, на которой отображается кнопка</param>
        /// <param name="buttonNum">Номер кнопки в строке</param>
        /// <param name="focused">Фокус - на ячейке</param>
        /// <param name="pressed">Кнопка нажата</param>
        /// <param name="row">Строка</param>
        /// <param name="color">Цвета</param>
        protected override void DrawDetailsForButton(Graphics g, Bitmap bitmap, Rectangle buttonRect, GridColumn column, int buttonNum, bool focused, bool pressed, DataRow row, Color color)
        {
            // A new bold Arial font at the second-row size is created on each call and disposed at
            // the end of the method.
            Font font = new Font("Arial", SecondRowFontSize, FontStyle.Bold);

            // Captions are laid out over the whole bitmap, shifted down 1 px, and aligned by
            // formatButtons.
            RectangleF rectangle = new RectangleF(0, 1, bitmap.Width, bitmap.Height);
            string caption = "";
            MTSItem strategy = row[Strategy.Name] as MTSItem;
            // "..." is always drawn. "T" and "O" appear only for compiled strategies. A pressed
            // button is drawn in red.
            if (column == ControlEdit)
                caption = "...";
            if ((column == ControlTest) && (strategy != null && strategy.IsCompiled))
                caption = "T";
            if ((column == ControlOptimize) && (strategy != null && strategy.IsCompiled))
                caption = "O";
            // Nothing is drawn when no caption applies; for example, ControlTest on a non-compiled
            // strategy leaves an empty bitmap.
            if (caption != "") g.DrawString(caption, font, Brushes[pressed ? Color.Red : color], rectangle, formatButtons);
            font.Dispose();
        }

        /// <summary>
        /// Only the Update toolbar action is offered, which is the action
        /// baseForm_FormCaptionButtonPressed maps to RunUpdateStrategies.
        /// </summary>
        public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            return new List<ToolBarActionAndData> { new ToolBarActionAndData(ToolBarAction.Update, null, AdSubMenus.asmUnused)};
        }

        #region Handlers

        private void gridControl_Load(object sender, EventArgs e)
        {
            // Костыль, так как отрабатывает без вызова апдейта окошка, и актуализации данных в таблице
            gridView.OptionsView.ShowColumnHeaders = !gridView.OptionsView.ShowColumnHeaders;
            gridView.OptionsView.ShowColumnHeaders = !gridView.OptionsView.ShowColumnHeaders;
            // The library registers with the engine only once the grid has loaded. It unregisters
            // in StrategiesLibrary_Disposed.
            Engine.Instance.SubscribeLibrary(this);
        }

        /// <summary>
        /// Обработчик щелчка мыши на ячейке
        /// </summary>
        /// <param name="rowHandle">Хэндл строки</param>
        /// <param name="column">Колонка</param>
        protected override void GridCellClicked(int rowHandle, GridColumn column)
        {
            // Only the edit column acts on a click here. Clicks on other cells, including
            // ControlTest and ControlOptimize, do nothing in this method.
            MTSItem item = GetCell(rowHandle, Strategy.ColumnHandle) as MTSItem;
            // Сначала проверяем нажатие на кнопку редактирования
            if ((item != null) && (column == ControlEdit))
                EditStrategy(item);
        }

        private void StrategiesLibrary_Disposed(object sender, EventArgs e)
        {
            Engine.Instance.UnsubscribeLibraries(this);
        }

        private void EnableButtons(bool enabled)
        {
            if (enabled)
            {
                // For a non-compiled strategy the same button and menu item read "Компилировать".
                // They keep the same click handler.
                _testStrategyButton.Text = "Тестировать";
                if (bbTest != null) bbTest.Caption = "Тестировать";
            }
            else
            {
                _testStrategyButton.Text = "Компилировать";
                if (bbTest != null) bbTest.Caption = "Компилировать";
            }
            // The test button is not toggled here, so compiling stays reachable for a non-compiled
            // strategy. Only launch and optimize are enabled or disabled.
            _launchStrategyButton.Enabled = enabled;
            _optimizeStrategyButton.Enabled = enabled;

            // In the context menu, the optimize and create items are hidden rather than disabled
            // when the strategy is not compiled.
            SetBbVisibility(bbOptimize, enabled);
            SetBbVisibility(bbCreate, enabled);
        }

        private void SetBbVisibility(BarButtonItem bbi, bool enabled)
        {
            // The menu items are null until InitPopupMenu creates them, and EnableButtons already
            // runs in the constructor.
            if (bbi != null)
            {
                bbi.Visibility = enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// A change of main font or colour repaints the whole control through RefreshControl.
        /// </summary>
        protected override void OnSetMainFontColor()
        {
            RefreshControl(); 
        }

        #endregion


        #region Buttons

        private void sbEdit_Click()
        {
            var mtsItem = GetSelectedStrategy();
            if (mtsItem == null)
                return;
            EditStrategy(mtsItem);
        }

        private MTSItem GetSelectedStrategy()
        {
            // MultiSelect is on, but only the first selected row is used.
            if (gridView.SelectedRowsCount == 0)
                return null;

            // With several rows selected, this takes the first handle returned by GetSelectedRows.
            int rowHandle = gridView.GetSelectedRows()[0];
            // GetRow yields a DataRowView for table-bound rows. For any other object the cast
            // gives null, and the method returns null.
            var dataRowView = gridView.GetRow(rowHandle) as DataRowView;

            return dataRowView?.Row[Strategy.Name] as MTSItem;
        }

        /// <summary>
        /// The library is reloaded only when the editor closes with OK. Cancelling leaves the
        /// engine's list untouched, although RefreshMTS has already run.
        /// </summary>
        public void EditStrategy(MTSItem mts)
        {
            // Without a host form no editor can open.
            if (BaseForm == null)
                return;
            // The strategy is refreshed before it opens in the editor.
            ScriptCompiler.RefreshMTS(mts);
            if (GUI.Charting.ChartManager.Instance.StrategyEditor.Run(BaseForm, mts, false) == DialogResult.OK)
                Engine.Instance.UpdateLibraries(ScriptLibrary.GetLoadedStrategies(true));
        }

        public void CreateStrategy()
        {
            if (BaseForm == null)
                return;
            // A null strategy with true opens the editor for a new strategy; the libraries get the
            // strategy it built.
            if (GUI.Charting.ChartManager.Instance.StrategyEditor.Run(BaseForm, null, true) == DialogResult.OK)
                Engine.Instance.UpdateLibraries(ScriptLibrary.GetLoadedStrategies(true));
        }

        #endregion

        /// <summary>
        /// Загрузчик картинки для кнопки "Скомпилирован"
        /// </summary>
        public static Image AddImage
        {
            get
            {
                // Loaded on first use and shared by all instances, since the field is static.
                if (addImage == null)
                    addImage = ProjectResources.edAdd;
                return addImage;
            }
        }
        /// <summary>
        /// Reads the MTSItem from the Strategy column by handle and draws the add image only when
        /// it is compiled.
        /// </summary>
        private void DrawCompiled(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DataRow row = gridView.GetDataRow(e.RowHandle);
            if (row !=  null)
            {
                
                MTSItem strategy = row[Strategy.ColumnHandle] as MTSItem;
                if ((strategy != null)&&(strategy.IsCompiled))
                {
                    // The cell is widened by CellPaddingRight, which the designer sets to 0.
                    r.Width = r.Width + gridView.CellPaddingRight;
                    Rectangle r1 = r;
                    // The image is inset 3 px at the top and 1 px at the bottom. For example, a
                    // cell at Y = 40 with height 20 draws at Y = 43 with height 16.
                    r1.Y = r1.Y + 3;
                    r1.Height = r1.Height - 4;
                    ADUtils.DrawImage(r1, AddImage, e.Graphics);  
                }
            }
            // Handled is set even when nothing is drawn, so the default cell text never appears.
            e.Handled = true;
        }

        /// <summary>
        /// Загрузчик картинки для кнопки "Заблокирован"
        /// </summary>
        public static Image BlockedImage
        {
            get
            {
                if (blockedImage == null)
                    blockedImage = ProjectResources.edUnlocked;
                return blockedImage;
            }
        }
        private void DrawBlocked(RowCellCustomDrawEventArgs e, Rectangle r)
        {
            DataRow row = gridView.GetDataRow(e.RowHandle);
            if (row == null)
                return;
            // The IsBlocked cell must hold a bool, since the cast throws on DBNull. The unlocked
            // image is drawn only when the value is false.
            bool isCompiled = (bool)row[IsBlocked.ColumnHandle];
            if (!isCompiled)
            {
                // Uses the same geometry as DrawCompiled: the cell is widened by CellPaddingRight
                // and inset 3 px at the top and 1 px at the bottom.
                r.Width = r.Width + gridView.CellPaddingRight;
                Rectangle r1 = r;
                r1.Y = r1.Y + 3;
                r1.Height = r1.Height - 4;
                ADUtils.DrawImage(r1, BlockedImage, e.Graphics);
            }
            e.Handled = true;
        }


        #region Popup

        private void _newStrategyButton_Click(object sender, EventArgs e)
        {
            CreateStrategy();
        }

        private void _testStrategyButton_Click(object sender, EventArgs e)
        {
            TestOrCompile();
        }

        /// <summary>
        /// Тестировать, or Компилировать for a strategy that is not compiled: it is built as the
        /// editor's Компилировать builds it, and its errors are shown when it does not build.
        /// </summary>
        private void TestOrCompile()
        {
            var item = GetSelectedStrategy();
            var binary = item?.Binary as TorlafenScriptStrategy;
            // Hands over to the runner's test whenever there is nothing to compile here: no
            // selection, a strategy that is already compiled, or a Binary that is not a
            // TorlafenScriptStrategy.
            if (item == null || item.IsCompiled || binary == null)
            {
                testRunner.RunTest(null, true, null);
                return;
            }
            IList<System.CodeDom.Compiler.CompilerError> errors = null;
            // Errors arrive only through the callback. Success is judged afterwards by whether
            // binary.Assembly was set, not by whether the error list is empty.
            ScriptCompiler.BuildAndSave(binary, null, e => errors = e);
            if (binary.Assembly == null)
            {
                var lines = (errors ?? new List<System.CodeDom.Compiler.CompilerError>()).Select(e => string.Format("({0}) {1}", e.Line, e.ErrorText));
                XtraMessageBox.Show(this, string.Format("Стратегия {0} не скомпилирована.\n{1}", item.Name, string.Join("\n", lines)), "Стратегия",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // After a successful build, the item is refreshed and the library reloaded. The
            // buttons then switch to test mode if IsCompiled now holds.
            ScriptCompiler.RefreshMTS(item);
            Engine.Instance.UpdateLibraries(ScriptLibrary.GetLoadedStrategies(true));
            EnableButtons(item.IsCompiled);
        }

        private void _optimizeStrategyButton_Click(object sender, EventArgs e)
        {
            testRunner.RunStrategyOptimization(null);
        }

        private void _launchStrategyButton_Click(object sender, EventArgs e)
        {
            // The index returned by ActivateMTS tells CreateDispatcherIfNone which dispatcher to
            // use.
            int dispatcherIndex = testRunner.ActivateMTS(null, null);
            testRunner.CreateDispatcherIfNone(false, dispatcherIndex);
        }

        private void popupMenuBase_BeforePopup(object sender, CancelEventArgs e)
        {
            var item = GetSelectedStrategy();
            // Delete needs only a selection. Test and optimize also need a compiled strategy.
            bbiKillStrategy.Enabled = (item != null);
            bbiTest.Enabled = (item != null && item.IsCompiled);
            bbiOptimize.Enabled = (item != null && item.IsCompiled);
            
            // Hide inappropriate context menu items
            HidePopupMenuItem(barButtonItemExport);
            HidePopupMenuItem(barButtonItemClone);
            HidePopupMenuItem(barSubItemMove);
        }

        protected override void InitPopupMenu()
        {
            // The buttons and the "Открыть" submenu are added before the base menu items.
            AddButtonsActionsToPopup();
            AddOpenActionsToPopup();
            base.InitPopupMenu();
            // Add entries after all fixed items reside to menu
            AddUpdateAction();
        }

        private void AddUpdateAction()
        {
            // Menu counterpart of the Update caption button. It stays visible whatever row is
            // selected.
            var bbUpdate = new BarButtonItem
            {
                Caption = "Скачать из базы",
                Visibility = BarItemVisibility.Always
            };
            bbUpdate.ItemClick += (s, e) => { RunUpdateStrategies(); };
            // The item is anchored before bbiRobotEdit, so that item must already be in the menu,
            // which happens in base.InitPopupMenu.
            AddPopupMenuItemBefore(bbUpdate, bbiRobotEdit, true);
        }

        #region Popup. Open actions

        /// <summary>
        /// Builds an "Открыть" submenu with two items: the report file through bbRep_ItemClick and
        /// the optimization file through bbOpt_ItemClick.
        /// </summary>
        private void AddOpenActionsToPopup()
        {
            var cm = new BarSubItem
            {
                Caption = "Открыть",
                Visibility = BarItemVisibility.Always
            };
            var bbRep = new BarButtonItem
            {
                Caption = "Файл отчета",
                Visibility = BarItemVisibility.Always
            };
            bbRep.ItemClick += bbRep_ItemClick;
            var bbOpt = new BarButtonItem { Caption = "Файл оптимизации", Visibility = BarItemVisibility.Always };
            bbOpt.ItemClick += bbOpt_ItemClick;
            cm.AddItems(new[] { bbRep, bbOpt });
            AddPopupMenuItem(cm, true);
        }
        #endregion

        #region Popup. Buttons actions
        /// <summary>
        /// Mirrors the four bottom buttons as menu items with the same actions. The fields keep
        /// these items so EnableButtons can later retitle or hide them.
        /// </summary>
        private void AddButtonsActionsToPopup()
        {
            bbNewStrategy = new BarButtonItem
            {
                Caption = "Новая стратегия",
                Visibility = BarItemVisibility.Always
            };
            bbNewStrategy.ItemClick += (s, e) => { CreateStrategy(); };
            bbTest = new BarButtonItem
            {
                Caption = "Тестировать",
                Visibility = BarItemVisibility.Always
            };
            bbTest.ItemClick += (s, e) => { TestOrCompile(); };
            bbOptimize = new BarButtonItem
            {
                Caption = "Оптимизировать",
                Visibility = BarItemVisibility.Always
            };
            bbOptimize.ItemClick += (s, e) => { testRunner.RunStrategyOptimization(null); };
            bbCreate = new BarButtonItem
            {
                Caption = "Создать робот",
                Visibility = BarItemVisibility.Always
            };
            // The same two-step launch as _launchStrategyButton_Click: activate, then create a
            // dispatcher for the returned index.
            bbCreate.ItemClick += (s, e) =>
            {
                var dispatcherId = testRunner.ActivateMTS(null, null);
                testRunner.CreateDispatcherIfNone(false, dispatcherId);
            };

            AddPopupMenuItem(bbNewStrategy);
            AddPopupMenuItem(bbTest);
            AddPopupMenuItem(bbOptimize);
            AddPopupMenuItem(bbCreate);
        }

        /// <summary>
        /// Builds an MTSReport form and lets ReportsManager load a report into its control. The
        /// form is then either closed or registered as a report and refreshed.
        /// </summary>
        private void bbRep_ItemClick(object sender, ItemClickEventArgs e)
        {
            var form = GUI.BaseForm.BuildForm(FormType.MTSReport, null);
            var control = form.control as IMTSReport;

            ReportsManager.Instance.LoadReport(control);   //здесь загрузили отчётность
            // A negative MTSID means no report was loaded.
            if (control.MTSID < 0)
                form.Close(); //если не загрузили - то закрываемся
            else
            {
                ReportsManager.Instance.AddMTSReport(control);
                control.UpdateData(true, false);
            }
        }
        /// <summary>
        /// Choosing and showing the optimization file is left to ReportsManager.
        /// </summary>
        private void bbOpt_ItemClick(object sender, ItemClickEventArgs e)
        {
            ReportsManager.Instance.LoadOptimization();
        }
        #endregion
        #endregion

        /// <summary>
        /// Wired in the designer to gridControl.KeyUp. Keys other than Delete pass through with no
        /// action.
        /// </summary>
        private void gridControl_KeyUp(object sender, KeyEventArgs e)
        {
            switch(e.KeyCode)
            {
                // Delete removes the selected strategy after the same confirmation as the menu
                // command.
                case Keys.Delete:
                    KillStrategy();
                    break;
            }
        }

        #region Paste robot command from clipboard
        /// <summary>
        /// Runs each time the paste drop-down opens. It resets the popup, then fills the property
        /// grid only when the clipboard holds text that deserializes to robot parameters with an
        /// algorithm name. ddbPaste is hidden in the designer, in a zero-width layout column.
        /// </summary>
        private void ddbPaste_ShowDropDownControl(object sender, ShowDropDownControlEventArgs e)
        {
            // The colour and font are read again on every open so they follow the current skin.
            Skin skin = CommonSkins.GetSkin(UserLookAndFeel.Default);
            textColor = skin.Colors[CommonColors.HighlightText];
            textFont = new Font(propertyGridControl.Appearance.FocusedCell.Font, FontStyle.Regular);

            lbError.ForeColor = textColor;
            lbError.Text = string.Empty;
            lbError.Visible = true;

            // The previous object is cleared and the actions are disabled until the clipboard text
            // parses.
            propertyGridControl.SelectedObject = null;
            sbPopupTest.Enabled = false;
            sbPopupCreate.Enabled = false;

            // Each of the two failure messages leaves the property grid empty and both action
            // buttons disabled.
            if (! Clipboard.ContainsText())
            {
                lbError.Text = "Буфер обмена не содержит данные";
                return;
            }

            var strDto = Clipboard.GetText(TextDataFormat.Text);
            RobotParametersDto robotParameters = RobotParametersDto.Deserialize(strDto);
            // The text is rejected when it does not deserialize or has no algorithm name. Test and
            // Create then stay disabled.
            if (robotParameters == null || string.IsNullOrWhiteSpace(robotParameters.AlgorithmName))
            {
                lbError.Text = "Буфер обмена не содержит данные о роботе";
                return;
            }

            // Any start capital in the clipboard data is replaced with 1,000,000 before it is
            // shown.
            robotParameters.StartCapital = 1000000;
            sbPopupTest.Enabled = true;
            sbPopupCreate.Enabled = true;

            propertyGridControl.SelectedObject = robotParameters;
        }

        private void sbPopupTest_Click(object sender, EventArgs e)
        {
            // SelectedObject is the RobotParametersDto set when the popup opened, including any
            // edits made in the property grid since.
            var parameters = propertyGridControl.SelectedObject as RobotParametersDto;
            // The first callback shows the runner's message in lbError. The second closes the
            // popup.
            testRunner.RunTestByCommand(parameters, (str, error, algName) => { lbError.Text = str; }, () => popupControlContainer.HidePopup(),
                 new TestParameters(true, true, true));
        }

        private void sbPopupCancel_Click(object sender, EventArgs e)
        {
            popupControlContainer.HidePopup();
        }

        /// <summary>
        /// Row headers take the skin highlight colour captured when the popup opened.
        /// </summary>
        private void propertyGridControl_CustomDrawRowHeaderCell(object sender, CustomDrawRowHeaderCellEventArgs e)
        {
            e.Appearance.ForeColor = textColor;
        }

        /// <summary>
        /// Value cells take that colour and the regular-weight copy of the focused-cell font.
        /// </summary>
        private void propertyGridControl_CustomDrawRowValueCell(object sender, CustomDrawRowValueCellEventArgs e)
        {
            e.Appearance.ForeColor = textColor;
            e.Appearance.Font = textFont;
        }

        #endregion

        public void OnHotkey(HotkeyAction hotkeyAction)
        {
            // Only the new-strategy hotkey is handled here; all others go to the base control.
            if (hotkeyAction == HotkeyAction.NewStrategy)
            {
                CreateStrategy();
            }
            else
                base.OnHotkey(hotkeyAction);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer container. Neither InitializeComponent nor the constructor assigns it, so
        /// Dispose skips it while it is null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal ADGridControl gridControl;
        internal ADGridView gridView;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn StrategyName;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Description;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ControlEdit;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn StrategyID;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IsCompiled;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Group;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ControlTest;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ControlOptimize;
        /// <summary>
        /// Hidden column whose cells hold the MTSItem object itself. Button state, drawing and
        /// selection all read the strategy from here.
        /// </summary>
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Strategy;
        /// <summary>
        /// Second view registered in the grid's ViewCollection; the grid's MainView is gridView.
        /// </summary>
        private ADGridView adGridView1;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SimpleButton _newStrategyButton;
        private DevExpress.XtraEditors.SimpleButton _optimizeStrategyButton;
        private DevExpress.XtraEditors.SimpleButton _launchStrategyButton;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IsBlocked;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbStartegy;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.PopupControlContainer popupControlContainer;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton sbPopupTest;
        private DevExpress.XtraEditors.SimpleButton sbPopupCancel;
        private DevExpress.XtraVerticalGrid.PropertyGridControl propertyGridControl;
        private DevExpress.XtraEditors.LabelControl lbError;
        private DevExpress.XtraEditors.SimpleButton _testStrategyButton;
        private DevExpress.XtraEditors.DropDownButton ddbPaste;
        private DevExpress.XtraEditors.SimpleButton sbPopupCreate;

        /// <summary>
        /// Designer layout: the grid fills the control above a 30 px bottom row of five cells, the
        /// first holding the hidden paste drop-down and the rest the four action buttons. gridView
        /// is read-only, multi-select, sorted ascending by StrategyName, and has its visible
        /// columns in one band, each spanning two rows. The paste popup holds the property grid
        /// over a panel with Test, Create, Cancel and the message label.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StrategiesLibrary));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._newStrategyButton = new DevExpress.XtraEditors.SimpleButton();
            this._testStrategyButton = new DevExpress.XtraEditors.SimpleButton();
            this._optimizeStrategyButton = new DevExpress.XtraEditors.SimpleButton();
            this._launchStrategyButton = new DevExpress.XtraEditors.SimpleButton();
            this.ddbPaste = new DevExpress.XtraEditors.DropDownButton();
            this.popupControlContainer = new DevExpress.XtraBars.PopupControlContainer();
            this.propertyGridControl = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.sbPopupCreate = new DevExpress.XtraEditors.SimpleButton();
            this.sbPopupCancel = new DevExpress.XtraEditors.SimpleButton();
            this.sbPopupTest = new DevExpress.XtraEditors.SimpleButton();
            this.lbError = new DevExpress.XtraEditors.LabelControl();
            this.barManager1 = new DevExpress.XtraBars.BarManager();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.gridControl = new ADGridControl();
            this.gridView = new ADGridView();
            this.gbStartegy = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.StrategyName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ControlEdit = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IsCompiled = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Group = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IsBlocked = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Description = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ControlTest = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ControlOptimize = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Strategy = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.StrategyID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.adGridView1 = new ADGridView();
            this.gridBand1 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupControlContainer)).BeginInit();
            this.popupControlContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 5;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.Controls.Add(this._newStrategyButton, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._testStrategyButton, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this._optimizeStrategyButton, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this._launchStrategyButton, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.ddbPaste, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 455);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(798, 30);
            this.tableLayoutPanel2.TabIndex = 38;
            // 
            // _newStrategyButton
            // 
            this._newStrategyButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._newStrategyButton.Location = new System.Drawing.Point(3, 3);
            this._newStrategyButton.Name = "_newStrategyButton";
            this._newStrategyButton.Size = new System.Drawing.Size(193, 24);
            this._newStrategyButton.TabIndex = 0;
            this._newStrategyButton.Text = "Новая стратегия";
            this._newStrategyButton.Click += new System.EventHandler(this._newStrategyButton_Click);
            // 
            // _testStrategyButton
            // 
            this._testStrategyButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testStrategyButton.Location = new System.Drawing.Point(202, 3);
            this._testStrategyButton.Name = "_testStrategyButton";
            this._testStrategyButton.Size = new System.Drawing.Size(193, 24);
            this._testStrategyButton.TabIndex = 1;
            this._testStrategyButton.Text = "Тестировать";
            this._testStrategyButton.Click += new System.EventHandler(this._testStrategyButton_Click);
            // 
            // _optimizeStrategyButton
            // 
            this._optimizeStrategyButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._optimizeStrategyButton.Location = new System.Drawing.Point(401, 3);
            this._optimizeStrategyButton.Name = "_optimizeStrategyButton";
            this._optimizeStrategyButton.Size = new System.Drawing.Size(193, 24);
            this._optimizeStrategyButton.TabIndex = 2;
            this._optimizeStrategyButton.Text = "Оптимизировать";
            this._optimizeStrategyButton.Click += new System.EventHandler(this._optimizeStrategyButton_Click);
            // 
            // _launchStrategyButton
            // 
            this._launchStrategyButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._launchStrategyButton.Location = new System.Drawing.Point(600, 3);
            this._launchStrategyButton.Name = "_launchStrategyButton";
            this._launchStrategyButton.Size = new System.Drawing.Size(195, 24);
            this._launchStrategyButton.TabIndex = 3;
            this._launchStrategyButton.Text = "Создать робот";
            this._launchStrategyButton.Click += new System.EventHandler(this._launchStrategyButton_Click);
            // 
            // ddbPaste
            // 
            this.ddbPaste.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ddbPaste.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Show;
            this.ddbPaste.DropDownControl = this.popupControlContainer;
            this.ddbPaste.Image = ((System.Drawing.Image)(resources.GetObject("ddbPaste.Image")));
            this.ddbPaste.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.ddbPaste.Location = new System.Drawing.Point(3, 3);
            this.ddbPaste.MenuManager = this.barManager1;
            this.ddbPaste.Name = "ddbPaste";
            this.ddbPaste.Size = new System.Drawing.Size(1, 24);
            this.ddbPaste.TabIndex = 4;
            this.ddbPaste.Visible = false;
            this.ddbPaste.ShowDropDownControl += new DevExpress.XtraEditors.ShowDropDownControlEventHandler(this.ddbPaste_ShowDropDownControl);
            // 
            // popupControlContainer
            // 
            this.popupControlContainer.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.popupControlContainer.Controls.Add(this.propertyGridControl);
            this.popupControlContainer.Controls.Add(this.panelControl1);
            this.popupControlContainer.Location = new System.Drawing.Point(67, 172);
            this.popupControlContainer.Manager = this.barManager1;
            this.popupControlContainer.Name = "popupControlContainer";
            this.popupControlContainer.Size = new System.Drawing.Size(300, 210);
            this.popupControlContainer.TabIndex = 43;
            this.popupControlContainer.Visible = false;
            // 
            // propertyGridControl
            // 
            this.propertyGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridControl.Location = new System.Drawing.Point(0, 0);
            this.propertyGridControl.Name = "propertyGridControl";
            this.propertyGridControl.RecordWidth = 120;
            this.propertyGridControl.RowHeaderWidth = 80;
            this.propertyGridControl.Size = new System.Drawing.Size(300, 152);
            this.propertyGridControl.TabIndex = 3;
            this.propertyGridControl.CustomDrawRowHeaderCell += new DevExpress.XtraVerticalGrid.Events.CustomDrawRowHeaderCellEventHandler(this.propertyGridControl_CustomDrawRowHeaderCell);
            this.propertyGridControl.CustomDrawRowValueCell += new DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventHandler(this.propertyGridControl_CustomDrawRowValueCell);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.sbPopupCreate);
            this.panelControl1.Controls.Add(this.sbPopupCancel);
            this.panelControl1.Controls.Add(this.sbPopupTest);
            this.panelControl1.Controls.Add(this.lbError);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 152);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(300, 58);
            this.panelControl1.TabIndex = 2;
            // 
            // sbPopupCreate
            // 
            this.sbPopupCreate.Location = new System.Drawing.Point(87, 27);
            this.sbPopupCreate.Name = "sbPopupCreate";
            this.sbPopupCreate.Size = new System.Drawing.Size(127, 27);
            this.sbPopupCreate.TabIndex = 3;
            this.sbPopupCreate.Text = "Создать робота";
            // 
            // sbPopupCancel
            // 
            this.sbPopupCancel.Location = new System.Drawing.Point(220, 27);
            this.sbPopupCancel.Name = "sbPopupCancel";
            this.sbPopupCancel.Size = new System.Drawing.Size(75, 27);
            this.sbPopupCancel.TabIndex = 1;
            this.sbPopupCancel.Text = "Отмена";
            this.sbPopupCancel.Click += new System.EventHandler(this.sbPopupCancel_Click);
            // 
            // sbPopupTest
            // 
            this.sbPopupTest.Location = new System.Drawing.Point(6, 27);
            this.sbPopupTest.Name = "sbPopupTest";
            this.sbPopupTest.Size = new System.Drawing.Size(75, 27);
            this.sbPopupTest.TabIndex = 0;
            this.sbPopupTest.Text = "Тестировать";
            this.sbPopupTest.Click += new System.EventHandler(this.sbPopupTest_Click);
            // 
            // lbError
            // 
            this.lbError.Appearance.ForeColor = System.Drawing.Color.Red;
            this.lbError.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbError.Location = new System.Drawing.Point(5, 0);
            this.lbError.Name = "lbError";
            this.lbError.Size = new System.Drawing.Size(292, 13);
            this.lbError.TabIndex = 2;
            this.lbError.Text = "error";
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.MaxItemId = 0;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(798, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 485);
            this.barDockControlBottom.Size = new System.Drawing.Size(798, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 485);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(798, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 485);
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Margin = new System.Windows.Forms.Padding(0);
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(798, 455);
            this.gridControl.TabIndex = 37;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView,
            this.adGridView1});
            this.gridControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyUp);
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
            this.gbStartegy});
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridView.CellPaddingLeft = 0;
            this.gridView.CellPaddingRight = 0;
            this.gridView.ColumnHeadersActive = false;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.StrategyName,
            this.Description,
            this.ControlEdit,
            this.ControlTest,
            this.ControlOptimize,
            this.Strategy,
            this.StrategyID,
            this.IsCompiled,
            this.IsBlocked,
            this.Group});
            this.gridView.FixedLineWidth = 1;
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
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ColumnAutoWidth = true;
            this.gridView.OptionsView.ShowBands = false;
            this.gridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.ShowHorizontalLine = false;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.StrategyName, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView.StretchBandRows = false;
            // 
            // gbStartegy
            // 
            this.gbStartegy.Caption = "Наименование";
            this.gbStartegy.Columns.Add(this.StrategyName);
            this.gbStartegy.Columns.Add(this.ControlEdit);
            this.gbStartegy.Columns.Add(this.IsCompiled);
            this.gbStartegy.Columns.Add(this.Group);
            this.gbStartegy.Columns.Add(this.IsBlocked);
            this.gbStartegy.Columns.Add(this.Description);
            this.gbStartegy.Name = "gbStartegy";
            this.gbStartegy.OptionsBand.ShowCaption = false;
            this.gbStartegy.VisibleIndex = 0;
            this.gbStartegy.Width = 629;
            // 
            // StrategyName
            // 
            this.StrategyName.AppearanceCell.Options.UseTextOptions = true;
            this.StrategyName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.StrategyName.AppearanceHeader.Options.UseTextOptions = true;
            this.StrategyName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.StrategyName.Caption = "Имя";
            this.StrategyName.MinWidth = 50;
            this.StrategyName.Name = "StrategyName";
            this.StrategyName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.StrategyName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.StrategyName.RowCount = 2;
            this.StrategyName.Visible = true;
            this.StrategyName.Width = 100;
            // 
            // ControlEdit
            // 
            this.ControlEdit.Caption = "Редактирование";
            this.ControlEdit.Name = "ControlEdit";
            this.ControlEdit.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.ControlEdit.OptionsColumn.AllowIncrementalSearch = false;
            this.ControlEdit.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.ControlEdit.OptionsColumn.AllowMove = false;
            this.ControlEdit.OptionsColumn.AllowShowHide = false;
            this.ControlEdit.OptionsColumn.AllowSize = false;
            this.ControlEdit.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.ControlEdit.OptionsColumn.FixedWidth = true;
            this.ControlEdit.OptionsColumn.ShowCaption = false;
            this.ControlEdit.OptionsColumn.ShowInCustomizationForm = false;
            this.ControlEdit.OptionsColumn.ShowInExpressionEditor = false;
            this.ControlEdit.OptionsFilter.AllowAutoFilter = false;
            this.ControlEdit.OptionsFilter.AllowFilter = false;
            this.ControlEdit.RowCount = 2;
            this.ControlEdit.Visible = true;
            this.ControlEdit.Width = 25;
            // 
            // IsCompiled
            // 
            this.IsCompiled.AppearanceCell.Options.UseTextOptions = true;
            this.IsCompiled.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IsCompiled.AppearanceHeader.Options.UseTextOptions = true;
            this.IsCompiled.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IsCompiled.Caption = "Компиляция";
            this.IsCompiled.MinWidth = 50;
            this.IsCompiled.Name = "IsCompiled";
            this.IsCompiled.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.IsCompiled.OptionsColumn.FixedWidth = true;
            this.IsCompiled.OptionsColumn.ShowInExpressionEditor = false;
            this.IsCompiled.OptionsFilter.AllowAutoFilter = false;
            this.IsCompiled.OptionsFilter.AllowFilter = false;
            this.IsCompiled.RowCount = 2;
            this.IsCompiled.Visible = true;
            this.IsCompiled.Width = 70;
            // 
            // Group
            // 
            this.Group.AppearanceCell.Options.UseTextOptions = true;
            this.Group.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Group.AppearanceHeader.Options.UseTextOptions = true;
            this.Group.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Group.Caption = "Алгоритм";
            this.Group.MinWidth = 50;
            this.Group.Name = "Group";
            this.Group.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.Group.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.Group.RowCount = 2;
            this.Group.Visible = true;
            // 
            // IsBlocked
            // 
            this.IsBlocked.AppearanceCell.Options.UseTextOptions = true;
            this.IsBlocked.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IsBlocked.AppearanceHeader.Options.UseTextOptions = true;
            this.IsBlocked.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IsBlocked.Caption = "Код";
            this.IsBlocked.MinWidth = 30;
            this.IsBlocked.Name = "IsBlocked";
            this.IsBlocked.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.IsBlocked.OptionsColumn.FixedWidth = true;
            this.IsBlocked.OptionsColumn.ShowInExpressionEditor = false;
            this.IsBlocked.OptionsFilter.AllowAutoFilter = false;
            this.IsBlocked.OptionsFilter.AllowFilter = false;
            this.IsBlocked.RowCount = 2;
            this.IsBlocked.Visible = true;
            this.IsBlocked.Width = 30;
            // 
            // Description
            // 
            this.Description.AppearanceCell.Options.UseTextOptions = true;
            this.Description.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Description.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.Description.AppearanceHeader.Options.UseTextOptions = true;
            this.Description.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Description.Caption = "Описание";
            this.Description.Name = "Description";
            this.Description.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.Description.OptionsColumn.AllowIncrementalSearch = false;
            this.Description.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.Description.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.Description.OptionsColumn.ShowInExpressionEditor = false;
            this.Description.OptionsFilter.AllowAutoFilter = false;
            this.Description.OptionsFilter.AllowFilter = false;
            this.Description.RowCount = 2;
            this.Description.Visible = true;
            this.Description.Width = 329;
            // 
            // ControlTest
            // 
            this.ControlTest.Caption = "ControlTest";
            this.ControlTest.Name = "ControlTest";
            this.ControlTest.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.ControlTest.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.ControlTest.OptionsColumn.FixedWidth = true;
            this.ControlTest.OptionsColumn.ShowInCustomizationForm = false;
            this.ControlTest.OptionsColumn.ShowInExpressionEditor = false;
            this.ControlTest.RowCount = 2;
            this.ControlTest.Width = 25;
            // 
            // ControlOptimize
            // 
            this.ControlOptimize.Caption = "ControlOptimize";
            this.ControlOptimize.Name = "ControlOptimize";
            this.ControlOptimize.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.ControlOptimize.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.ControlOptimize.OptionsColumn.FixedWidth = true;
            this.ControlOptimize.OptionsColumn.ShowInCustomizationForm = false;
            this.ControlOptimize.OptionsColumn.ShowInExpressionEditor = false;
            this.ControlOptimize.RowCount = 2;
            this.ControlOptimize.Width = 25;
            // 
            // Strategy
            // 
            this.Strategy.Caption = "Strategy";
            this.Strategy.Name = "Strategy";
            this.Strategy.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.Strategy.OptionsColumn.ShowInCustomizationForm = false;
            this.Strategy.OptionsColumn.ShowInExpressionEditor = false;
            this.Strategy.RowCount = 2;
            // 
            // StrategyID
            // 
            this.StrategyID.Caption = "StrategyID";
            this.StrategyID.Name = "StrategyID";
            this.StrategyID.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.StrategyID.OptionsColumn.ShowInCustomizationForm = false;
            this.StrategyID.OptionsColumn.ShowInExpressionEditor = false;
            this.StrategyID.RowCount = 2;
            // 
            // adGridView1
            // 
            this.adGridView1.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.adGridView1.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.adGridView1.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBand1});
            this.adGridView1.CellPaddingLeft = 0;
            this.adGridView1.CellPaddingRight = 0;
            this.adGridView1.ColumnHeadersActive = false;
            this.adGridView1.GridControl = this.gridControl;
            this.adGridView1.MinRowHeightCorrection = 0;
            this.adGridView1.Name = "adGridView1";
            this.adGridView1.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.True;
            this.adGridView1.ShowHorizontalLine = true;
            this.adGridView1.StretchBandRows = false;
            // 
            // gridBand1
            // 
            this.gridBand1.Caption = "gridBand1";
            this.gridBand1.Name = "gridBand1";
            this.gridBand1.VisibleIndex = 0;
            // 
            // StrategiesLibrary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.popupControlContainer);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("$this.InfoPopus")));
            this.MinimumSize = new System.Drawing.Size(430, 130);
            this.Name = "StrategiesLibrary";
            this.Size = new System.Drawing.Size(798, 485);
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupControlContainer)).EndInit();
            this.popupControlContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
