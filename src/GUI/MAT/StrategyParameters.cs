using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using MTS;
using TA.Script;

namespace GUI.MAT
{
    /// <summary>
    /// Editor of a robot's strategy parameters: one line per parameter, its name and a number
    /// field (whole numbers for integer parameters). The values go back to the robot in the order
    /// of its parameters.
    /// </summary>
    public class StrategyParameters : ADControl
    {
        private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        private readonly List<SpinEdit> editors = new List<SpinEdit>();

        public StrategyParameters()
        {
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            Controls.Add(table);
            Size = new Size(360, 240);
        }

        public void InitParameters(List<AdsFuncParameter> parameters)
        {
            table.SuspendLayout();
            table.Controls.Clear();
            editors.Clear();
            table.RowCount = parameters.Count;
            for (int i = 0; i < parameters.Count; i++)
            {
                var parameter = parameters[i];
                var label = new LabelControl { Text = string.IsNullOrEmpty(parameter.Description) ? parameter.parName : parameter.Description, Anchor = AnchorStyles.Left };
                var editor = new SpinEdit { Anchor = AnchorStyles.Left | AnchorStyles.Right, Tag = parameter };
                editor.Properties.IsFloatValue = parameter.parType != enumAllowedTypes.Integer;
                editor.Properties.MinValue = decimal.MinValue;
                editor.Properties.MaxValue = decimal.MaxValue;
                editor.Value = (decimal)parameter.Value;
                editors.Add(editor);
                table.Controls.Add(label, 0, i);
                table.Controls.Add(editor, 1, i);
            }
            table.ResumeLayout();
        }

        public void SetParametersToMts(IParametersOfMTS mts)
        {
            mts.SetParameters(editors.Select(e => (double)e.Value).ToList());
        }
    }
}
