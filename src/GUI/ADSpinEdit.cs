namespace GUI
{
    using System;
    using DevExpress.XtraEditors;
    using GUI.Charting;

    /// <summary>
    /// Number editor of the preference pages: a SpinEdit that is an ITorlafenControl (ControlValue
    /// takes a number or an AcInteger) and, with NeedSelectAll, selects its whole text when entered.
    /// </summary>
    public class ADSpinEdit : SpinEdit, ITorlafenControl
    {
        public bool NeedSelectAll { get; set; }

        public ADSpinEdit()
        {
            EditValueChanged += (s, e) =>
            {
                if (ControlValueChanged != null)
                    ControlValueChanged(this, e);
            };
            Enter += (s, e) =>
            {
                if (NeedSelectAll)
                    BeginInvoke(new Action(() => Select(0, Text.Length)));
            };
        }

        public object ControlValue
        {
            get { return Value; }
            set
            {
                var integer = value as AcInteger;
                if (integer != null)
                    Value = integer.Value;
                else if (value != null)
                    Value = Convert.ToDecimal(value);
            }
        }

        public event EventHandler ControlValueChanged;

        public void PrepareControl(AcPropertyDefinition prop)
        {
        }
    }
}
