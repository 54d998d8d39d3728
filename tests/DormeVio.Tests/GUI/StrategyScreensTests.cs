using System.Data;
using System.Linq;
using System.Windows.Forms;
using TA.Script;
using Xunit;
using BaseForm = global::GUI.BaseForm;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The strategy library and the script editor open (Роботы > Библиотека стратегий, Создать МТС).
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class StrategyScreensTests
    {
        // The library opens before its context menu was ever shown, and lists the strategies.
        [Fact]
        public void Strategies_library_opens_and_lists_the_strategies()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var item = new MTSItem(new global::GUI.TorlafenScriptStrategy("Listed", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance);

            var library = new global::GUI.MAT.StrategiesLibrary(new BaseForm());
            library.UpdateData(new[] { item });

            Assert.Contains(((DataTable)library.GridControl.DataSource).Rows.Cast<DataRow>(), r => r["StrategyID"].Equals("Listed"));
        }

        // The editor opens on a new strategy from the template, with the template's parameter.
        [Fact]
        public void Script_editor_opens_on_a_new_strategy()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            using (var editor = new global::GUI.MAT.StrategyEditor())
            {
                editor.Shown += (s, e) => editor.Close();

                Assert.Equal(DialogResult.Cancel, editor.Run(null, null, true));
                Assert.Contains("AddParameter(\"P1\"", editor.ActiveItem.Source);
            }
        }
    }
}
