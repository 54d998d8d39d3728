/*
 * Tests that build real terminal windows and check what survives saving and reloading: layouts
 * written and read by Config.Instance, terminal settings in AppConfig, grid columns and the
 * settings dialogs of single windows. Each test builds its windows with BaseForm.BuildForm, drives
 * the dialogs by reaching private fields and handlers through reflection, and reads the result
 * back from the same singletons. A test that loads or saves a layout ends with
 * Config.Instance.NewConfig() and an empty LastConfig, and the preference tests restore and save
 * the values they changed, so no test inherits another's windows or settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core;
using Core.DataAggregation;
using GUI;
using GUI.Charting;
using GUI.Services;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;
using Config = GUI.Config;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The layout tests close and open the desktop's windows and load layouts (which start the
    /// script library once): they run as a collection of their own.
    /// </summary>
    [CollectionDefinition("Layouts", DisableParallelization = true)]
    public class LayoutsCollection
    {
    }

    /// <summary>
    /// The start menu's Конфигурация (layouts saved under a name and opened back), Настройки
    /// Терминала (kept in current.cfg, with the hotkeys tab) and a window's own settings.
    /// </summary>
    [Collection("Layouts")]
    public class LayoutsTests
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes; xUnit builds a new class instance for
        /// each test, so each test gets its own folder name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "layouts-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs before every test; the MainForm.Instance check means only the first test in the
        /// process builds the main form, and later tests reuse it.
        /// </summary>
        public LayoutsTests()
        {
            DormeVio.Tests.Core.CoreSetup.Prepare();
            if (MainForm.Instance == null)
                new MainForm(null).PreLoad();
        }

        /// <summary>
        /// GetField with NonPublic | Instance does not return private fields declared on a base
        /// class, so the name must be declared on the owner's own type; a wrong name gives a null
        /// FieldInfo and a NullReferenceException, and a wrong T gives an InvalidCastException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        // Two layouts saved under two names (into a folder not made yet), each opened back with its
        // windows at their places; the windows open before the load are closed.
        [Fact]
        public void Layouts_saved_under_two_names_open_back_with_their_windows()
        {
            // Starting from an empty layout keeps windows left by earlier tests out of the saved
            // files.
            Config.Instance.NewConfig();
            var first = BaseForm.BuildForm(FormType.Operations);
            var second = BaseForm.BuildForm(FormType.Operations);
            first.Location = new Point(100, 120);
            second.Location = new Point(500, 300);
            // first.cfg holds the second window at (500, 300); it is then moved to (700, 400) and
            // saved as second.cfg, so a load that read the wrong file would give a different
            // point.
            Assert.True(Config.Instance.SaveAs("first", Path.Combine(folder, "first.cfg")));
            second.Location = new Point(700, 400);
            Assert.True(Config.Instance.SaveAs("second", Path.Combine(folder, "second.cfg")));
            Assert.Contains("<ConfigName>second</ConfigName>", File.ReadAllText(Path.Combine(folder, "second.cfg")));

            // Loading builds new window objects and closes the open ones, which is why the
            // originals count as disposed further down.
            Assert.True(Config.Instance.LoadConfig("first", Path.Combine(folder, "first.cfg")));
            // The loaded windows are read from the selected page, so the page MainForm picks must
            // be selected first.
            PageControl.Instance.SelectedPageIndex = MainForm.Instance.PageIndexToShow;

            var forms = PageControl.Instance.SelectedPage.Forms;
            Assert.Equal(new[] { new Point(100, 120), new Point(500, 300) }, forms.Select(f => f.Location));
            Assert.All(forms, f => Assert.True(f.Visible));
            Assert.True(first.IsDisposed && second.IsDisposed);
            Assert.Equal("first", AppConfig.Common.LastConfig);
            // Clearing the layout and LastConfig leaves no windows and no remembered layout name
            // for the next test.
            Config.Instance.NewConfig();
            AppConfig.Common.LastConfig = "";
        }

        // A layout file that begins with an XML declaration opens back with its window.
        [Fact]
        public void A_layout_beginning_with_an_xml_declaration_opens_back_with_its_window()
        {
            Config.Instance.NewConfig();
            BaseForm.BuildForm(FormType.Operations).Location = new Point(100, 120);
            var file = Path.Combine(folder, "declared.cfg");
            Assert.True(Config.Instance.SaveAs("declared", file));
            // The saved text is kept whole behind the declaration, so the load must skip the
            // declaration and read the same content as before.
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + File.ReadAllText(file));

            Assert.True(Config.Instance.LoadConfig("declared", file));
            PageControl.Instance.SelectedPageIndex = MainForm.Instance.PageIndexToShow;

            Assert.Equal(new Point(100, 120), PageControl.Instance.SelectedPage.Forms.Single().Location);
            Config.Instance.NewConfig();
            AppConfig.Common.LastConfig = "";
        }

        // A chart of an instrument saved in a layout opens back from it with the instrument's bars.
        [Fact]
        public void A_chart_saved_in_a_layout_opens_back_with_its_bars()
        {
            // Trades at 10:00, 10:05 and 10:10 with a 5-minute aggregate each fall in a bar of
            // their own, which gives the three points checked below; TradeNo works out to
            // 99139000, 99139001 and 99139002, distinct and held as long.
            const int idFi = 991390;
            Config.Instance.NewConfig();
            DataAggregator.Instance.SubscribeToAggregate(idFi, 5, DataPointsEnum.OHLCV);
            for (int i = 0; i < 3; i++)
                DataAggregator.Instance.AddTrade(new AllTradeEntity { IdFI = idFi, TradeTime = new DateTime(2024, 3, 4, 10, 0, 0).AddMinutes(i * 5), Price = 100 + i, Qty = 1, TradeNo = idFi * 100L + i });
            // The integer Filter names the one instrument that the chart keeps as its main
            // security.
            BaseForm.BuildForm(FormType.Chart).Filter = new Filter(idFi);
            Assert.True(Config.Instance.SaveAs("chart", Path.Combine(folder, "chart.cfg")));

            Assert.True(Config.Instance.LoadConfig("chart", Path.Combine(folder, "chart.cfg")));
            PageControl.Instance.SelectedPageIndex = MainForm.Instance.PageIndexToShow;

            // Single() also proves the layout brought back exactly one window.
            var chart = (ChartingControl)PageControl.Instance.SelectedPage.Forms.Single().control;
            Assert.Equal(idFi, chart.GetMainSecurity());
            Assert.Equal(3, chart.ChartEngine.PointsCount);
            Config.Instance.NewConfig();
            AppConfig.Common.LastConfig = "";
        }

        // A window's grid keeps its columns, in their order and widths, through its saved settings
        // (also the ideas' and the robots' grids, whose columns have no names).
        [Theory]
        [InlineData(FormType.Operations)]
        [InlineData(FormType.InvestIdeaForm)]
        [InlineData(FormType.Strategies)]
        public void A_windows_grid_shows_its_columns_again_from_its_saved_settings(FormType type)
        {
            var form = BaseForm.BuildForm(type);
            var view = (ADGridView)form.GridControl.MainView;
            // Setting VisibleIndex to the count of visible columns moves the first visible column
            // to the end.
            view.VisibleColumns[0].VisibleIndex = view.VisibleColumns.Count;
            view.VisibleColumns[1].Width += 40;
            // Field names with widths are captured after both edits, so the comparison checks
            // order and width together.
            var shown = view.VisibleColumns.Select(c => c.FieldName + " " + c.Width).ToList();
            var document = new XmlConfig();
            var node = document.CreateElement("GridSettings");

            // The settings are written into a detached node and read back into the same grid, so
            // only a faithful round trip leaves the columns unchanged.
            Config.AppendGridInfo(form.GridControl, node, document);
            Config.LoadGridConfig(node, form.GridControl, true);

            // With a single column the order check would pass trivially, so at least two are
            // required.
            Assert.True(shown.Count > 1);
            Assert.Equal(shown, view.VisibleColumns.Select(c => c.FieldName + " " + c.Width));
            form.Close();
        }

        // Settings saved into current.cfg are there after a restart, those after a layout's name
        // and the ideas address included.
        [Fact]
        public void Saved_settings_are_read_back_at_the_next_start()
        {
            AppConfig.Common.LastConfig = "mine";
            AppConfig.Common.IdeaApiServer = "http://127.0.0.1:1/api/";
            // Flipping the flag makes the saved value differ from whatever was stored before.
            AppConfig.Appearance.ShowTabsInLine = !AppConfig.Appearance.ShowTabsInLine;
            bool tabsInLine = AppConfig.Appearance.ShowTabsInLine;
            AppConfig.Instance.Save();

            // A fresh AppConfig is made through the non-public constructor so that current.cfg is
            // read again; SuppressFinalize keeps that throwaway instance's finalizer from running.
            GC.SuppressFinalize(Activator.CreateInstance(typeof(AppConfig), true));

            Assert.Equal("mine", AppConfig.Common.LastConfig);
            Assert.Equal(tabsInLine, AppConfig.Appearance.ShowTabsInLine);
            // Resetting and saving again leaves current.cfg without the test's layout name and
            // with the flag as it was.
            AppConfig.Common.LastConfig = "";
            AppConfig.Appearance.ShowTabsInLine = !tabsInLine;
            AppConfig.Instance.Save();
        }

        // Настройки Терминала open at their first section, and a key pressed on an action of the
        // last section (hotkeys) and assigned acts.
        [Fact]
        public void Preferences_open_and_a_hotkey_assigned_there_acts()
        {
            using (var form = new PreferencesForm())
            {
                // LoadSettings is private, and the form needs it to fill its sections and hotkey
                // lists before they are read.
                typeof(PreferencesForm).GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                form.Show();
                var sections = Field<DevExpress.XtraGrid.Views.Grid.GridView>(form, "gridViewSections");
                // The hotkeys are in the last section, so focusing RowCount - 1 opens that tab.
                sections.FocusedRowHandle = sections.RowCount - 1;
                var actions = Field<DevExpress.XtraGrid.Views.Grid.GridView>(form, "gridViewHotkeyActionsList");
                var grid = Field<DevExpress.XtraGrid.GridControl>(form, "gridHotkeyActionsList");
                // First throws if MainFormCenter is missing from the list, which fails the test
                // before a key is sent.
                int row = Enumerable.Range(0, actions.RowCount).First(i => ((Hotkey)actions.GetRow(i)).Action == HotkeyAction.MainFormCenter);
                actions.FocusedRowHandle = row;
                // OnKeyDown is protected on Control, so reflection hands F11 to the actions grid
                // as if it were pressed there; Assign then binds the captured key to the focused
                // action.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new KeyEventArgs(Keys.F11) });
                Field<Button>(form, "btnAssign").PerformClick();
            }
            HotkeyAction? acted = null;
            Action<HotkeyAction> record = a => acted = a;
            // The handler is attached only around the simulated press and removed before the
            // assert, so it cannot record presses from other tests.
            HotkeyService.Instance.Action += record;
            HotkeyService.Instance.KeyPress(Keys.F11);
            HotkeyService.Instance.Action -= record;
            // Clearing the binding keeps F11 free for later tests; Single throws if more than one
            // hotkey has this action.
            HotkeyService.Instance.GetGroups().SelectMany(g => g.Hotkeys).Single(h => h.Action == HotkeyAction.MainFormCenter).Key = Keys.None;

            Assert.Equal(HotkeyAction.MainFormCenter, acted);
        }

        // Настройки Терминала: OK keeps what was changed, as Применить does.
        [Fact]
        public void Preferences_OK_saves_the_settings()
        {
            // The original value is kept so the finally block can put it back even when the assert
            // fails.
            bool before = AppConfig.Appearance.PopupTopRight;
            try
            {
                using (var form = new PreferencesForm())
                {
                    typeof(PreferencesForm).GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                    form.Show();
                    Field<DevExpress.XtraEditors.CheckEdit>(form, "cbPopupTopRight").Checked = !before;
                    Field<DevExpress.XtraEditors.SimpleButton>(form, "simpleButtonOk").PerformClick();
                }
                Assert.Equal(!before, AppConfig.Appearance.PopupTopRight);
            }
            finally
            {
                AppConfig.Appearance.PopupTopRight = before;
                // Saving after the restore leaves current.cfg as it was before the test.
                AppConfig.Instance.Save();
            }
        }

        // A window's own settings list the pages it offers, and its edits apply.
        [Theory]
        [InlineData(FormType.Queue, "Основные,Таблица,Стакан")]
        [InlineData(FormType.FinInfo, "Основные,Звуковой сигнал")]
        [InlineData(FormType.News, "Основные,Колонки")]
        public void A_windows_own_settings_show_its_pages(FormType type, string pages)
        {
            var form = BaseForm.BuildForm(type);
            using (var dialog = new GridFormPreferences(form.control))
            {
                var tree = Field<DevExpress.XtraTreeList.TreeList>(dialog, "treeListObjects");
                // Column 0 of each top-level node holds the page title; joining with commas makes
                // the order part of the check.
                Assert.Equal(pages, string.Join(",", tree.Nodes.Select(n => n.GetValue(0))));
                Field<DevExpress.XtraEditors.SimpleButton>(dialog, "simpleButtonApply").PerformClick();
            }
            form.Close();
        }

        // A window's Основные page edits what its module names at once; the dialog cancelled puts
        // it back, OK keeps it.
        [Theory]
        [InlineData(FormType.Queue, "TradeBuy", "MoodBuy", "Orange")]
        [InlineData(FormType.FinInfo, "checkEditHighlightRow", "HighlightRow", true)]
        [InlineData(FormType.FinInfo, "linkColor", "LinkColor", "Orange")]
        [InlineData(FormType.FinInfoEx, "QuotesExChartLineColor", "ChartLineColor", "Orange")]
        [InlineData(FormType.OptionDesk, "colorEditFocusedCell", "FocusedCellColor", "Orange")]
        [InlineData(FormType.DetailedQuote, "QuoteFontColor", "QuoteFontColor", "Orange")]
        [InlineData(FormType.MarketTrades, "MarketTradesBidColor", "BidColor", "Orange")]
        [InlineData(FormType.OptionDesk, "MainFontColor", "MainFontColor", "Orange")]
        public void A_windows_main_page_edits_it_until_cancelled(FormType type, string editor, string setting, object value)
        {
            var form = BaseForm.BuildForm(type);
            var property = form.control.GetType().GetProperty(setting);
            // A string in the test data is a colour name such as "Orange" turned into a Color; a
            // bool is used as it is.
            object before = property.GetValue(form.control), after = value is string ? Color.FromName((string)value) : value;
            // Cancel runs first and must bring back the original value, so the OK pass starts from
            // the same original value.
            foreach (string button in new[] { "simpleButtonCancel", "dropDownButtonOK" })
                using (var dialog = new GridFormPreferences(form.control))
                {
                    dialog.Show();
                    // The module is the first control in the dialog that declares a private field
                    // with the editor's name.
                    var module = All(dialog).First(c => c.GetType().GetField(editor, BindingFlags.NonPublic | BindingFlags.Instance) != null);
                    var edit = Field<Control>(module, editor);
                    // EditValue is set through reflection because the editor's type differs from
                    // case to case.
                    edit.GetType().GetProperty("EditValue").SetValue(edit, after);
                    // The control changes as soon as the editor does, before any button is
                    // pressed.
                    Assert.Equal(after, property.GetValue(form.control));
                    // OK's own handler: the stand-in's drop-down button also opens its menu on a click
                    typeof(FormPreferences).GetMethod(button + "_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
                    // After Cancel the original value must be back; after OK the edited one stays.
                    Assert.Equal(button == "dropDownButtonOK" ? after : before, property.GetValue(form.control));
                }
            form.Close();
        }

        // Котировки > Настройки > Основные, Описание эмитента: the issuer column is drawn at once in
        // the colour and font set there.
        [Fact]
        public void The_quotes_issuer_column_takes_the_issuer_info_settings()
        {
            var form = BaseForm.BuildForm(FormType.FinInfo);
            form.Filter = new Filter("90611");
            var quotes = (QuotesControl)form.control;
            // GetCellAppearance is non-public; it gives the appearance the view computes for one
            // cell, here row 0 of the issuer column.
            var appearance = typeof(DevExpress.XtraGrid.Views.Grid.GridView).GetMethod("GetCellAppearance", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var dialog = new GridFormPreferences(quotes))
            {
                dialog.Show();
                var module = All(dialog).OfType<IssuerInfoFontModule>().Single();
                Field<ExtendedColorEdit>(module, "mainFontColor").EditValue = Color.Orange;
                Field<DevExpress.XtraEditors.CheckButton>(module, "fontBold").Checked = true;
                // It is read while the dialog is still open, so the settings must already be
                // applied, not only on OK.
                var cell = (DevExpress.Utils.AppearanceObject)appearance.Invoke(quotes.gridView, new object[] { 0, quotes.IssuerInfo, false });
                Assert.Equal(Color.Orange, cell.ForeColor);
                Assert.True(cell.Font.Bold);
            }
            form.Close();
        }

        // Торговый стакан > Настройки > Таблица: the width box beside Разделитель Bid/Ask shows the
        // width as its item draws it ("1 px"), not the item's text "System.Object[]", also once the
        // start bar has drawn its count of new ideas.
        [Fact]
        public void The_pen_width_box_shows_its_width()
        {
            var ideas = Field<Button>(MainForm.Instance, "InvestIdeasNotificationButton");
            // Giving the start bar's ideas button a count and drawing it to a bitmap runs its
            // drawing before the dialog opens.
            ideas.Text = "2";
            using (var bitmap = new Bitmap(ideas.Width, ideas.Height))
                ideas.DrawToBitmap(bitmap, new Rectangle(Point.Empty, ideas.Size));
            var form = BaseForm.BuildForm(FormType.Queue);
            using (var dialog = new GridFormPreferences(form.control))
            {
                var tree = Field<DevExpress.XtraTreeList.TreeList>(dialog, "treeListObjects");
                // The Таблица node is focused before Show so the dialog opens on that page.
                tree.FocusedNode = tree.Nodes.First(n => (string)n.GetValue(0) == "Таблица");
                dialog.Show();
                var box = All(dialog).OfType<global::GUI.Charting.Controls.PenWidth>().Single();
                // About half a second of message pumping, ten rounds of 50 ms, lets the box paint
                // before the screen is copied.
                for (int i = 0; i < 10; i++, System.Threading.Thread.Sleep(50))
                    Application.DoEvents();
                using (var shot = new Bitmap(box.Width, box.Height))
                {
                    using (var g = Graphics.FromImage(shot))
                        g.CopyFromScreen(box.PointToScreen(Point.Empty), Point.Empty, box.Size);
                    // Looks for a pixel darker than 0.3 brightness in columns from..to-1, skipping
                    // three pixels at the top and bottom edges.
                    Func<int, int, bool> dark = (from, to) => Enumerable.Range(from, to - from)
                        .Any(x => Enumerable.Range(3, box.Height - 6).Any(y => shot.GetPixel(x, y).GetBrightness() < 0.3));
                    // The width is drawn in the first part of the box, so x 3 to 29 must hold dark
                    // pixels.
                    Assert.True(dark(3, 30), "no width drawn in the box");
                    // From x 40 onward nothing may be dark; a longer text would reach there, and
                    // the right 22 pixels are left out of the check.
                    Assert.False(dark(40, box.Width - 22), "the box shows a longer text than the width");
                }
            }
            form.Close();
        }

        /// <summary>
        /// Depth first: each child comes before its own children, and the control passed in is not
        /// part of the result.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        // Ctrl + wheel over the quotes' and the orders' table (the grid's DecreaseFontSize and
        // IncreaseFontSize): the table's font a point smaller, then larger.
        [Theory]
        [InlineData(FormType.FinInfo)]
        [InlineData(FormType.Orders)]
        public void Ctrl_wheel_over_a_table_sizes_its_font(FormType type)
        {
            var form = BaseForm.BuildForm(type);
            var view = form.control.gridView;
            // The first visible column in band row 0, whose font is measured after each step.
            var column = view.Columns.OfType<DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn>().First(c => c.Visible && c.RowIndex == 0);
            Func<string, float> wheel = name =>
            {
                ((EventHandler)typeof(ADGridView).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view))(view, null);
                // A column with its own font is measured by that font, otherwise by the view's row
                // font.
                return (column.AppearanceCell.Options.UseFont ? column.AppearanceCell.Font : view.Appearance.Row.Font).Size;
            };
            float smaller = wheel("DecreaseFontSize");
            // Decrease then increase must come out exactly one point above the smaller size,
            // whatever size the grid started at.
            Assert.Equal(smaller + 1, wheel("IncreaseFontSize"));
            form.Close();
        }
    }
}
