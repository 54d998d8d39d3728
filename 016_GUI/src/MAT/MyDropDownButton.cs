using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Buttons;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.Utils.Frames;
using DevExpress.Utils.Gesture;
using System.Security;
using DevExpress.Accessibility;


namespace GUI.MAT
{
    /// <summary>
    /// Derives from DropDownButton without overriding anything, so it behaves exactly like the base
    /// control on any form using it.
    /// </summary>
    class MyDropDownButton : DropDownButton
    {
        /// <summary>
        /// Empty constructor; all setup comes from the base DropDownButton constructor.
        /// </summary>
        public MyDropDownButton()
        {
        }
    }
}
