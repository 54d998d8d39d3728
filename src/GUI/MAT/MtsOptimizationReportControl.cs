/*
 * Shows the result of one robot's optimization as a heat map of one chosen measure over one or two
 * of its parameters. SetupSources binds the window to a worker and a driver. A result passed in is
 * drawn at once; otherwise the window waits in progress mode until the manager raises
 * OnOptimizationResultReady for that same worker. SetResult stores the result, leaves progress
 * mode and calls ShowResult, which rebuilds the chart's captions, colors, range and data from the
 * selected measure. The combo box and RefreshControl call ShowResult again, and saved colors and
 * ranges are read afresh each time, so changed settings apply on the next redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Core.Extensions;
using MTS;
using TA;

namespace GUI.MAT
{
    /// <summary>
    /// Отчёт об оптимизации робота: тепловая карта одного показателя (доходность, профит фактор, ...)
    /// по значениям одного или двух оптимизируемых параметров. Результат приходит из SetupSources
    /// (загруженный файл) или от MTSManager, когда оптимизация этого робота закончится.
    /// </summary>
    public class MtsOptimizationReportControl : ADControl, IOptimizationReport
    {
        /// <summary>
        /// mtsManager delivers finished results and takes cancel requests. reportsManager saves
        /// results and is told when this window goes away.
        /// </summary>
        private readonly MTSManager mtsManager;
        private readonly IReportsManager reportsManager;
        /// <summary>
        /// worker is the robot this window reports on, and incoming results are matched against it
        /// by reference. driver is what a cancel request is sent for.
        /// </summary>
        private IWorkerReport worker;
        private IMTSDriver driver;
        /// <summary>
        /// result stays null until a result is set; ShowResult and Save do nothing while it is
        /// null.
        /// </summary>
        private OptimizationResult result;
        private bool progressIndication;

        private PanelControl panelTop;
        private ComboBoxEdit cbKind;
        private LabelControl lbInfo;
        private SimpleButton sbSave;
        private SimpleButton sbCancel;
        private OptimizationChart.OptimizationChart chart;

        public MtsOptimizationReportControl(BaseForm parent, MTSManager mtsManager, IReportsManager reportsManager)
            : base(parent)
        {
            this.mtsManager = mtsManager;
            this.reportsManager = reportsManager;
            InitializeComponent();
            Type = FormType.MTSOptimizationReport;

            // One combo item per Kind value, keyed by its int value so ShowResult can cast the key
            // back to the Kind; the shown text is the value's Description attribute.
            foreach (OptimizationResult.Kind kind in Enum.GetValues(typeof(OptimizationResult.Kind)))
                cbKind.Properties.Items.Add(new ComboBoxItem(kind.GetDescriptionAttribute().Description, (int)kind));
            // The first kind is selected before the handler is attached, so this selection
            // triggers no redraw; ShowResult would return anyway while result is null.
            cbKind.SelectedIndex = 0;
            cbKind.SelectedIndexChanged += (s, e) => ShowResult();

            // The manager outlives this control, so this subscription is removed again in the
            // Disposed handler.
            mtsManager.OnOptimizationResultReady += MtsManager_OnOptimizationResultReady;
            Disposed += MtsOptimizationReportControl_Disposed;
        }

        #region Settings (OptimizationChartPreferencesModule, MainSettingsModule)

        /// <summary>
        /// These four pass straight through to the chart, so they can only be used after
        /// InitializeComponent has created it.
        /// </summary>
        [SaveInConfig] public Color LabelBackgroundColor { get { return chart.LabelBackgroundColor; } set { chart.LabelBackgroundColor = value; } }
        [SaveInConfig] public Color LabelFontColor { get { return chart.LabelFontColor; } set { chart.LabelFontColor = value; } }
        [SaveInConfig] public Color ChartCaptionColor { get { return chart.CaptionColor; } set { chart.CaptionColor = value; } }
        [SaveInConfig] public Color ChartCrosshairColor { get { return chart.CrosshairColor; } set { chart.CrosshairColor = value; } }

        /// <summary>
        /// The four colors are copied into a new ColorSchema on every ShowResult, so a changed
        /// color shows on the next redraw.
        /// </summary>
        [SaveInConfig] public Color ColorUpperZero { get; set; } = Color.FromArgb(0, 80, 0);
        [SaveInConfig] public Color ColorUpperEnd { get; set; } = Color.Lime;
        [SaveInConfig] public Color ColorLowerZero { get; set; } = Color.FromArgb(80, 0, 0);
        [SaveInConfig] public Color ColorLowerEnd { get; set; } = Color.Red;

        /// <summary>
        /// Per-measure ranges that GetRange hands to the chart as Min, Middle and Max. For example,
        /// profit factor defaults to 0, 1 and 3, and drawdown defaults to -100, -20 and 0.
        /// </summary>
        [SaveInConfig] public double YieldPercentMax { get; set; } = 100;
        [SaveInConfig] public double YieldPercentMiddle { get; set; }
        [SaveInConfig] public double YieldPercentMin { get; set; } = -100;
        [SaveInConfig] public double ProfitFactorMax { get; set; } = 3;
        [SaveInConfig] public double ProfitFactorMiddle { get; set; } = 1;
        [SaveInConfig] public double ProfitFactorMin { get; set; }
        [SaveInConfig] public double RecoveryFactorMax { get; set; } = 5;
        [SaveInConfig] public double RecoveryFactorMiddle { get; set; } = 1;
        [SaveInConfig] public double RecoveryFactorMin { get; set; }
        [SaveInConfig] public double MaxDrawDownPercentMax { get; set; }
        [SaveInConfig] public double MaxDrawDownPercentMiddle { get; set; } = -20;
        [SaveInConfig] public double MaxDrawDownPercentMin { get; set; } = -100;
        [SaveInConfig] public double ProfitablePartPercentMax { get; set; } = 100;
        [SaveInConfig] public double ProfitablePartPercentMiddle { get; set; } = 50;
        [SaveInConfig] public double ProfitablePartPercentMin { get; set; }
        [SaveInConfig] public double AverageDealPercentMax { get; set; } = 5;
        [SaveInConfig] public double AverageDealPercentMiddle { get; set; }
        [SaveInConfig] public double AverageDealPercentMin { get; set; } = -5;
        [SaveInConfig] public double DealsCountMax { get; set; } = 1000;
        [SaveInConfig] public double DealsCountMiddle { get; set; } = 100;
        [SaveInConfig] public double DealsCountMin { get; set; }

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new OptimizationChart.MainSettingsModule(), new OptimizationChart.OptimizationChartPreferencesModule()) };
        }

        public override void RefreshControl()
        {
            base.RefreshControl();
            ShowResult();
        }

        /// <summary>
        /// The user range of a measure (Min, Middle, Max); measures with no range of their own take
        /// the data range.
        /// </summary>
        private OptimizationChart.RangeSchema GetRange(OptimizationResult.Kind kind)
        {
            switch (kind)
            {
                case OptimizationResult.Kind.YieldPercent: return new OptimizationChart.RangeSchema { Min = YieldPercentMin, Middle = YieldPercentMiddle, Max = YieldPercentMax };
                case OptimizationResult.Kind.ProfitFactor: return new OptimizationChart.RangeSchema { Min = ProfitFactorMin, Middle = ProfitFactorMiddle, Max = ProfitFactorMax };
                case OptimizationResult.Kind.RecoveryFactor: return new OptimizationChart.RangeSchema { Min = RecoveryFactorMin, Middle = RecoveryFactorMiddle, Max = RecoveryFactorMax };
                case OptimizationResult.Kind.MaxDrawDownPercent: return new OptimizationChart.RangeSchema { Min = MaxDrawDownPercentMin, Middle = MaxDrawDownPercentMiddle, Max = MaxDrawDownPercentMax };
                case OptimizationResult.Kind.ProfitablePartPercent: return new OptimizationChart.RangeSchema { Min = ProfitablePartPercentMin, Middle = ProfitablePartPercentMiddle, Max = ProfitablePartPercentMax };
                case OptimizationResult.Kind.AverageDealPercent: return new OptimizationChart.RangeSchema { Min = AverageDealPercentMin, Middle = AverageDealPercentMiddle, Max = AverageDealPercentMax };
                case OptimizationResult.Kind.DealsCount: return new OptimizationChart.RangeSchema { Min = DealsCountMin, Middle = DealsCountMiddle, Max = DealsCountMax };
                // Kinds without a saved range use the data's own extremes with their midpoint as
                // Middle: Min 2 and Max 8 give Middle 5. With no result, or no data for the kind,
                // an empty RangeSchema is returned.
                default:
                    var data = result?[kind];
                    return data == null ? new OptimizationChart.RangeSchema() : new OptimizationChart.RangeSchema { Min = data.Min, Middle = (data.Min + data.Max) / 2, Max = data.Max };
            }
        }

        #endregion

        #region IOptimizationReport

        /// <summary>
        /// worker and driver are stored before ProgressIndication is set, because its setter reads
        /// driver to decide whether Cancel is shown. The caption prefers the file name of a loaded
        /// report over the strategy name. Without a result the window waits for
        /// MtsManager_OnOptimizationResultReady.
        /// </summary>
        public void SetupSources(IWorkerReport mts, IMTSDriver driver, OptimizationResult result = null, string fileName = null)
        {
            this.worker = mts;
            this.driver = driver;
            if (BaseForm != null)
                BaseForm.Text = string.Format("{0}: {1}", ProjectResources.MTSOptimizationReportCaption, fileName ?? mts?.StrategyName);
            if (result != null)
                SetResult(result);
            else
                ProgressIndication = true;
        }

        public bool ProgressIndication
        {
            get { return progressIndication; }
            set
            {
                // Cancel shows only while running, and only when there is a driver to cancel. Save
                // is enabled only when not running and a result is in hand. The label is written
                // only when turning on; SetResult replaces it when turning off.
                progressIndication = value;
                sbCancel.Visible = value && driver != null;
                sbSave.Enabled = !value && result != null;
                if (value)
                    lbInfo.Text = "Идёт оптимизация...";
            }
        }

        public void CloseForm()
        {
            BaseForm?.Close();
        }

        public Form OwnerForm
        {
            get { return BaseForm; }
        }

        #endregion

        /// <summary>
        /// Results that arrive while worker is still null, before SetupSources, are dropped. The
        /// update is passed through ScreenGrid.OnUi with this control so that SetResult runs on the
        /// UI side.
        /// </summary>
        private void MtsManager_OnOptimizationResultReady(MTSWorker tester, OptimizationResult optimizationResult)
        {
            // Only the robot this window was opened for is shown.
            if (worker == null || !ReferenceEquals(tester, worker))
                return;
            ScreenGrid.OnUi(this, () => SetResult(optimizationResult));
        }

        private void SetResult(OptimizationResult optimizationResult)
        {
            // result must be assigned before ProgressIndication is cleared, since the setter
            // enables Save only when result is not null.
            result = optimizationResult;
            ProgressIndication = false;
            var selected = result.SelectedParameters;
            lbInfo.Text = string.Format("{0}; время оптимизации {1:hh\\:mm\\:ss}; параметры: {2}", worker?.StrategyName, result.TotalTime,
                                        string.Join(", ", selected.Select(p => p.Name)));
            ShowResult();
        }

        private void ShowResult()
        {
            // There is nothing to draw before a result arrives or when no kind is selected.
            if (result == null || cbKind.SelectedItem == null)
                return;
            var kind = (OptimizationResult.Kind)((ComboBoxItem)cbKind.SelectedItem).Key;
            var selected = result.SelectedParameters;
            chart.Caption = kind.GetDescriptionAttribute().Description;
            // The first selected parameter labels the X axis and the second labels the Y axis.
            // With a single parameter the Y caption is empty; with none, both are.
            chart.CaptionX = selected.Length > 0 ? selected[0].Name : "";
            chart.CaptionY = selected.Length > 1 ? selected[1].Name : "";
            chart.ColorSchema = new OptimizationChart.ColorSchema
            {
                UpperZeroColor = ColorUpperZero,
                UpperEndColor = ColorUpperEnd,
                LowerZeroColor = ColorLowerZero,
                LowerEndColor = ColorLowerEnd
            };
            // The range comes from the saved settings or, for other kinds, from this result's own
            // data; see GetRange.
            chart.Range = GetRange(kind);
            chart.Data = result[kind];
            // Invalidate makes the chart repaint with everything set above.
            chart.Invalidate();
        }

        private void sbSave_Click(object sender, EventArgs e)
        {
            // The button is already disabled without a result, but this check also covers a
            // missing worker.
            if (result != null && worker != null)
                reportsManager.SaveOptimization(worker, result);
        }

        private void sbCancel_Click(object sender, EventArgs e)
        {
            // Without a driver Cancel is never made visible, so this check only guards against a
            // stray click.
            if (driver != null)
                mtsManager.CancelOptimization(driver);
        }

        private void MtsOptimizationReportControl_Disposed(object sender, EventArgs e)
        {
            // Unsubscribing stops the longer-lived manager from holding and calling into a
            // disposed window. The reports manager is told that this report is gone.
            mtsManager.OnOptimizationResultReady -= MtsManager_OnOptimizationResultReady;
            reportsManager.RemoveOptimizationReport(this);
        }

        /// <summary>
        /// Save starts disabled and Cancel starts hidden until ProgressIndication or SetResult
        /// changes them. The chart is added before the panel because WinForms docks controls from
        /// the end of the collection backwards. That way the top panel takes its strip first, and
        /// the Fill chart gets the rest.
        /// </summary>
        private void InitializeComponent()
        {
            panelTop = new PanelControl { Dock = DockStyle.Top, Height = 30, BorderStyle = BorderStyles.NoBorder };
            cbKind = new ComboBoxEdit { Location = new Point(4, 5), Size = new Size(180, 20) };
            cbKind.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            sbSave = new SimpleButton { Text = "Сохранить", Location = new Point(190, 4), Size = new Size(80, 22), Enabled = false };
            sbSave.Click += sbSave_Click;
            sbCancel = new SimpleButton { Text = "Отменить", Location = new Point(276, 4), Size = new Size(80, 22), Visible = false };
            sbCancel.Click += sbCancel_Click;
            lbInfo = new LabelControl { Location = new Point(364, 8), AutoSizeMode = LabelAutoSizeMode.Horizontal };
            panelTop.Controls.AddRange(new Control[] { cbKind, sbSave, sbCancel, lbInfo });
            chart = new OptimizationChart.OptimizationChart { Dock = DockStyle.Fill };
            // A right click on the chart asks the hosting form for the window's menu, as on the price charts.
            chart.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) OnShowPopup(Control.MousePosition); };
            Controls.Add(chart);
            Controls.Add(panelTop);
            Name = "MtsOptimizationReportControl";
            Size = new Size(640, 480);
        }
    }
}
