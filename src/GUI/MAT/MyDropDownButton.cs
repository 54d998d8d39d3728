/*
 * Declares an internal DevExpress DropDownButton subclass that adds only an empty constructor, so
 * it behaves like its base.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Security;


namespace GUI.MAT
{
    class MyDropDownButton : DropDownButton
    {
        /// <summary>
        /// The base constructor runs implicitly, and nothing else is set up here.
        /// </summary>
        public MyDropDownButton()
        {
        }
    }
}
