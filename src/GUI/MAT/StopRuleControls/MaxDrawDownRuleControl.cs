/*
 * Edits one drawdown stop rule and keeps a freshly built MaxDrawDownRule in currentRule. Every
 * editor change, SetRule and SetWorkerReport rebuild it from the controls, so GetRule always
 * returns what the controls show. Init only fills the volume label. Once a worker report is
 * supplied, the current drawdown is shown, and each rebuild checks the rule against that report to
 * show or hide the done label.
 */
using System;
using DevExpress.XtraEditors;
using MTS;
using System.Windows.Forms;

namespace GUI.MAT.StopRuleControls
{
    /// <summary>
    /// Editor of the stop rule "По просадке" (MaxDrawDownRule): the drawdown of the robot's capital
    /// at which it stops, whether the open position is closed, and an optional time window.
    /// </summary>
    public class MaxDrawDownRuleControl : XtraUserControl, IRulesControl
    {
        /// <summary>
        /// Only UpdateRule assigns this, and always with a new instance, so the control never
        /// changes a rule it has already handed out through GetRule.
        /// </summary>
        IStopRule currentRule;
        /// <summary>
        /// Null until SetWorkerReport is called; while it is null, UpdateRule skips the check and
        /// the current-value labels stay hidden.
        /// </summary>
        IWorkerReport workerReport;

        public MaxDrawDownRuleControl()
        {
            InitializeComponent();

            lbDescription.Text = MaxDrawDownRule.Description;
            // These labels are meaningful only against a report, so they start hidden and are
            // shown by SetWorkerReport and UpdateRule.
            lbDone.Visible = false;
            lbCurrent.Visible = false;
            lbCurrentValue.Visible = false;

            // Builds the rule from the designer defaults, so GetRule returns a usable rule before
            // SetRule is called.
            UpdateRule();
        }

        public string Caption
        {
            get { return MaxDrawDownRule.ShortName; }
        }

        public RuleType RuleType
        {
            get { return RuleType.MaxDrawDown; }
        }

        /// <summary>
        /// Shows the money at stake: the current price times the largest position the robot may
        /// hold, so the drawdown can be set against it.
        /// </summary>
        public void Init(double currentPrice, double minPosition, double maxPosition)
        {
            // Takes whichever bound is larger in absolute value, so a negative bound counts too:
            // price 250, min -4, max 3 gives 250 × 4 = 1000.
            double volume = currentPrice * Math.Max(Math.Abs(minPosition), Math.Abs(maxPosition));
            lbVolume.Text = string.Format("Объём позиции: {0:N2}", volume);
        }

        public IStopRule GetRule()
        {
            return currentRule;
        }

        public void SetWorkerReport(IWorkerReport workerReport)
        {
            this.workerReport = workerReport;

            // The label is set once here; later edits of the rule don't refresh it, only another
            // SetWorkerReport call does.
            lbCurrentValue.Text = MaxDrawDownRule.GetCurrentValue(workerReport);
            lbCurrent.Visible = true;
            lbCurrentValue.Visible = true;
            // Rebuilding at once lets the done label reflect the new report without waiting for an
            // edit.
            UpdateRule();
        }

        public void SetRule(IStopRule rule)
        {
            // A rule of another type is ignored, leaving the editors and currentRule as they were.
            var drawDownRule = rule as MaxDrawDownRule;
            if (drawDownRule == null)
                return;

            seMaxDrawDown.Value = (decimal)drawDownRule.MaxDrawDown;
            ceClosePosition.Checked = drawDownRule.ClosePosition;
            ceUseTime.Checked = drawDownRule.UseTime;
            // The rule stores times of day but the TimeEdits hold a DateTime, so today's date is
            // added here and stripped again by TimeOfDay in UpdateRule.
            teFrom.Time = DateTime.Today + drawDownRule.TimeFrom;
            teTo.Time = DateTime.Today + drawDownRule.TimeTo;
            // The assignments above can raise EditValueChanged and rebuild from half-set editors;
            // this last call builds the rule from all the new values together.
            UpdateRule();
        }

        private void Editor_EditValueChanged(object sender, EventArgs e)
        {
            UpdateRule();
        }

        private void UpdateRule()
        {
            // The time editors are usable only while the time window is on, but their values are
            // passed to the rule either way.
            teFrom.Enabled = teTo.Enabled = ceUseTime.Checked;
            currentRule = new MaxDrawDownRule((double)seMaxDrawDown.Value, ceClosePosition.Checked, ceUseTime.Checked,
                                              teFrom.Time.TimeOfDay, teTo.Time.TimeOfDay);

            // Reset first, so the label hides again when an edit stops the rule from firing.
            lbDone.Visible = false;
            // A non-null action means the rule would already fire against the supplied report.
            if (workerReport != null && currentRule.CheckRule(DateTime.MinValue, 0, workerReport) != null)
                lbDone.Visible = true;
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer defaults: drawdown 10000 within 0–1000000000, close position on, window
        /// 10:00–18:45 with the window off; every editor sends its changes to
        /// Editor_EditValueChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbDescription = new LabelControl();
            this.labelControl1 = new LabelControl();
            this.seMaxDrawDown = new SpinEdit();
            this.lbVolume = new LabelControl();
            this.ceClosePosition = new CheckEdit();
            this.ceUseTime = new CheckEdit();
            this.teFrom = new TimeEdit();
            this.teTo = new TimeEdit();
            this.lbCurrent = new LabelControl();
            this.lbCurrentValue = new LabelControl();
            this.lbDone = new LabelControl();
            this.SuspendLayout();

            this.lbDescription.Location = new System.Drawing.Point(18, 15);
            this.labelControl1.Location = new System.Drawing.Point(18, 40);
            this.labelControl1.Text = "Максимальная просадка";
            this.seMaxDrawDown.Location = new System.Drawing.Point(291, 37);
            this.seMaxDrawDown.Size = new System.Drawing.Size(90, 20);
            this.seMaxDrawDown.Properties.MinValue = 0;
            this.seMaxDrawDown.Properties.MaxValue = 1000000000;
            this.seMaxDrawDown.Value = 10000;
            this.seMaxDrawDown.EditValueChanged += this.Editor_EditValueChanged;
            this.lbVolume.Location = new System.Drawing.Point(18, 62);
            this.ceClosePosition.Location = new System.Drawing.Point(16, 84);
            this.ceClosePosition.Size = new System.Drawing.Size(180, 19);
            this.ceClosePosition.Properties.Caption = "Закрыть открытую позицию";
            this.ceClosePosition.Checked = true;
            this.ceClosePosition.EditValueChanged += this.Editor_EditValueChanged;
            this.ceUseTime.Location = new System.Drawing.Point(16, 108);
            this.ceUseTime.Size = new System.Drawing.Size(120, 19);
            this.ceUseTime.Properties.Caption = "Время действия";
            this.ceUseTime.EditValueChanged += this.Editor_EditValueChanged;
            this.teFrom.Location = new System.Drawing.Point(150, 107);
            this.teFrom.Size = new System.Drawing.Size(70, 20);
            this.teFrom.Time = DateTime.Today.AddHours(10);
            this.teFrom.EditValueChanged += this.Editor_EditValueChanged;
            this.teTo.Location = new System.Drawing.Point(230, 107);
            this.teTo.Size = new System.Drawing.Size(70, 20);
            this.teTo.Time = DateTime.Today.AddHours(18).AddMinutes(45);
            this.teTo.EditValueChanged += this.Editor_EditValueChanged;
            this.lbCurrent.Location = new System.Drawing.Point(208, 88);
            this.lbCurrent.Text = "Тек. просадка";
            this.lbCurrentValue.Location = new System.Drawing.Point(326, 88);
            this.lbDone.Location = new System.Drawing.Point(395, 88);
            this.lbDone.Text = "ВЫПОЛНЕНО";

            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.AddRange(new Control[] { lbDone, lbCurrentValue, lbCurrent, teTo, teFrom, ceUseTime, ceClosePosition, lbVolume, seMaxDrawDown, labelControl1, lbDescription });
            this.Name = "MaxDrawDownRuleControl";
            this.Size = new System.Drawing.Size(486, 135);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private LabelControl lbDescription;
        private LabelControl labelControl1;
        private SpinEdit seMaxDrawDown;
        private LabelControl lbVolume;
        private CheckEdit ceClosePosition;
        private CheckEdit ceUseTime;
        private TimeEdit teFrom;
        private TimeEdit teTo;
        private LabelControl lbCurrent;
        private LabelControl lbCurrentValue;
        private LabelControl lbDone;
    }
}
