using System.Reflection;
using System.Windows.Forms;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The strategy library's Алгоритм column shows the algorithm type chosen in the script editor.
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class StrategyAlgorithmTests
    {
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
