using System.Linq;
using System.Windows.Forms;

namespace GUI
{
    /// <summary>
    /// Keeps the caption menus (the toolbar buttons ADFormPainter draws in the caption) of all open
    /// windows in step: after a layout or a skin is applied each caption takes the appearance
    /// settings again, and an action shown or hidden in the chart settings is shown or hidden on
    /// every window that has it.
    /// </summary>
    public class FormMenuController
    {
        private static readonly FormMenuController _instance = new FormMenuController();

        public static FormMenuController Instance
        {
            get { return _instance; }
        }

        private static ADFormPainter[] Painters()
        {
            return Application.OpenForms.OfType<BaseForm>().Select(f => f.FormPainter as ADFormPainter).Where(p => p != null).ToArray();
        }

        public void ApplySkinChanges()
        {
            foreach (var painter in Painters())
            {
                painter.InitCaptionAppearance();
                painter.RedrawButtonsPublic();
            }
        }

        public void MakeActionVisible(ToolBarActionAndData action, bool visible)
        {
            foreach (var painter in Painters())
                painter.SetButtonVisible(action, visible);
        }
    }
}
