/*
 * Lists the compiled strategies from ScriptsManager in a read-only grid and launches a robot of
 * the focused one on a double click or the button. TestRunner gets GetSelectedStrategy as a
 * delegate, not as a value, so it reads the focused row when it runs. The list is rebuilt on the
 * UI thread whenever ScriptLibrary reports that strategies have loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;

using TA.Script;

namespace GUI.MAT
{
    /// <summary>
    /// Выбор стратегии: the compiled strategies of the library (ScriptsManager) to choose one and
    /// launch a robot of it, as the library's launch button does.
    /// </summary>
    public class StrategiesSelectControl : ADControl
    {
        private readonly DataTable dataTable;
        /// <summary>
        /// Created with GetSelectedStrategy as a delegate, so the runner reads the focused row
        /// itself rather than receiving a value here.
        /// </summary>
        private readonly TestRunner testRunner;
        internal ADGridControl gridControl;
        internal new ADGridView gridView;
        private PanelControl panelBottom;
        private SimpleButton sbSelect;

        public StrategiesSelectControl(BaseForm parent)
            : base(parent)
        {
            InitializeComponent();
            GridControl = gridControl;
            Type = FormType.StrategiesSelect;
            testRunner = new TestRunner(parent, GetSelectedStrategy);

            dataTable = new DataTable("Strategies");
            dataTable.Columns.Add("Name", typeof(string));
            dataTable.Columns.Add("Group", typeof(string));
            dataTable.Columns.Add("Description", typeof(string));
            // The MTSItem itself is kept in a column that is never shown, so the chosen row leads
            // straight to its strategy.
            dataTable.Columns.Add("Strategy", typeof(MTSItem));
            gridView.Columns.AddVisible("Name", "Стратегия");
            gridView.Columns.AddVisible("Group", "Группа");
            gridView.Columns.AddVisible("Description", "Описание");
            gridControl.DataSource = dataTable;
            gridView.DoubleClick += (s, e) => SelectStrategy();

            ScriptLibrary.StrategiesLoadedEvent += ScriptLibrary_StrategiesLoaded;
            // The handler is removed on dispose so that the library's event no longer reaches this
            // control.
            Disposed += (s, e) => ScriptLibrary.StrategiesLoadedEvent -= ScriptLibrary_StrategiesLoaded;
            UpdateData();
        }

        /// <summary>
        /// Fills the list with the compiled strategies, by name.
        /// </summary>
        public void UpdateData()
        {
            // A null list is treated as no strategies, which leaves the grid empty instead of
            // throwing.
            var strategies = ScriptsManager.Instance.ObtainLoadedStrategies(false) ?? new List<MTSItem>();
            dataTable.BeginLoadData();
            dataTable.Rows.Clear();
            foreach (var item in strategies.Where(s => s.IsCompiled).OrderBy(s => s.StrategyName))
                dataTable.Rows.Add(item.StrategyName, item.Group, (item.Description ?? "").Replace("\r\n", " "), item);
            dataTable.EndLoadData();
        }

        private MTSItem GetSelectedStrategy()
        {
            var row = gridView.GetFocusedDataRow();
            return row == null ? null : row["Strategy"] as MTSItem;
        }

        /// <summary>
        /// Launches a robot of the chosen strategy and closes the window.
        /// </summary>
        private void SelectStrategy()
        {
            // Nothing happens without a focused row; the runner reads the strategy itself through
            // the delegate.
            if (GetSelectedStrategy() == null)
                return;
            int dispatcherIndex = testRunner.ActivateMTS(null, null);
            testRunner.CreateDispatcherIfNone(false, dispatcherIndex);
            BaseForm?.Close();
        }

        private void ScriptLibrary_StrategiesLoaded()
        {
            ScreenGrid.OnUi(this, UpdateData);
        }

        /// <summary>
        /// The button's position is computed from the panel's initial width; Anchor Top|Right then
        /// keeps it at the right edge as the panel resizes.
        /// </summary>
        private void InitializeComponent()
        {
            gridControl = new ADGridControl();
            gridView = new ADGridView();
            gridControl.MainView = gridView;
            gridControl.ViewCollection.AddRange(new BaseView[] { gridView });
            gridView.GridControl = gridControl;
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowIndicator = false;
            gridView.OptionsView.ColumnAutoWidth = true;
            gridControl.Dock = DockStyle.Fill;
            sbSelect = new SimpleButton { Text = "Выбрать", Size = new Size(90, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            sbSelect.Click += (s, e) => SelectStrategy();
            panelBottom = new PanelControl { Dock = DockStyle.Bottom, Height = 32 };
            panelBottom.Controls.Add(sbSelect);
            sbSelect.Location = new Point(panelBottom.Width - sbSelect.Width - 6, 4);
            Controls.Add(gridControl);
            Controls.Add(panelBottom);
            Name = "StrategiesSelectControl";
            Size = new Size(480, 320);
        }
    }
}
