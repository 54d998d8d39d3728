namespace GUI
{
    using System;
    using System.Drawing;
    using DevExpress.XtraEditors;
    using GUI.Charting;

    /// <summary>
    /// Colour picker of the preference pages and property editors: a ColorEdit that also serves
    /// as an ITorlafenControl (ControlValue is the colour) and reports ColorChanged.
    /// </summary>
    public class ExtendedColorEdit : ColorEdit, ITorlafenControl
    {
        public ExtendedColorEdit()
        {
            EditValueChanged += ExtendedColorEdit_EditValueChanged;
        }

        private void ExtendedColorEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (ColorChanged != null)
                ColorChanged(this, e);
            if (ControlValueChanged != null)
                ControlValueChanged(this, e);
        }

        /// <summary>
        /// Raised whenever the chosen colour changes.
        /// </summary>
        public new event EventHandler ColorChanged;

        public object ControlValue
        {
            get { return Color; }
            set { Color = value is Color ? (Color)value : Color.Empty; }
        }

        public event EventHandler ControlValueChanged;

        public void PrepareControl(AcPropertyDefinition prop)
        {
        }
    }
}
