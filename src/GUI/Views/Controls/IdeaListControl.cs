/*
 * Shows the ideas from the shared InvestIdeaManager in a read-only grid bound to a BindingList.
 * The constructor fills the list once and subscribes to the manager's two events. Each event
 * rebuilds the whole list through UpdateData, and the Disposed handler removes those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraGrid.Views.Base;

using SELRABEX.Common.Helpers;
using Core.Enums.InvestIdeaEnums;
using Core.Managers;
using Core.Model.InvestIdea;

namespace GUI.Views.Controls
{
    /// <summary>
    /// Идеи и аналитика: the invest ideas InvestIdeaManager loads, newest first, active ones before
    /// closed ones. A double click opens the idea's page.
    /// </summary>
    public class IdeaListControl : ADControl
    {
        /// <summary>
        /// The grid's data source. UpdateData refills it in place rather than replacing it, so the
        /// binding set in the constructor stays valid.
        /// </summary>
        private readonly BindingList<InvestIdeaModel> ideas = new BindingList<InvestIdeaModel>();
        internal ADGridControl gridControl;
        internal new ADGridView gridView;

        public IdeaListControl(BaseForm parent)
            : base(parent)
        {
            InitializeComponent();
            GridControl = gridControl;
            Type = FormType.InvestIdeaForm;

            // The first argument is the field name the column reads from each InvestIdeaModel. The
            // second is the column caption.
            gridView.Columns.AddVisible("IdeaDate", "Дата");
            gridView.Columns.AddVisible("Ticker", "Инструмент");
            gridView.Columns.AddVisible("IdeaName", "Идея");
            gridView.Columns.AddVisible("RecommendationString", "Рекомендация");
            gridView.Columns.AddVisible("Price", "Цена");
            gridView.Columns.AddVisible("TargetPrice", "Цель");
            gridView.Columns.AddVisible("Forecast", "Прогноз");
            gridView.Columns.AddVisible("Source", "Источник");
            gridView.Columns.AddVisible("Author", "Автор");
            gridView.Columns.AddVisible("Status", "Статус");
            gridControl.DataSource = ideas;
            gridView.DoubleClick += (s, e) => OpenIdea();

            InvestIdeaManager.Instance.IdeasUpdated += Instance_IdeasChanged;
            InvestIdeaManager.Instance.IdeasAdded += Instance_IdeasAdded;
            // Unsubscribing on dispose stops the singleton manager from holding this control and
            // calling UpdateData on it after it is gone.
            Disposed += IdeaListControl_Disposed;
            UpdateData();
        }

        /// <summary>
        /// Fits the column widths to their contents.
        /// </summary>
        public void FitColumns()
        {
            gridView.BestFitColumns();
        }

        public void UpdateData()
        {
            // A null from the manager counts as no ideas and empties the grid.
            var list = InvestIdeaManager.Instance.GetIdeas() ?? new InvestIdeaModel[0];
            // The grid refreshes once for the whole clear-and-refill. The finally block ends the
            // update even if adding throws.
            gridView.BeginDataUpdate();
            try
            {
                ideas.Clear();
                // Active ideas get key 0 and all others 1, and each group then runs newest first.
                // For example, an active idea from last month comes before a closed idea from
                // yesterday.
                foreach (var idea in list.OrderBy(i => i.Status == IdeaStatus.Active ? 0 : 1).ThenByDescending(i => i.IdeaDate))
                    ideas.Add(idea);
            }
            finally
            {
                gridView.EndDataUpdate();
            }
        }

        private void OpenIdea()
        {
            // With no focused row, as in an empty grid, this is null and nothing opens.
            var idea = gridView.GetFocusedRow() as InvestIdeaModel;
            if (idea == null)
                return;
            try
            {
                // The idea's Url is handed to the shell. If starting it fails, the error is logged
                // and not shown to the user.
                Process.Start(idea.Url);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("IdeaListControl.OpenIdea", ex, "error");
            }
        }

        private void Instance_IdeasAdded(int count)
        {
            // The count is not used; any addition rebuilds the full list.
            ScreenGrid.OnUi(this, UpdateData);
        }

        private void Instance_IdeasChanged()
        {
            ScreenGrid.OnUi(this, UpdateData);
        }

        private void IdeaListControl_Disposed(object sender, EventArgs e)
        {
            InvestIdeaManager.Instance.IdeasUpdated -= Instance_IdeasChanged;
            InvestIdeaManager.Instance.IdeasAdded -= Instance_IdeasAdded;
        }

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new MainGridLinesModule(), new MainBackgroundModule(true), new MainFontModule(true, true)), PreferencesItem.Columns };
        }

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
            gridControl.Dock = DockStyle.Fill;
            Controls.Add(gridControl);
            Name = "IdeaListControl";
            Size = new System.Drawing.Size(800, 360);
        }
    }
}
