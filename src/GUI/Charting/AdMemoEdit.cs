/*
 * Wraps a multi-line text editor as an ITorlafenControl whose value is its Text.
 * ControlValueChanged is raised when focus leaves the editor, not on each keystroke, so it fires
 * once per visit even if the text is unchanged.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;

namespace GUI.Charting
{
    public class AdMemoEdit : MemoEdit, ITorlafenControl 
    {
        public AdMemoEdit()
        { base.Leave += new EventHandler(AdMemoEdit_TextChanged);
        }

        void AdMemoEdit_TextChanged(object sender, EventArgs e)
        {
            if (this.ControlValueChanged != null)
                this.ControlValueChanged(this, new EventArgs());
        }

        public object ControlValue
        {
            get
            {
                return Text;
            }
            set
            {
                // Non-string values are stored in their ToString() form, so reading back always
                // yields a string.
                Text = value.ToString();
            }
        }
        public event EventHandler ControlValueChanged;

        public void PrepareControl(AcPropertyDefinition prop)
        {
        }

        bool ITorlafenControl.Visible { get=>Visible; set=>Visible=value; }
    }
}
