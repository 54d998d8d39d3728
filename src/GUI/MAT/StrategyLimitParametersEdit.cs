using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using MTS;

namespace GUI.MAT
{
    /// <summary>
    /// Editor of a robot's start parameters: its name, the largest long and short position and the
    /// slippage of its orders, each kept as the robot holds it. Saving needs a name.
    /// </summary>
    public class StrategyLimitParametersEdit : ADControl
    {
        private readonly TextEdit tePseudonym = new TextEdit { Location = new Point(170, 8), Size = new Size(160, 20) };
        private readonly SpinEdit seLongLimit = new SpinEdit { Location = new Point(170, 34), Size = new Size(100, 20) };
        private readonly SpinEdit seShortLimit = new SpinEdit { Location = new Point(170, 60), Size = new Size(100, 20) };
        private readonly SpinEdit seSlippage = new SpinEdit { Location = new Point(170, 86), Size = new Size(100, 20) };

        public event Action<bool> OkEnableChanged;

        public StrategyLimitParametersEdit()
        {
            seLongLimit.Properties.IsFloatValue = false;
            seLongLimit.Properties.MaxValue = int.MaxValue;
            seShortLimit.Properties.IsFloatValue = false;
            seShortLimit.Properties.MinValue = int.MinValue;
            seShortLimit.Properties.MaxValue = int.MaxValue;
            seSlippage.Properties.MaxValue = int.MaxValue;
            tePseudonym.EditValueChanged += (s, e) => CheckName();
            Controls.AddRange(new Control[]
            {
                new LabelControl { Text = "Название робота", Location = new Point(8, 11) }, tePseudonym,
                new LabelControl { Text = "Предельная позиция лонг", Location = new Point(8, 37) }, seLongLimit,
                new LabelControl { Text = "Предельная позиция шорт", Location = new Point(8, 63) }, seShortLimit,
                new LabelControl { Text = "Проскальзывание в ордерах", Location = new Point(8, 89) }, seSlippage
            });
            Size = new Size(340, 116);
        }

        public string Pseudonym { get { return tePseudonym.Text; } }
        public int LongLimit { get { return (int)seLongLimit.Value; } }
        public int ShortLimit { get { return (int)seShortLimit.Value; } }
        public double Slippage { get { return (double)seSlippage.Value; } }

        /// <summary>
        /// Shows the robot's current start parameters.
        /// </summary>
        public void InitPositions(IWorkerReport workerReport, IParametersOfMTS mts)
        {
            tePseudonym.Text = string.IsNullOrEmpty(mts.StrategyPseudonym) ? workerReport.StrategyName : mts.StrategyPseudonym;
            seLongLimit.Value = (decimal)mts.MaxLong;
            seShortLimit.Value = (decimal)mts.MinShort;
            seSlippage.Value = (decimal)mts.OrderSlippage;
            CheckName();
        }

        private void CheckName()
        {
            OkEnableChanged?.Invoke(!string.IsNullOrWhiteSpace(Pseudonym));
        }
    }
}
