/*
 * Bundles the options for activating a trading system from the test runner; every value is fixed
 * at construction, and IsTrandRobot defaults to false.
 */
using MTS;
using TA.Script;

namespace GUI.MAT.Helper
{
    public class TestRunnerActivateMtsParams
    {
        public bool ShowDialog { get; private set; }

        public MTSWorker MTSWorker { get; private set; }

        public int? RrIdModifier { get; private set; }

        public bool IsTrandRobot { get; private set; }

        public TestRunnerActivateMtsParams(bool showDialog, MTSWorker mTSWorker, int? rrIdModifier, bool isTrandRobot = false)
        {
            this.ShowDialog = showDialog;
            this.MTSWorker = mTSWorker;
            this.RrIdModifier = rrIdModifier;
            this.IsTrandRobot = isTrandRobot;
        }
    }
}
