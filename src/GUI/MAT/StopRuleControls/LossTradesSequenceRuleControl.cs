/*
 * Wraps a loss-trade-sequence stop rule in an editor: the spin edit (whole numbers 1 to 100) and
 * the close-position check box are turned into a new LossTradesSequenceRule by UpdateRule each
 * time either changes, and GetRule hands out that latest object. SetWorkerReport stores a report
 * and shows the rule's current value from it. From then on, UpdateRule also checks the rule
 * against that report to show or hide the done label.
 */
using System;
using DevExpress.XtraEditors;
using MTS;
using System.Windows.Forms;

namespace GUI.MAT.StopRuleControls
{
    public partial class LossTradesSequenceRuleControl : XtraUserControl, IRulesControl
    {
        IStopRule currentRule;
        IWorkerReport workerReport;

        public LossTradesSequenceRuleControl()
        {
            InitializeComponent();

            lbDescription.Text = LossTradesSequenceRule.Description;
            lbDone.Visible = false;
            lbMaxSeqCurrent.Visible = false;
            lbMaxSeqCurrentValue.Visible = false;

            // Builds the first rule from the designer defaults (10, checked), so GetRule does not
            // return null after construction.
            UpdateRule();
        }

        public string Caption
        {
            get { return MTS.LossTradesSequenceRule.ShortName; }
        }

        public MTS.RuleType RuleType
        {
            get { return MTS.RuleType.LossTradesSequence; }
        }

        public IStopRule GetRule()
        {
            return currentRule;
        }

        public void SetWorkerReport(IWorkerReport workerReport)
        {
            this.workerReport = workerReport;

            // The done label is not recomputed here; it changes only when UpdateRule next runs.
            lbMaxSeqCurrentValue.Text = MTS.LossTradesSequenceRule.GetCurrentValue(workerReport);

            lbMaxSeqCurrent.Visible = true;
            lbMaxSeqCurrentValue.Visible = true;
        }

        public void SetRule(IStopRule rule)
        {
            var sequenceRule = rule as LossTradesSequenceRule;
            // Any other rule type is ignored and the editors keep their values.
            if (sequenceRule == null)
            {
                return;
            }

            seMaxSequence.Value = sequenceRule.MaxLossSequence;
            ceClosePosition.Checked = sequenceRule.ClosePosition;
            UpdateRule();
        }

        private void ceClosePosition_EditValueChanged(object sender, EventArgs e)
        {
            UpdateRule();
        }

        private void seMaxSequence_EditValueChanged(object sender, EventArgs e)
        {
            UpdateRule();
        }

        private void UpdateRule()
        {
            currentRule = new MTS.LossTradesSequenceRule((int)seMaxSequence.Value, ceClosePosition.Checked);

            lbDone.Visible = false;

            if (workerReport != null)
            {
                StopRuleAction stopRuleAction = currentRule.CheckRule(DateTime.MinValue, 0, workerReport);
                // A non-null action means the rule would fire for this report.
                if (stopRuleAction != null)
                {
                    lbDone.Visible = true;
                }
            }
        }
    }
}
