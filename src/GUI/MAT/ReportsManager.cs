using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Core;
using GUI.Charting;
using MTS;
using MTS.BatchOptimization;
using MTS.Reports;
using MTS.Saving;
using MTS.Saving.Reports;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA;
using TA.Script;

namespace GUI.MAT
{
    /// <summary>
    /// The robots' report windows: which report shows which robot, reports saved to and loaded
    /// from files (a robot with its signals and trades, or an optimization result), refreshes
    /// after a test, and the equity and signal charts opened from a report. MTSManager reaches it
    /// as its ReportsManager.
    /// </summary>
    public class ReportsManager : IReportsManager
    {
        private const string ReportFilter = "Отчёт робота (*.xml)|*.xml";
        private const string OptimizationFilter = "Результат оптимизации (*.optim)|*.optim";

        private static readonly object instanceLocker = new object();
        private static ReportsManager instance;

        private readonly object locker = new object();
        private readonly List<IMTSReport> reports = new List<IMTSReport>();
        private readonly List<IOptimizationReport> optimizationReports = new List<IOptimizationReport>();
        private readonly Dictionary<int, MTSWorker> loadedWorkers = new Dictionary<int, MTSWorker>();
        private readonly Dictionary<int, ReadOnlyCollection<IndicatorToDraw>> indicators = new Dictionary<int, ReadOnlyCollection<IndicatorToDraw>>();
        /// <summary>
        /// Robots read from report files get ids from here on, apart from those of the live
        /// robots (which count from 1).
        /// </summary>
        private const int LoadedIdBase = 1000000;
        private int lastLoadedId = LoadedIdBase;

        public static ReportsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLocker)
                    {
                        if (instance == null)
                        {
                            instance = new ReportsManager();
                            MTSManager.Instance.ReportsManager = instance;
                        }
                    }
                }
                return instance;
            }
        }

        private ReportsManager()
        {
            MTSManager.Instance.OnWorkerKilled += worker =>
            {
                foreach (var report in GetReports(worker.MTSID))
                    ExecWithInvoke(report.CloseForm);
            };
        }

        public Action<Action> ExecWithInvoke
        {
            get { return MainForm.ExecWithInvoke; }
        }

        public bool Closing
        {
            get { return MainForm.Instance == null || MainForm.Instance.Closing; }
        }

        #region robot reports

        /// <summary>
        /// A report window shows one robot (by MTSID) until it closes.
        /// </summary>
        public void AddMTSReport(IMTSReport report)
        {
            lock (locker)
            {
                if (reports.Contains(report))
                    return;
                reports.Add(report);
            }
            var form = report.OwnerForm;
            if (form != null)
                form.FormClosed += (s, e) => RemoveMTSReport(report);
        }

        /// <summary>
        /// Opens a report window on the robot; linkParent, when set, is the link group
        /// (BaseForm.LinkGroupEnum) of the window that asked for it.
        /// </summary>
        public Form AddMTSReport(MTSWorker mts, int linkParent = 0)
        {
            var existing = GetMTSReport(mts.MTSID);
            if (existing != null && existing.OwnerForm != null)
            {
                existing.OwnerForm.Activate();
                return existing.OwnerForm;
            }
            BaseForm form = BaseForm.BuildForm(FormType.MTSReport, new Filter(mts.MTSID));
            if (linkParent != 0)
                form.LinkGroup = (BaseForm.LinkGroupEnum)linkParent;
            var report = (IMTSReport)form.control;
            report.SetupSources(mts.MTSID, mts, mts, mts, null);
            AddMTSReport(report);
            report.UpdateData(true);
            form.Show();
            return form;
        }

        public void RemoveMTSReport(IMTSReport report)
        {
            int id = report.MTSID;
            MTSWorker test = null;
            lock (locker)
            {
                reports.Remove(report);
                if (reports.Any(r => r.MTSID == id))
                    return;
                // A robot read from a file, or tested for the report, lives as long as a window
                // shows it.
                if (loadedWorkers.ContainsKey(id))
                {
                    loadedWorkers[id].Dispose();
                    loadedWorkers.Remove(id);
                }
                else
                {
                    test = MTSManager.Instance.GetMTS(id);
                }
            }
            if (test != null && test.IsTest)
                MTSManager.Instance.KillWorker(test);
        }

        public IMTSReport GetMTSReport(int mtsId)
        {
            lock (locker)
                return reports.FirstOrDefault(r => r.MTSID == mtsId);
        }

        private List<IMTSReport> GetReports(int mtsId)
        {
            lock (locker)
                return reports.Where(r => r.MTSID == mtsId).ToList();
        }

        /// <summary>
        /// Reads a robot's report (robot, signals, trades) from a file the user picks and shows
        /// it in the report; the report's MTSID stays negative when nothing is read.
        /// </summary>
        public void LoadReport(IMTSReport report)
        {
            report.MTSID = -1;
            string fileName;
            using (var dialog = new OpenFileDialog { Filter = ReportFilter, InitialDirectory = ApplicationPaths.Reports })
            {
                if (dialog.ShowDialog(report.OwnerForm) != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }
            try
            {
                var saver = new ReportSignalsSaver(fileName, WorkingModes.FromFile);
                MTSWorker mts = saver.Mts;
                lock (locker)
                {
                    mts.MTSID = ++lastLoadedId;
                    loadedWorkers[mts.MTSID] = mts;
                }
                report.SetupSources(mts.MTSID, mts, mts, mts, null);
            }
            catch (Exception ex)
            {
                report.MTSID = -1;
                LogFileManager.AddError("ReportsManager.LoadReport", ex);
                MessageBox.Show(report.OwnerForm, string.Format("Не удалось загрузить отчёт: {0}", ex.Message), "Отчёт робота",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the robot of the report, with its signals and trades, to a file the user picks.
        /// </summary>
        public void SaveReport(IMTSReport report)
        {
            var mts = report.GetWorkerReport() as MTSWorker;
            if (mts == null)
                return;
            using (var dialog = new SaveFileDialog { Filter = ReportFilter, InitialDirectory = ApplicationPaths.Reports, FileName = mts.StrategyName })
            {
                if (dialog.ShowDialog(report.OwnerForm) != DialogResult.OK)
                    return;
                new ReportSignalsSaver(mts).SaveToFile(dialog.FileName);
            }
        }

        /// <summary>
        /// After a test or a robot's new signal the robot's reports show its new results. The
        /// refresh is queued on the main window's thread: a robot signals holding its UpdateLocker,
        /// which a report's refresh waits for.
        /// </summary>
        public void UpdateReports(MTSWorker worker)
        {
            foreach (var report in GetReports(worker.MTSID))
            {
                report.MarkForRefresh();
                MainForm.InvokeAction(report.TryToRefresh);
            }
        }

        /// <summary>
        /// Reports whose robot is no longer among the given ones close; the others refresh.
        /// </summary>
        public void RefreshReports(IList<IWorkerReport> list)
        {
            List<IMTSReport> all;
            lock (locker)
                all = reports.ToList();
            foreach (var report in all)
            {
                if (report.MTSID >= 0 && list.All(w => w.MTSID != report.MTSID))
                {
                    ExecWithInvoke(report.CloseForm);
                    continue;
                }
                report.MarkForRefresh();
                ExecWithInvoke(report.TryToRefresh);
            }
        }

        /// <summary>
        /// Indicators the robot draws for the instrument; its signals chart shows them.
        /// </summary>
        public void UpdateIndicators(int mtsId, int idfi, ReadOnlyCollection<IndicatorToDraw> readOnlyCollection)
        {
            lock (locker)
                indicators[mtsId] = readOnlyCollection;
        }

        #endregion

        #region charts

        /// <summary>
        /// The robot's equity curve in an equity chart.
        /// </summary>
        public void DrawEquityChart(IMTSReport mtsReport)
        {
            var mts = mtsReport.GetWorkerReport() as MTSWorker;
            if (mts == null)
                return;
            ExecWithInvoke(() => EquityChartingControl.BuildNewChart(mts).Show());
        }

        /// <summary>
        /// A chart of the robot's instrument with the robot's signals on it.
        /// </summary>
        public void DrawSignalsChart(IMTSReport mtsReport)
        {
            var worker = mtsReport.GetWorkerReport();
            if (worker == null || worker.TradingSecurity == null)
                return;
            ExecWithInvoke(() =>
            {
                var form = BaseForm.BuildForm(FormType.Chart, new Filter(worker.TradingSecurity.IdFI));
                var chart = form.control as ChartingControl;
                if (chart != null)
                    chart.ToolBarItemChecked(new ToolBarActionAndData(ToolBarAction.IndSignals, worker, AdSubMenus.asmIndicators), true, true);
                form.Show();
            });
        }

        #endregion

        #region optimization

        /// <summary>
        /// Writes an optimization result with the robot's test settings to a file the user picks.
        /// </summary>
        public void SaveOptimization(IWorkerReport workerReport, OptimizationResult result)
        {
            using (var dialog = new SaveFileDialog { Filter = OptimizationFilter, InitialDirectory = ApplicationPaths.Reports, FileName = workerReport.StrategyName })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                var parameters = workerReport as IParametersOfMTS;
                var template = new OptimizationTemplate
                {
                    IdFi = workerReport.TradingSecurity != null ? workerReport.TradingSecurity.IdFI : 0,
                    TimeFrameIntParam = workerReport.WorkingTimeframe
                };
                OptimizationAndReportSaver.SaveOptimizationResult(workerReport, result, (workerReport as MTSWorker)?.Item, dialog.FileName,
                                                                  parameters, template);
            }
        }

        /// <summary>
        /// Reads an optimization result from a file the user picks and shows it in an
        /// optimization report window.
        /// </summary>
        public void LoadOptimization()
        {
            string fileName;
            using (var dialog = new OpenFileDialog { Filter = OptimizationFilter, InitialDirectory = ApplicationPaths.Reports })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }
            SaverObject saved;
            try
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    saved = (SaverObject)new BinaryFormatter().Deserialize(stream);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("ReportsManager.LoadOptimization", ex);
                MessageBox.Show(string.Format("Не удалось загрузить результат оптимизации: {0}", ex.Message), "Оптимизация",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var form = BaseForm.BuildForm(FormType.MTSOptimizationReport, null);
            var report = (IOptimizationReport)form.control;
            report.SetupSources(saved, null, saved.Result, fileName);
            lock (locker)
                optimizationReports.Add(report);
            form.FormClosed += (s, e) => RemoveOptimizationReport(report);
            form.Show();
        }

        public void RemoveOptimizationReport(IOptimizationReport report)
        {
            lock (locker)
                optimizationReports.Remove(report);
        }

        #endregion
    }
}
