namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Managers;
    using GUI.MAT;
    using MTS;
    using SELRABEX.Common.Helpers;
    using TA.Script;

    /// <summary>
    /// The robots' and the news windows' part of the data pump: every second the signals of the
    /// running robots go to the signal windows and the news changes NewsManager has gathered
    /// (TryGetChanges) to the news windows; the strategy libraries get the strategy list when they
    /// subscribe, when the strategy files change and whenever it is handed on with UpdateLibraries.
    /// </summary>
    public partial class Engine
    {
        private readonly List<SignalsControl> _signals = new List<SignalsControl>();
        private readonly List<StrategiesLibrary> _libraries = new List<StrategiesLibrary>();
        private readonly List<NewsControl> _news = new List<NewsControl>();
        private System.Threading.Timer _robotsTimer;

        private void StartRobotsTimer()
        {
            lock (_locker)
                if (_robotsTimer == null)
                    _robotsTimer = new System.Threading.Timer(OnRobotsTimer, null, 1000, 1000);
        }

        public void SubscribeSignals(SignalsControl control)
        {
            lock (_locker)
                if (!_signals.Contains(control))
                    _signals.Add(control);
            StartRobotsTimer();
        }

        public void UnsubscribeSignals(SignalsControl control)
        {
            lock (_locker)
                _signals.Remove(control);
        }

        public void SubscribeLibrary(StrategiesLibrary control)
        {
            lock (_locker)
                if (!_libraries.Contains(control))
                    _libraries.Add(control);
            var strategies = ScriptsManager.Instance.ObtainLoadedStrategies(false) ?? new List<MTSItem>();
            ScreenGrid.OnUi(control, () => control.UpdateData(strategies));
            StartRobotsTimer();
        }

        public void UnsubscribeLibraries(StrategiesLibrary control)
        {
            lock (_locker)
                _libraries.Remove(control);
        }

        /// <summary>
        /// Hands the strategy list to every subscribed library.
        /// </summary>
        public void UpdateLibraries(IEnumerable<MTSItem> strategies)
        {
            var list = strategies.ToList();
            List<StrategiesLibrary> libraries;
            lock (_locker)
                libraries = _libraries.ToList();
            foreach (var library in libraries)
                ScreenGrid.OnUi(library, () => library.UpdateData(list));
        }

        /// <summary>
        /// The window gets the news NewsManager holds now, then each change.
        /// </summary>
        public void SubscribeNews(NewsControl control)
        {
            lock (_locker)
            {
                if (_news.Contains(control))
                    return;
                _news.Add(control);
            }
            Core.SubscriptionManager.Instance.SubscribeNews();
            StartRobotsTimer();
        }

        public void UnsubscribeNews(NewsControl control)
        {
            lock (_locker)
                if (!_news.Remove(control))
                    return;
            Core.SubscriptionManager.Instance.UnsubscribeNews();
        }

        private void OnRobotsTimer(object state)
        {
            try
            {
                List<SignalsControl> signalControls;
                List<NewsControl> newsControls;
                lock (_locker)
                {
                    signalControls = _signals.ToList();
                    newsControls = _news.ToList();
                }
                if (signalControls.Count > 0)
                {
                    // Every signal of every robot goes out, so the windows also see the state
                    // changes of signals they already show.
                    var signals = MTSManager.Instance.GetMTSList(null).SelectMany(w => w.GetSignals()).ToList();
                    foreach (var control in signalControls)
                        ScreenGrid.OnUi(control, () => control.UpdateData(signals));
                }
                IEnumerable<MTSItem> strategies;
                if (ScriptLibrary.TryGetLoadedStrategiesWhenUpdate(out strategies))
                    UpdateLibraries(strategies);
                IEnumerable<KeyValuePair<int, Operation>> changes;
                if (NewsManager.Instance.TryGetChanges(out changes))
                {
                    var list = changes.ToList();
                    foreach (var control in newsControls)
                        ScreenGrid.OnUi(control, () => control.UpdateNewsData(list));
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("Engine robots update", e, "error");
            }
        }
    }
}
