using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TA.Script;
using Xunit;
using BaseForm = global::GUI.BaseForm;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The strategy library and the script editor open (Роботы > Библиотека стратегий, Создать МТС);
    /// the library's Алгоритм column shows the algorithm type chosen in the editor.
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

        // A strategy edited as a script, with Тип алгоритма set on the description page.
        [Fact]
        public void Algorithm_type_chosen_in_the_editor_is_the_strategys_group()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var strategy = new MTSItem(new global::GUI.TorlafenScriptStrategy("Edited", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance);
            string source = null;
            using (var editor = new global::GUI.MAT.StrategyEditor())
            {
                editor.Shown += (s, e) =>
                {
                    var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((DevExpress.XtraEditors.ComboBoxEdit)typeof(global::GUI.MAT.StrategyEditor).GetField("cbxGroup", flags).GetValue(editor)).Text = "Тренд";
                    source = (string)typeof(global::GUI.MAT.StrategyEditor).GetMethod("CurrentSource", flags).Invoke(editor, null);
                    editor.Close();
                };
                editor.Run(null, strategy, false);
            }

            var item = new MTSItem(new global::GUI.TorlafenScriptStrategy("Typed", source, null), null, null, ScriptsManager.Instance);
            Assert.Equal("Тренд", item.Group);
        }
    }
}
