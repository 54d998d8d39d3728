/*
 * Builds the strategy list for an update view by merging loaded local strategy scripts with the
 * strategies the site manager reports. View events and static script-library events drive
 * refreshes and error messages. On every strategies-loaded event the presenter rebuilds the list
 * and hands it to the view. When the view closes, every handler is detached and the view reference
 * is cleared, after which ViewShowDialog cannot be used.
 */
using SELRABEX.Common.DataStructures;
using Core;
using GUI.MAT;
using System;
using System.Collections.Generic;
using System.Linq;
using TA.Script;

namespace GUI.MAT
{
    public class UpdateStrategiesPresenter
    {
        IUpdateStrategiesView view;

        public UpdateStrategiesPresenter(IUpdateStrategiesView view)
        {
            this.view = view;
            this.view.RefreshStrategyListEvent += View_RefreshStrategyListEvent;
            this.view.RequestSiteStrategyEvent += View_RequestSiteStrategyEvent;
            this.view.ViewClosed += View_ViewClosed;
            // The library events are detached again in View_ViewClosed so the library stops
            // reaching this presenter once its view closes.
            ScriptLibrary.StrategiesLoadedEvent += ScriptLibrary_StrategiesLoadedEvent;
            ScriptLibrary.StrategyErrorCompilationEvent += ScriptLibrary_StrategyErrorCompilationEvent;
        }

        private void ScriptLibrary_StrategiesLoadedEvent()
        {
            View_RefreshStrategyListEvent();
        }

        private void ScriptLibrary_StrategyErrorCompilationEvent(string errorText, string strategyName)
        {
            // Shows the compiler's error text under a caption naming the strategy that failed to
            // compile.
            view.ShowErrorMessage(errorText, $"Ошибки компиляции стратегии {strategyName}.");
        }

        private void View_RequestSiteStrategyEvent(int id)
        {
            // Forwards the id chosen in the view to the site manager singleton.
            SiteTorlafenScriptManager.Instance.RequestItemById(id);
        }

        private void View_RefreshStrategyListEvent()
        {
            List<StrategyRow> siteStrategies = GetStrategiesDataSource();
            view.SetStrategiesDataSource(siteStrategies);
        }

        /// <summary>
        /// Strategies are matched on Name, whereas indicators use ShortName. Site rows come first
        /// in site order, and each one adopts the local row whose name is equal ignoring case. The
        /// leftover local rows are added at the end.
        /// </summary>
        public List<StrategyRow> GetStrategiesDataSource()
        {
            List<StrategyRow> rowsList = new List<StrategyRow>();
            Dictionary<string, StrategyRow> localItems = new Dictionary<string, StrategyRow>();
            foreach (TorlafenScript item in ScriptLibrary.GetStrategiesList())
            {
                // A second local strategy with the same exact name is skipped, since the
                // dictionary key must be unique.
                if (item is TorlafenScriptStrategy st && !localItems.ContainsKey(st.Name))
                {
                    // The placeholder has an empty hash, so a local-only row reports None, and it
                    // has an empty IndicatorIds list rather than null.
                    localItems.Add(st.Name, new StrategyRow(new TorlafenScriptEntity { Name = st.Name, Hash = String.Empty, IndicatorIds = new List<int>() })
                    {
                        LocalName = st.Name,
                        LocalUpdateDate = st.SourceChanged,
                        LocalHash = ScriptCompiler.GetHashString(st.Source),
                        LocalPath = st.SourcePath
                    });
                }
            }

            foreach (TorlafenScriptEntity sting in SiteTorlafenScriptManager.Instance.GetStrategies())
            {
                // Names are compared after lowering both sides, so "Trend" on the site joins the
                // local "trend".
                var fit = localItems.Keys.FirstOrDefault(k => k.ToLower() == sting.Name.ToLower());
                StrategyRow row = null;
                if (fit != null)
                {
                    row = localItems[fit];
                    row.SiteItem = sting;
                    // Dropping the key keeps a matched local row from also being appended as
                    // local-only.
                    localItems.Remove(fit);
                }
                else
                {
                    // A site-only strategy has no local hash, so it reports Add when its site hash
                    // is set.
                    row = new StrategyRow(sting);
                }
                rowsList.Add(row);
            }

            foreach (var val in localItems.Values)
                rowsList.Add(val);

            return rowsList;
        }

        private void View_ViewClosed()
        {
            view.RefreshStrategyListEvent -= View_RefreshStrategyListEvent;
            view.RequestSiteStrategyEvent -= View_RequestSiteStrategyEvent;
            view.ViewClosed -= View_ViewClosed;
            view = null;
            ScriptLibrary.StrategiesLoadedEvent -= ScriptLibrary_StrategiesLoadedEvent;
            ScriptLibrary.StrategyErrorCompilationEvent -= ScriptLibrary_StrategyErrorCompilationEvent;
        }

        public void ViewShowDialog(string filterText = null, bool strategy = true)
        {
            view.ViewShowDialog(filterText, strategy);
        }
    }
}
