namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Core;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid.Views.BandedGrid;

    /// <summary>
    /// Base of every window content hosted by a BaseForm: it knows its form and form type, holds
    /// the grid (if any) with the look settings the preference modules edit and the layout saves
    /// ([SaveInConfig]), the caption toolbar actions, and the window's context menu (popupMenuBase)
    /// whose standard items BaseForm shows or hides per form type.
    /// </summary>
    public class ADControl : XtraUserControl, GUI.Services.IHotkeyReceiver
    {
        private ADGridControl _gridControl;
        private ADGridView _gridView;
        private string _mainFont = "Tahoma";
        private double _mainFontSize = 8.25;
        private Color _mainFontColor = Color.White;
        private Color _rowColor = Color.FromArgb(35, 35, 35);
        private bool _popupInited;
        private readonly System.ComponentModel.Container _menuComponents = new System.ComponentModel.Container();
        private readonly List<BarItem> _menuItems = new List<BarItem>();

        #region Context menu

        protected BarManager barManagerBase;
        public PopupMenu popupMenuBase;
        public BarButtonItem bbiNewOrder;
        public BarButtonItem bbiInstrument;
        public BarButtonItem bbiCenterQueue;
        public BarButtonItem bbiAutoScroll;
        public BarButtonItem _addInstrumentItem;
        public BarButtonItem _removeInstrumentItem;
        public BarButtonItem bbiBestFit;
        public BarButtonItem bbiRobotEdit;
        public BarButtonItem bbiRobotRemove;
        public BarButtonItem bbiStrategiesLibrary;
        public BarButtonItem bbiKillStrategy;
        public BarButtonItem bbiTest;
        public BarButtonItem bbiOptimize;
        public BarSubItem barSubItemMove;
        public BarButtonItem barButtonItemClone;
        public BarButtonItem barButtonItemExport;
        public BarButtonItem barButtonItemPrint;
        public BarButtonItem barButtonItemClipboard;
        public BarButtonItem barButtonItemOptions;
        public BarButtonItem bbiAttach;
        public BarButtonItem bbiClose;

        #endregion

        public ADControl()
        {
            InfoPopus = new List<string>();
            Actions = new Dictionary<string, OnClickAction>();
            CreatePopupMenu();
            DragDrop += ADControl_DragDrop;
        }

        public ADControl(BaseForm parent)
            : this()
        {
            BaseForm = parent;
        }

        public BaseForm BaseForm { get; set; }

        public FormType Type { get; set; }

        public Filter Filter { get; set; }

        #region Grid

        /// <summary>
        /// The window's grid. Its right-click menu is this control's context menu.
        /// </summary>
        public ADGridControl GridControl
        {
            get { return _gridControl; }
            set
            {
                if (_gridControl == value)
                    return;
                if (_gridControl != null && _gridControl.MainView is ADGridView)
                    ((ADGridView)_gridControl.MainView).ShowPopup -= GridView_ShowPopup;
                _gridControl = value;
                if (_gridControl != null && _gridControl.MainView is ADGridView)
                {
                    ((ADGridView)_gridControl.MainView).ShowPopup += GridView_ShowPopup;
                    ((ADGridView)_gridControl.MainView).IncreaseFontSize += (s, e) => ChangeFontSize(1);
                    ((ADGridView)_gridControl.MainView).DecreaseFontSize += (s, e) => ChangeFontSize(-1);
                }
            }
        }

        /// <summary>
        /// Ctrl + wheel over the grid: the table's font a point larger or smaller (a two-row
        /// window's both rows, as FontModule sets them).
        /// </summary>
        private void ChangeFontSize(int delta)
        {
            var twoRows = this as ITwoRowsControl;
            if (twoRows == null)
            {
                MainFontSize += delta;
                return;
            }
            var settings = (TwoRowsControlHelper)twoRows.ControlSettings;
            settings.ApplyFontToAll = true;
            settings.FirstRowFontSize += delta;
            settings.ApplyFontToAll = true;
            settings.SecondRowFontSize += delta;
        }

        /// <summary>
        /// The grid's view; a window with its own view arrangement overrides it.
        /// </summary>
        public virtual ADGridView GridView
        {
            get { return _gridView ?? (_gridControl == null ? null : _gridControl.MainView as ADGridView); }
        }

        public ADGridView gridView
        {
            get { return GridView; }
            set { _gridView = value; }
        }

        /// <summary>
        /// Layout parts restored from a saved grid layout; null restores all of it.
        /// </summary>
        public virtual DevExpress.Utils.OptionsLayoutGrid LoadOptions
        {
            get { return null; }
        }

        private void GridView_ShowPopup(Point location)
        {
            BaseForm_ShowPopup(_gridControl.PointToScreen(location));
        }

        protected Font GetDefaultCellFont(BandedGridColumn column)
        {
            var view = GridView;
            return view != null && view.Appearance.Row.Font != null
                       ? view.Appearance.Row.Font
                       : new Font(MainFont, (float)MainFontSize);
        }

        #endregion

        #region Look settings

        public event EventHandler MainFontChanged;
        public event EventHandler MainFontColorChanged;
        public event EventHandler MainFontSizeChanged;

        [SaveInConfig]
        public string MainFont
        {
            get { return _mainFont; }
            set
            {
                if (_mainFont == value || string.IsNullOrEmpty(value))
                    return;
                _mainFont = value;
                OnSetMainFont();
                if (MainFontChanged != null)
                    MainFontChanged(this, EventArgs.Empty);
            }
        }

        [SaveInConfig]
        public double MainFontSize
        {
            get { return _mainFontSize; }
            set
            {
                if (_mainFontSize == value || value <= 0)
                    return;
                _mainFontSize = value;
                OnSetMainFont();
                if (MainFontSizeChanged != null)
                    MainFontSizeChanged(this, EventArgs.Empty);
            }
        }

        [SaveInConfig]
        public Color MainFontColor
        {
            get { return _mainFontColor; }
            set
            {
                if (_mainFontColor == value)
                    return;
                _mainFontColor = value;
                OnSetMainFontColor();
                if (MainFontColorChanged != null)
                    MainFontColorChanged(this, EventArgs.Empty);
            }
        }

        [SaveInConfig]
        public Color RowColor
        {
            get { return _rowColor; }
            set
            {
                if (_rowColor == value)
                    return;
                _rowColor = value;
                OnRowColorSet();
            }
        }

        [SaveInConfig] public Color OddRowColor { get; set; } = Color.FromArgb(30, 30, 30);
        [SaveInConfig] public bool UseZevra { get; set; }
        [SaveInConfig] public bool UseRowColor { get; set; } = true;
        [SaveInConfig] public bool UseGradient { get; set; }
        [SaveInConfig] public Color FocusedRowColor { get; set; } = Color.CornflowerBlue;
        [SaveInConfig] public Color InactiveRowColor { get; set; } = Color.Gray;
        [SaveInConfig] public Color BuyColor { get; set; } = Color.Lime;
        [SaveInConfig] public Color SellColor { get; set; } = Color.Red;
        [SaveInConfig] public Color MainBuyColor { get; set; } = Color.LimeGreen;
        [SaveInConfig] public Color MainSellColor { get; set; } = Color.Crimson;
        [SaveInConfig] public Color MainProfitColor { get; set; } = Color.Lime;
        [SaveInConfig] public Color MainLossColor { get; set; } = Color.Crimson;
        [SaveInConfig] public double ColumnHeadersFontSize { get; set; }
        [SaveInConfig] public int MinRowHeightCorrection { get; set; }
        [SaveInConfig] public int HorizontalIndent { get; set; }
        [SaveInConfig] public int InnerIndent { get; set; }
        [SaveInConfig] public bool ShowHorizontalLine { get; set; }

        /// <summary>
        /// Scroll to the newest row when rows arrive.
        /// </summary>
        [SaveInConfig] public bool ADAutoScroll { get; set; }

        /// <summary>
        /// Where the window's trading area lies, and its left edge (set by the designers).
        /// </summary>
        public MAT.ADControlsNamespace.TradingArea TradingArea { get; set; }
        public int TradingAreaLeft { get; set; }

        #endregion

        #region Row information popup (informer)

        /// <summary>
        /// Names of the columns the row information popup shows; _infoPopups holds the columns.
        /// </summary>
        [SaveInConfig] public List<string> InfoPopus { get; set; }
        public readonly List<BandedGridColumn> _infoPopups = new List<BandedGridColumn>();

        [SaveInConfig] public int InformerRowInterval { get; set; }
        [SaveInConfig] public Font InformerValueFont { get; set; } = new Font("Tahoma", 8.25F, FontStyle.Bold);
        [SaveInConfig] public Color InformerValueColor { get; set; } = Color.Gray;
        [SaveInConfig] public Font InformerColumnFont { get; set; } = new Font("Tahoma", 8.25F);
        [SaveInConfig] public Color InformerColumnColor { get; set; } = Color.Gray;
        [SaveInConfig] public Color InformerBackColor { get; set; } = Color.FromArgb(65, 65, 65);

        public void InfoPopupsAdd(BandedGridColumn column)
        {
            if (column == null || _infoPopups.Contains(column))
                return;
            _infoPopups.Add(column);
            if (!InfoPopus.Contains(column.Name))
                InfoPopus.Add(column.Name);
        }

        #endregion

        #region Double-click actions

        /// <summary>
        /// Action done on a double click in a column, by column name (PreferencesOnClickSetup).
        /// </summary>
        public Dictionary<string, OnClickAction> Actions { get; private set; }

        /// <summary>
        /// Does the action set for a column on the row clicked: opens the window of the row's
        /// instrument; trading actions are the windows' own (they override this).
        /// </summary>
        protected virtual void OnClickActionHandler(OnClickAction action, Rectangle cellRect, object row, ADGridView gridView)
        {
            FormType type;
            switch (action)
            {
                case OnClickAction.ShowDetailedQuote: type = FormType.DetailedQuote; break;
                case OnClickAction.ShowQueue: type = FormType.Queue; break;
                case OnClickAction.ShowTimeAndSales: type = FormType.TimeAndSales; break;
                case OnClickAction.ShowChart: type = FormType.Chart; break;
                case OnClickAction.ShowOrderLog: type = FormType.OrderLog; break;
                default: return;
            }
            int idFi;
            var dataRow = row as DataRow;
            if (dataRow == null || !dataRow.Table.Columns.Contains("IdFI") || !int.TryParse(Convert.ToString(dataRow["IdFI"]), out idFi))
                return;
            var filter = new Filter();
            filter.PapersList.Add(idFi);
            BaseForm.BuildForm(type, filter).Show();
        }

        #endregion

        #region Toolbar actions

        private List<ToolBarActionAndData> _allowedActions;

        /// <summary>
        /// The caption toolbar actions this window offers.
        /// </summary>
        public virtual IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            return new List<ToolBarActionAndData>();
        }

        public List<ToolBarActionAndData> AllowedActions
        {
            get { return _allowedActions ?? (_allowedActions = GetAllowedActions().ToList()); }
            set { _allowedActions = value; }
        }

        /// <summary>
        /// The actions shown as caption buttons; null shows all allowed actions.
        /// </summary>
        public List<ToolBarActionAndData> VisibleActions { get; set; }

        /// <summary>
        /// Keeps the chosen actions and rebuilds the caption buttons of the form.
        /// </summary>
        public void SetVisibleActions(List<ToolBarActionAndData> actions)
        {
            VisibleActions = actions;
            if (BaseForm != null)
            {
                BaseForm.InitCustomButtons();
                BaseForm.RedrawButtonsPublic();
            }
        }

        /// <summary>
        /// The allowed actions by caption group, and those shown now (ToolBarSettings).
        /// </summary>
        public bool GetMenuStructure(out Dictionary<AdSubMenus, List<ToolBarActionAndData>> actions, out List<ToolBarActionAndData> selectedActions)
        {
            var allowed = (BaseForm != null ? BaseForm.GetAllowedActions() : GetAllowedActions()).ToList();
            actions = allowed.GroupBy(a => a.SubMenu).ToDictionary(g => g.Key, g => g.ToList());
            selectedActions = VisibleActions != null ? new List<ToolBarActionAndData>(VisibleActions) : new List<ToolBarActionAndData>(allowed);
            return allowed.Count > 0;
        }

        public virtual object ToolBarItemChecked(ToolBarActionAndData action, bool IsChecked, bool Up)
        {
            return null;
        }

        public virtual string ToolBarItemEdited(ToolBarActionAndData action, string Value)
        {
            return Value;
        }

        #endregion

        #region Window life

        /// <summary>
        /// Caption of the form; null keeps the form's own text.
        /// </summary>
        public virtual string GetCaption(string text)
        {
            return null;
        }

        public virtual string GetCaptionForMenu(string text)
        {
            return GetCaption(text);
        }

        /// <summary>
        /// Applies the look settings to the grid and redraws.
        /// </summary>
        public virtual void RefreshControl()
        {
            var view = GridView;
            if (view != null)
            {
                view.BeginUpdate();
                try
                {
                    view.Appearance.Row.Font = new Font(MainFont, (float)MainFontSize);
                    view.Appearance.Row.ForeColor = MainFontColor;
                    if (UseRowColor)
                    {
                        view.Appearance.Row.BackColor = RowColor;
                        view.Appearance.Row.Options.UseBackColor = true;
                    }
                    view.Appearance.OddRow.BackColor = OddRowColor;
                    view.Appearance.OddRow.Options.UseBackColor = UseZevra;
                    view.OptionsView.EnableAppearanceOddRow = UseZevra;
                    view.MinRowHeightCorrection = MinRowHeightCorrection;
                    view.ShowHorizontalLine = ShowHorizontalLine;
                    view.CellPaddingLeft = HorizontalIndent;
                    view.CellPaddingRight = HorizontalIndent;
                }
                finally
                {
                    view.EndUpdate();
                }
            }
            Invalidate(true);
        }

        public virtual void RefreshControlAfterConfig()
        {
        }

        /// <summary>
        /// The settings dialog applied edits to the window's objects: changed holds the edited
        /// properties, withReset says one of them needs the window rebuilt.
        /// </summary>
        public virtual void ChangesWasMade(bool withReset, List<GUI.Charting.AcPropertyDefinition> changed)
        {
        }

        public virtual IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new PreferencesItem[0];
        }

        protected virtual void OnSetMainFont()
        {
            var view = GridView;
            if (view != null)
                view.Appearance.Row.Font = new Font(MainFont, (float)MainFontSize);
        }

        protected virtual void OnSetMainFontColor()
        {
            var view = GridView;
            if (view != null)
                view.Appearance.Row.ForeColor = MainFontColor;
        }

        protected virtual void OnRowColorSet()
        {
            var view = GridView;
            if (view != null && UseRowColor)
                view.Appearance.Row.BackColor = RowColor;
        }

        /// <summary>
        /// The link group of the form chose another group (portfolio, account).
        /// </summary>
        public virtual void LinkedGroupChanged(GridGroupType groupType, int IdGroup)
        {
        }

        public virtual bool NeedToSaveToConfig()
        {
            return true;
        }

        /// <summary>
        /// False cancels the closing of the form.
        /// </summary>
        public virtual bool FormClosing(object sender, FormClosingEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Called once the form is closed and left its page.
        /// </summary>
        public virtual void ProcessClosing()
        {
        }

        /// <summary>
        /// The preferences button of the caption (and the menu item) of the window: the window's
        /// own settings, where it offers any.
        /// </summary>
        public virtual void OnPrefenrecesButtonClick()
        {
            using (var dialog = new GridFormPreferences(this))
                if (dialog.HasPages)
                    dialog.ShowDialog(BaseForm);
        }

        protected virtual void ADControl_DragDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Shows the newest row: the last one for rows in ascending order, the first for
        /// descending order.
        /// </summary>
        /// <summary>
        /// Window hotkeys: column widths, window settings, export, cloning and the book's centring; windows handle
        /// their own and pass the rest here.
        /// </summary>
        public virtual void OnHotkey(GUI.Services.HotkeyAction hotkeyAction)
        {
            switch (hotkeyAction)
            {
                case GUI.Services.HotkeyAction.AutoWidthColumn:
                    if (GridView != null)
                        GridView.BestFitColumns();
                    break;
                case GUI.Services.HotkeyAction.WindowSetting:
                    OnPrefenrecesButtonClick();
                    break;
                case GUI.Services.HotkeyAction.Export:
                    ExportControl();
                    break;
                case GUI.Services.HotkeyAction.Clone:
                    if (BaseForm != null)
                        BaseForm.Clone();
                    break;
                case GUI.Services.HotkeyAction.CenterQueue:
                    (this as QueueControl)?.CenterQueue();
                    break;
            }
        }

        public void AutoScroll(ADAutoScrollDirection direction)
        {
            var view = GridView;
            if (view == null || view.RowCount == 0)
                return;
            int handle = direction == ADAutoScrollDirection.Descending ? view.GetVisibleRowHandle(0) : view.GetVisibleRowHandle(view.RowCount - 1);
            view.MakeRowVisible(handle);
        }

        #endregion

        #region Context menu

        public event ShowPopupEvent ShowPopup;

        /// <summary>
        /// Asks the hosting form to show the context menu at a screen point.
        /// </summary>
        protected void OnShowPopup(Point p)
        {
            if (ShowPopup != null)
                ShowPopup(p);
        }

        /// <summary>
        /// Raised before the context menu opens (it may be cancelled).
        /// </summary>
        public event System.ComponentModel.CancelEventHandler BeforePopup;

        private void CreatePopupMenu()
        {
            barManagerBase = new BarManager(_menuComponents);
            barManagerBase.Form = this;
            popupMenuBase = new PopupMenu(_menuComponents);
            popupMenuBase.Manager = barManagerBase;
            popupMenuBase.BeforePopup += (s, e) =>
            {
                if (BeforePopup != null)
                    BeforePopup(this, e);
            };

            bbiNewOrder = NewItem("Новая заявка", (s, e) => BaseForm.BuildForm(FormType.NewOrder, Filter ?? (BaseForm == null ? null : BaseForm.Filter ?? (BaseForm.LastUsedIdFi > 0 ? new Filter(BaseForm.LastUsedIdFi) : null))).Show());
            bbiInstrument = NewItem("Выбрать инструмент", null);
            bbiCenterQueue = NewItem("Центрировать", (s, e) => (this as QueueControl)?.CenterQueue());
            bbiAutoScroll = NewItem("Автопрокрутка", (s, e) => ADAutoScroll = !ADAutoScroll);
            _addInstrumentItem = NewItem("Добавить инструмент", (s, e) => (this as QuotesControl)?.AddInstrument());
            _removeInstrumentItem = NewItem("Удалить инструмент", (s, e) => (this as QuotesControl)?.RemoveInstrument());
            bbiBestFit = NewItem("Подбор ширины колонок", (s, e) => { if (GridView != null) GridView.BestFitColumns(); });
            bbiRobotEdit = NewItem("Редактировать робота", null);
            bbiRobotRemove = NewItem("Удалить робота", null);
            bbiStrategiesLibrary = NewItem("Библиотека стратегий", (s, e) => BaseForm.BuildForm(FormType.StrategiesLibrary, null).Show());
            bbiKillStrategy = NewItem("Удалить", null);
            bbiTest = NewItem("Тестировать", null);
            bbiOptimize = NewItem("Оптимизировать", null);
            barSubItemMove = new BarSubItem { Caption = "Переместить", Visibility = BarItemVisibility.Never };
            AddManagerItem(barSubItemMove);
            barButtonItemClone = NewItem("Клонировать окно", (s, e) => { if (BaseForm != null) BaseForm.Clone(); });
            barButtonItemExport = NewItem("Экспорт", (s, e) => ExportControl());
            barButtonItemPrint = NewItem("Печатать", (s, e) => PrintControl());
            barButtonItemClipboard = NewItem("Копировать в буфер", (s, e) => CopyToClipboard());
            barButtonItemOptions = NewItem("Настройки", (s, e) => OnPrefenrecesButtonClick());
            bbiAttach = NewItem("Закрепить окно", null);
            bbiClose = NewItem("Закрыть", null);
        }

        private BarButtonItem NewItem(string caption, ItemClickEventHandler click)
        {
            var item = new BarButtonItem { Caption = caption, Visibility = BarItemVisibility.Never };
            if (click != null)
                item.ItemClick += click;
            AddManagerItem(item);
            return item;
        }

        private void AddManagerItem(BarItem item)
        {
            if (_menuItems.Contains(item))
                return;
            _menuItems.Add(item);
            barManagerBase.Items.Add(item);
        }

        /// <summary>
        /// Puts the standard items in the menu, in their order; windows add their own items
        /// around them.
        /// </summary>
        protected virtual void InitPopupMenu()
        {
            foreach (BarItem item in new BarItem[]
                         {
                             bbiNewOrder, bbiInstrument, _addInstrumentItem, _removeInstrumentItem, bbiCenterQueue, bbiAutoScroll,
                             bbiBestFit, bbiRobotEdit, bbiRobotRemove, bbiStrategiesLibrary, bbiKillStrategy, bbiTest, bbiOptimize,
                             barSubItemMove, barButtonItemClone, barButtonItemExport, barButtonItemPrint, barButtonItemClipboard,
                             barButtonItemOptions, bbiAttach, bbiClose
                         })
                popupMenuBase.ItemLinks.Add(item);
        }

        public BarItem AddPopupMenuItem(BarItem item, bool beginGroup = false)
        {
            AddManagerItem(item);
            popupMenuBase.ItemLinks.Add(item).BeginGroup = beginGroup;
            return item;
        }

        /// <summary>
        /// Puts the item in the menu just before another item (at the end when that one is not
        /// in the menu).
        /// </summary>
        public BarItem AddPopupMenuItemBefore(BarItem item, BarItem before, bool beginGroup)
        {
            AddManagerItem(item);
            int index = popupMenuBase.ItemLinks.OfType<BarItemLink>().ToList().FindIndex(l => l.Item == before);
            BarItemLink link = index < 0 ? popupMenuBase.ItemLinks.Add(item) : popupMenuBase.ItemLinks.Insert(index, item);
            link.BeginGroup = beginGroup;
            return item;
        }

        public void HidePopupMenuItem(BarItem item)
        {
            if (item != null)
                item.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Shows the context menu at a screen point (built on first use).
        /// </summary>
        public void BaseForm_ShowPopup(Point p)
        {
            if (!_popupInited)
            {
                _popupInited = true;
                InitPopupMenu();
            }
            popupMenuBase.ShowPopup(p);
        }

        #endregion

        #region Export

        /// <summary>
        /// Table columns left out of exports and copies.
        /// </summary>
        protected virtual IEnumerable<DataColumn> GetNotExportingColumns()
        {
            return null;
        }

        private string TableText()
        {
            var view = GridView;
            if (view == null)
                return "";
            var columns = view.ExportColumns(true, GetNotExportingColumns()).ToList();
            var text = new StringBuilder();
            text.AppendLine(view.ColumnCaptions("\t", columns));
            foreach (var line in view.TableValues("\t", columns))
                text.AppendLine(line);
            return text.ToString();
        }

        /// <summary>
        /// A picture of the window, as Печатать prints it.
        /// </summary>
        protected virtual Bitmap Picture()
        {
            var bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }

        /// <summary>
        /// Copies the grid (captions and rows, tab-separated) to the clipboard; a window with no
        /// grid (the chart), its picture.
        /// </summary>
        public void CopyToClipboard()
        {
            if (GridView == null)
            {
                // the clipboard keeps the picture (Mono reads it when the clipboard is asked)
                Clipboard.SetImage(Picture());
                return;
            }
            string text = TableText();
            if (text.Length > 0)
                Clipboard.SetText(text);
        }

        /// <summary>
        /// Saves the grid as a text file with tab-separated columns; a window with no grid (the
        /// chart), its picture as an image file.
        /// </summary>
        public void ExportControl()
        {
            bool picture = GridView == null;
            using (var dialog = new SaveFileDialog { Filter = picture ? "Рисунок (*.png)|*.png|Все файлы|*.*" : "Текст (*.txt)|*.txt|Все файлы|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                if (!picture)
                    File.WriteAllText(dialog.FileName, TableText(), Encoding.UTF8);
                else
                    using (var bitmap = Picture())
                        bitmap.Save(dialog.FileName, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>
        /// Prints a picture of the window.
        /// </summary>
        public void PrintControl()
        {
            var bitmap = Picture();
            using (var document = new PrintDocument())
            using (var dialog = new PrintDialog { Document = document })
            {
                document.PrintPage += (s, e) =>
                {
                    float scale = Math.Min(1f, Math.Min((float)e.MarginBounds.Width / bitmap.Width, (float)e.MarginBounds.Height / bitmap.Height));
                    e.Graphics.DrawImage(bitmap, e.MarginBounds.Left, e.MarginBounds.Top, bitmap.Width * scale, bitmap.Height * scale);
                };
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    document.Print();
            }
            bitmap.Dispose();
        }

        #endregion
    }
}
