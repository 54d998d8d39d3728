using System.Windows.Forms;
using DevExpress.XtraEditors;
using TA.Script;

namespace GUI
{
    /// <summary>
    /// The script being edited in the terminal's script editor (ChartManager.ScriptEditor). Its
    /// text is kept in Script.Source; Modified marks text not yet written to the source file.
    /// </summary>
    public class ScriptEditor
    {
        public TorlafenScript Script { get; set; }

        public bool Modified { get; set; }

        /// <summary>
        /// Writes the edited script to its source file. With confirm the user is asked first;
        /// answering no drops the changes. Nothing is written when there are no changes.
        /// </summary>
        public void TrySaveScript(bool confirm)
        {
            if (Script == null || !Modified)
                return;
            if (confirm && XtraMessageBox.Show(string.Format("Скрипт \"{0}\" изменён. Сохранить изменения?", Script.Name),
                    "Редактор скриптов", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                Modified = false;
                return;
            }
            ScriptLibrary.SaveScript(Script);
            Modified = false;
        }
    }
}
