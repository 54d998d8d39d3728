/*
 * Combo box whose items may be description objects, while callers read and write the underlying
 * style or enum value through ControlValue. Selection changes raise ControlValueChanged, and
 * PrepareControl just forwards to any OnPrepare subscriber.
 */
using ChartEngines.Interfaces;

namespace GUI.Charting
{
  public class AdComboBoxEdit : DevExpress.XtraEditors.ComboBoxEdit, ITorlafenControl
  {
    #region ITorlafenControl Members

    public object ControlValue
    {
      get {
        // Unwraps a selected description to the value it describes; any other item, null included,
        // is returned unchanged.
        if (SelectedItem is SeriesStyleDescription)
          return (SelectedItem as SeriesStyleDescription).Style;
        else if (SelectedItem is SELRABEX.Common.DataStructures.EnumDescriptionAttribute)
          return (SelectedItem as SELRABEX.Common.DataStructures.EnumDescriptionAttribute).Value;
        else
          return SelectedItem;
      }
      set
      {
        // SeriesStyle is tested before the general enum case so it gets GetDescription instead of
        // the attribute lookup; a null value throws at GetType.
        if (value is SeriesStyle)
          SelectedItem = GUIObjectPropertiesControl.GetDescription((System.Enum)value);
        else if (value.GetType().IsEnum)
          SelectedItem = GUIObjectPropertiesControl.GetDescriptionAttribute<SELRABEX.Common.DataStructures.EnumDescriptionAttribute>((System.Enum)value);
        else
          SelectedItem = value;
      }
    }

    public AdComboBoxEdit()
    {
      SelectedIndexChanged+=new System.EventHandler(AdComboBoxEdit_SelectedIndexChanged);
    }

    void AdComboBoxEdit_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (ControlValueChanged != null)
      {
        ControlValueChanged(this, new System.EventArgs());
      }
      // Writes the selected style back through the setter, so SelectedItem becomes the object
      // GetDescription returns for it.
      if (SelectedItem is SeriesStyleDescription)
        ControlValue = (SelectedItem as SeriesStyleDescription).Style;
    }

    public override object SelectedItem
    {
      get
      {
        return base.SelectedItem;
      }
      set
      {
        base.SelectedItem = value;
      }
    }

    public event System.EventHandler ControlValueChanged;
    public event System.Action<AcPropertyDefinition> OnPrepare;
    public void PrepareControl(AcPropertyDefinition prop)
    {
      if (OnPrepare != null)
      {
        OnPrepare(prop);
      }
    }
    #endregion ITorlafenControl Members
  }
}
