using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using SELRABEX.Common.Helpers;

namespace Core
{
    /// <summary>
    /// One request to the update address: where it went and why it failed.
    /// </summary>
    public class RequestBind
    {
        public Uri Uri { get; set; }
        public Exception Error { get; set; }
    }

    /// <summary>
    /// Asks the update address (ConnectionInfo WebConnection) for the server's version file, hands
    /// it to ApplicationInfo and reports the outcome; downloads and starts a newer installer when
    /// the user asks for it (UpdateForm).
    /// </summary>
    public class AutomaticUpdater
    {
        public enum UpdateState { Idle, Ready, Found, Downloading, Aborted, Error, IsReadyToInstall, Installing, InstallationError }

        public delegate void StateChangedHandler(UpdateState updateState, int downloadingPercent, double totalSize, Version newVersion);

        private static readonly AutomaticUpdater _instance = new AutomaticUpdater();
        private WebClient _download;
        private string _installerPath;

        public static AutomaticUpdater Instance
        {
            get { return _instance; }
        }

        public event StateChangedHandler StateChanged;

        public UpdateState State { get; private set; }

        public Version OnlineVersion
        {
            get { return ApplicationInfo.Installiation.Version; }
        }

        /// <summary>
        /// The server marks an installation as mandatory by a non-zero installation mode.
        /// </summary>
        public bool MandatoryUpdate
        {
            get { return ApplicationInfo.Installiation.InstallationMode != 0; }
        }

        /// <summary>
        /// Address of the version file for a circuit, relative to the web front-end address.
        /// </summary>
        public static Uri GetVersionUri(WorkingCircuit circuit)
        {
            return new Uri(new Uri(ConnectionInfo.Instance.WebConnection), "version?circuit=" + circuit);
        }

        /// <summary>
        /// Fetches the version file on a background thread; onSuccess gets the asked types and
        /// circuit once ApplicationInfo has accepted the file, onFailure the failed request. With
        /// ask set, a newer installation is announced through StateChanged (Found).
        /// </summary>
        public void CheckVersion(SoftwareTypes types, WorkingCircuit circuit, bool ask, Action<SoftwareTypes, WorkingCircuit> onSuccess, Action<RequestBind> onFailure)
        {
            var bind = new RequestBind();
            new Thread(() =>
            {
                try
                {
                    bind.Uri = GetVersionUri(circuit);
                    string xml;
                    using (var client = new WebClient())
                    {
                        xml = client.DownloadString(bind.Uri);
                    }
                    ApplicationInfo.AcceptSoftwareInformation(xml);
                }
                catch (Exception e)
                {
                    bind.Error = e;
                    LogFileManager.AddError("AutomaticUpdater.CheckVersion", e, "error");
                    onFailure?.Invoke(bind);
                    return;
                }
                onSuccess?.Invoke(types, circuit);
                var online = OnlineVersion;
                if (ask && online != null && online > typeof(AutomaticUpdater).Assembly.GetName().Version && State == UpdateState.Idle)
                    SetState(UpdateState.Found, 0, 0);
            }) { IsBackground = true, Name = "AutomaticUpdater.CheckVersion" }.Start();
        }

        public void DownloadUpdate()
        {
            var info = ApplicationInfo.Installiation;
            if (info.IsEmpty || string.IsNullOrEmpty(info.Url))
            {
                SetState(UpdateState.Error, 0, 0);
                return;
            }
            _installerPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(info.Url).LocalPath));
            _download = new WebClient();
            _download.DownloadProgressChanged += (s, e) =>
                SetState(UpdateState.Downloading, e.ProgressPercentage, e.TotalBytesToReceive / 1048576.0);
            _download.DownloadFileCompleted += OnDownloadCompleted;
            SetState(UpdateState.Downloading, 0, 0);
            _download.DownloadFileAsync(new Uri(info.Url), _installerPath);
        }

        private void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
                SetState(UpdateState.Aborted, 0, 0);
            else if (e.Error != null)
            {
                LogFileManager.AddError("AutomaticUpdater.DownloadUpdate", e.Error, "error");
                SetState(UpdateState.Error, 0, 0);
            }
            else
                SetState(UpdateState.IsReadyToInstall, 100, 0);
        }

        public void AbortUpdateDownload()
        {
            if (State == UpdateState.Downloading && _download != null)
                _download.CancelAsync();
        }

        public void InstallUpdate()
        {
            if (State != UpdateState.IsReadyToInstall)
                return;
            try
            {
                SetState(UpdateState.Installing, 100, 0);
                Process.Start(_installerPath);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("AutomaticUpdater.InstallUpdate", e, "error");
                SetState(UpdateState.InstallationError, 0, 0);
            }
        }

        private void SetState(UpdateState state, int percent, double totalSize)
        {
            State = state;
            StateChanged?.Invoke(state, percent, totalSize, OnlineVersion);
        }
    }
}
