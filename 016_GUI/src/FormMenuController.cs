using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GUI
{
    /// <summary>
    /// Keeps the windows' caption menus in step with the settings: which toolbar actions the user
    /// has made visible, and the skin after it changed.
    /// </summary>
    public class FormMenuController
    {
        private static readonly FormMenuController instance = new FormMenuController();
        private readonly Dictionary<ToolBarAction, bool> visibleActions = new Dictionary<ToolBarAction, bool>();

        public static FormMenuController Instance
        {
            get { return instance; }
        }

        public void MakeActionVisible(ToolBarActionAndData action, bool visible)
        {
            if (action != null)
                visibleActions[action.Action] = visible;
        }

        /// <summary>Every open window is drawn again in the new skin.</summary>
        public void ApplySkinChanges()
        {
            foreach (var form in Application.OpenForms.OfType<BaseForm>().ToList())
                form.Invalidate(true);
        }
    }
}
