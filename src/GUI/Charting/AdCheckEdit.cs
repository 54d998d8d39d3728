/*
 * Wraps a DevExpress check box as an ITorlafenControl: ControlValue reads and writes its checked
 * state, and every CheckedChanged, including one caused by setting ControlValue, raises
 * ControlValueChanged.
 */
using DevExpress.XtraEditors;

namespace GUI.Charting
{
  public class AdCheckEdit : CheckEdit, ITorlafenControl
  {
    #region ITorlafenControl Members

    public object ControlValue
    {
      get { return Checked; }
      // Throws on null or on any value that is not a bool.
      set { Checked = (bool)value; }
    }
    public AdCheckEdit()
      : base()
    {
      CheckedChanged += AdCheckEdit_CheckedChanged;
    }

    void AdCheckEdit_CheckedChanged(object sender, System.EventArgs e)
    {
      if (ControlValueChanged != null)
      {
        ControlValueChanged(this, new System.EventArgs());
      }
    }

    public event System.EventHandler ControlValueChanged;
    public void PrepareControl(AcPropertyDefinition prop)
    {
    }
    #endregion ITorlafenControl Members
  }
}
