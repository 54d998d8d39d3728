/*
 * Adapts a font-picker editor to the ITorlafenControl contract. Edit changes are re-raised as
 * ControlValueChanged with this control as sender, and ControlValue converts between the editor's
 * string value and an AcFontName.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ChartEngines;

namespace GUI.Charting
{
    public class AdFontNameEdit : FontEdit, ITorlafenControl
    {
        public AdFontNameEdit()
        {
            this.EditValueChanged += new EventHandler(AdFontNameEdit_EditValueChanged);
        }

        void AdFontNameEdit_EditValueChanged(object sender, EventArgs e)
        {
            if(this.ControlValueChanged != null)
                this.ControlValueChanged(this, e);
        }

        public object ControlValue
        {
            get
            {
                // Reading wraps the current value's text in a new AcFontName; writing stores the
                // given value's ToString().
                return new AcFontName(this.EditValue.ToString());
            }
            set
            {
                this.EditValue = value.ToString();
            }
        }
        public event EventHandler ControlValueChanged;

        public void PrepareControl(AcPropertyDefinition prop)
        {
        }

        /// <summary>
        /// Explicit interface member mapping the interface's Visible onto the control's own Visible
        /// property.
        /// </summary>
        bool ITorlafenControl.Visible { get=>Visible; set=>Visible=value; }
    }
}
