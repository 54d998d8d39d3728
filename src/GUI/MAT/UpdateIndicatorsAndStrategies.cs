/*
 * Shows the site's indicators and strategies in two tables, each bound to a grid on its own tab,
 * and turns presenter calls and button clicks into events. ViewShowDialog stores the filter,
 * raises both refresh events and blocks in ShowDialog. The presenters' calls to
 * SetIndicatorsDataSource and SetStrategiesDataSource go through Fill, which rebuilds a table and
 * keeps only names that match the filter. The install buttons read the Id and UpdateAction columns
 * of the page shown and raise one request event per row. Closing the form raises ViewClosed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTab;

namespace GUI.MAT
{
    /// <summary>
    /// Скачать из базы: the indicators and the strategies of the site's catalogue beside the local
    /// copies, each with the action it needs (install, update). Installing asks the site for the
    /// full item; ScriptLibrary saves and builds it when it arrives, and the presenters then fill
    /// the lists again.
    /// </summary>
    public class UpdateIndicatorsAndStrategies : XtraForm, IUpdateStrategiesView, IUpdateIndicatorsView
    {
        private readonly XtraTabControl tabs = new XtraTabControl { Dock = DockStyle.Fill };
        private readonly XtraTabPage pageIndicators = new XtraTabPage { Text = "Индикаторы" };
        private readonly XtraTabPage pageStrategies = new XtraTabPage { Text = "Стратегии" };
        private readonly ADGridControl gridIndicators;
        private readonly ADGridControl gridStrategies;
        /// <summary>
        /// There is one table per page. Fill refills each table in place, so the grid bound to it
        /// never needs binding again.
        /// </summary>
        private readonly DataTable indicators = NewTable();
        private readonly DataTable strategies = NewTable();
        /// <summary>
        /// ViewShowDialog sets the name filter. Every later Fill uses it, including the one after
        /// the refresh button, until the next ViewShowDialog.
        /// </summary>
        private string filter;

        public event Action<int> RequestSiteStrategyEvent;
        public event Action RefreshStrategyListEvent;
        public event Action<int> RequestSiteIndicatorEvent;
        public event Action RefreshIndicatorsListEvent;
        public event Action ViewClosed;

        public UpdateIndicatorsAndStrategies()
        {
            Text = "Обновление индикаторов и стратегий";
            Size = new Size(720, 420);
            StartPosition = FormStartPosition.CenterParent;
            gridIndicators = NewGrid(indicators, pageIndicators);
            gridStrategies = NewGrid(strategies, pageStrategies);
            tabs.TabPages.AddRange(new[] { pageIndicators, pageStrategies });

            var panel = new PanelControl { Dock = DockStyle.Bottom, Height = 34 };
            var install = new SimpleButton { Text = "Установить", Location = new Point(6, 5), Size = new Size(100, 23) };
            install.Click += (s, e) => Install(false);
            var installAll = new SimpleButton { Text = "Установить все", Location = new Point(112, 5), Size = new Size(110, 23) };
            installAll.Click += (s, e) => Install(true);
            var refresh = new SimpleButton { Text = "Обновить список", Location = new Point(228, 5), Size = new Size(120, 23) };
            refresh.Click += (s, e) => RefreshLists();
            panel.Controls.AddRange(new Control[] { install, installAll, refresh });
            Controls.Add(tabs);
            Controls.Add(panel);
            FormClosed += (s, e) => ViewClosed?.Invoke();
        }

        /// <summary>
        /// The dialog opens on the strategies' page.
        /// </summary>
        public void SetActiveStrategyTab()
        {
            tabs.SelectedTabPage = pageStrategies;
        }

        public void SetStrategiesDataSource(List<StrategyRow> newDataSource)
        {
            // Each row becomes one tuple so that both lists can share Fill. Fill reads the tuple
            // by position: site item, local name, local date, update action, action text, then
            // future action text.
            Fill(strategies, newDataSource.Select(r => Tuple.Create(r.SiteItem, r.LocalName, r.LocalUpdateDateStr, r.UpdateActionField, r.Action, r.FutureAction)));
        }

        public void SetIndicatorsDataSource(List<IndicatorRow> newDataSource)
        {
            Fill(indicators, newDataSource.Select(r => Tuple.Create(r.SiteItem, r.LocalName, r.LocalUpdateDateStr, r.UpdateActionField, r.Action, r.FutureAction)));
        }

        /// <summary>
        /// Shows the page of strategies or of indicators, only the rows whose name holds the
        /// filter text (all without one), until the user closes the dialog.
        /// </summary>
        public void ViewShowDialog(string filterText, bool strategy)
        {
            // The filter is stored before RefreshLists, so the lists filled in answer already use
            // it.
            filter = filterText;
            tabs.SelectedTabPage = strategy ? pageStrategies : pageIndicators;
            RefreshLists();
            ShowDialog();
        }

        public void ShowErrorMessage(string errorText, string errorCaption = null)
        {
            ScreenGrid.OnUi(this, () => XtraMessageBox.Show(this, errorText, errorCaption ?? Text, MessageBoxButtons.OK, MessageBoxIcon.Error));
        }

        private void RefreshLists()
        {
            // Both lists are asked for, whichever page is shown. The tables change only when the
            // handlers call back into SetIndicatorsDataSource and SetStrategiesDataSource.
            RefreshIndicatorsListEvent?.Invoke();
            RefreshStrategyListEvent?.Invoke();
        }

        /// <summary>
        /// Asks the site for the selected item, or for every item that needs installing or
        /// updating on the page shown.
        /// </summary>
        private void Install(bool all)
        {
            bool strategy = tabs.SelectedTabPage == pageStrategies;
            var grid = strategy ? gridStrategies : gridIndicators;
            // With a single row, GetFocusedDataRow gives null when nothing is focused. The Where
            // turns that into no rows, so the button then does nothing.
            var rows = all
                ? (strategy ? strategies : indicators).Rows.Cast<DataRow>()
                : new[] { ((ADGridView)grid.MainView).GetFocusedDataRow() }.Where(r => r != null);
            // Rows whose UpdateAction is None are skipped. The rows are copied to a list before
            // any event is raised, so a handler that leads to a Fill, which clears the table,
            // cannot change the collection being enumerated.
            foreach (var row in rows.Where(r => (UpdateAction)r["UpdateAction"] != UpdateAction.None).ToList())
            {
                if (strategy)
                    RequestSiteStrategyEvent?.Invoke((int)row["Id"]);
                else
                    RequestSiteIndicatorEvent?.Invoke((int)row["Id"]);
            }
        }

        private void Fill(DataTable table, IEnumerable<Tuple<SELRABEX.Common.DataStructures.TorlafenScriptEntity, string, string, UpdateAction, string, string>> rows)
        {
            ScreenGrid.OnUi(this, () =>
            {
                // BeginLoadData and EndLoadData suspend notifications and index upkeep while the
                // table is cleared and rebuilt.
                table.BeginLoadData();
                table.Rows.Clear();
                foreach (var r in rows)
                {
                    // The site name is shown, or the local name when the site has none. The filter
                    // is a case-insensitive substring test on that name, so the filter ma keeps
                    // MACD and SMA, and an empty filter keeps every row.
                    string name = string.IsNullOrEmpty(r.Item1.Name) ? r.Item2 : r.Item1.Name;
                    if (!string.IsNullOrEmpty(filter) && (name ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    // Values are added by position and must follow NewTable's column order.
                    // LocalDate takes Item3, Action takes Item5, FutureAction takes Item6 and the
                    // hidden UpdateAction takes Item4.
                    table.Rows.Add(r.Item1.Id, name, r.Item1.Author, r.Item1.Hash == string.Empty ? "" : r.Item1.ScriptLastUpdateStr, r.Item3, r.Item5, r.Item6, r.Item4);
                }
                table.EndLoadData();
            });
        }

        private static DataTable NewTable()
        {
            var table = new DataTable();
            // Id and UpdateAction are typed so that Install can cast them straight back.
            table.Columns.Add("Id", typeof(int));
            foreach (var name in new[] { "Name", "Author", "SiteDate", "LocalDate", "Action", "FutureAction" })
                table.Columns.Add(name, typeof(string));
            table.Columns.Add("UpdateAction", typeof(UpdateAction));
            return table;
        }

        private static ADGridControl NewGrid(DataTable table, XtraTabPage page)
        {
            var grid = new ADGridControl();
            var view = new ADGridView();
            ScreenGrid.Init(grid, view);
            // Only these six columns are shown, so Id and UpdateAction stay hidden.
            view.Columns.AddVisible("Name", "Название");
            view.Columns.AddVisible("Author", "Автор");
            view.Columns.AddVisible("SiteDate", "В базе");
            view.Columns.AddVisible("LocalDate", "Установлен");
            view.Columns.AddVisible("Action", "Действие");
            view.Columns.AddVisible("FutureAction", "Состояние");
            grid.DataSource = table;
            page.Controls.Add(grid);
            return grid;
        }
    }
}
