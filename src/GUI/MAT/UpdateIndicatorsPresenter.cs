/*
 * Builds the indicator list for an update view by merging loaded local indicator scripts with the
 * indicators the site manager reports. The constructor subscribes to the view's refresh, request
 * and close events and to the script library's load and compile-error events. Every library load
 * rebuilds the rows and pushes them to the view. Closing the view removes all of these
 * subscriptions and clears the view reference, so ViewShowDialog only works before that.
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
    public class UpdateIndicatorsPresenter
    {
        IUpdateIndicatorsView view;

        public UpdateIndicatorsPresenter(IUpdateIndicatorsView view)
        {
            this.view = view;
            this.view.RefreshIndicatorsListEvent += View_RefreshIndicatorsListEvent;
            this.view.RequestSiteIndicatorEvent += View_RequestSiteIndicatorEvent;
            this.view.ViewClosed += View_ViewClosed;
            // These library subscriptions are removed in View_ViewClosed; otherwise the library
            // would keep calling this presenter after its view is gone.
            ScriptLibrary.IndicatorsLoadedEvent += ScriptLibrary_IndicatorsLoadedEvent;
            ScriptLibrary.IndicatorErrorCompilationEvent += ScriptLibrary_IndicatorErrorCompilationEvent;
        }

        private void ScriptLibrary_IndicatorsLoadedEvent()
        {
            View_RefreshIndicatorsListEvent();
        }

        /// <summary>
        /// Shows the compiler's error text under a caption that names the indicator which failed to
        /// compile.
        /// </summary>
        private void ScriptLibrary_IndicatorErrorCompilationEvent(string errorText, string strategyName)
        {
            view.ShowErrorMessage(errorText, $"Ошибки компиляции индикатора {strategyName}.");
        }

        private void View_RequestSiteIndicatorEvent(int id)
        {
            SiteTorlafenScriptManager.Instance.RequestItemById(id);
        }

        private void View_RefreshIndicatorsListEvent()
        {
            List<IndicatorRow> siteIndicators = GetIndicatorsDataSource();
            view.SetIndicatorsDataSource(siteIndicators);
        }

        /// <summary>
        /// Site rows come first, in the site's order, each merged with the local row whose name
        /// matches ignoring case; the unmatched local rows follow. For example, local {A, B} and
        /// site {b, C} give b carrying B's local data, then C with no local data, then A.
        /// </summary>
        public List<IndicatorRow> GetIndicatorsDataSource()
        {
            List<IndicatorRow> siteStrategies = new List<IndicatorRow>();
            Dictionary<string, IndicatorRow> localIndicators = new Dictionary<string, IndicatorRow>();
            foreach (TorlafenScript stItem in ScriptLibrary.GetIndicatorsList())
            {
                // Only the first script with a given exact name gets a row, because Add would
                // throw on a repeated key.
                if (stItem is TorlafenScriptIndicator st && !localIndicators.ContainsKey(st.Name))
                {
                    // The placeholder site entity has an empty hash, so a row that stays
                    // local-only reports UpdateAction.None.
                    localIndicators.Add(st.Name, new IndicatorRow(new TorlafenScriptEntity { ShortName = st.Name, Hash = String.Empty })
                    {
                        LocalName = st.Name,
                        LocalUpdateDate = st.SourceChanged,
                        LocalHash = ScriptCompiler.GetHashString(st.Source),
                        LocalPath = st.SourcePath
                    });
                }
            }

            foreach (TorlafenScriptEntity ind in SiteTorlafenScriptManager.Instance.GetIndicators())
            {
                // A linear scan lowers both names, because the dictionary itself compares keys
                // case-sensitively.
                var fit = localIndicators.Keys.FirstOrDefault(k => k.ToLower() == ind.ShortName.ToLower());
                IndicatorRow row = null;
                if (fit != null)
                {
                    row = localIndicators[fit];
                    row.SiteItem = ind;
                    // Removing the matched key stops it from matching again and keeps it out of
                    // the local-only rows appended below.
                    localIndicators.Remove(fit);
                }
                else
                {
                    // A site item with no local match gets empty local fields, so its action is
                    // Add whenever the site gives a hash.
                    row = new IndicatorRow(ind);
                }
                siteStrategies.Add(row);
            }

            foreach(var val in localIndicators.Values)
            {
                siteStrategies.Add(val);
            }
            return siteStrategies;
        }

        private void View_ViewClosed()
        {
            view.RefreshIndicatorsListEvent -= View_RefreshIndicatorsListEvent;
            view.RequestSiteIndicatorEvent -= View_RequestSiteIndicatorEvent;
            view.ViewClosed -= View_ViewClosed;
            view = null;
            ScriptLibrary.IndicatorsLoadedEvent -= ScriptLibrary_IndicatorsLoadedEvent;
            ScriptLibrary.IndicatorErrorCompilationEvent -= ScriptLibrary_IndicatorErrorCompilationEvent;
        }

        public void ViewShowDialog(string filterText, bool strategy)
        {
            view.ViewShowDialog(filterText, strategy);
        }
    }
}
