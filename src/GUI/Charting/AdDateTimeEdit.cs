/*
 * Date-and-time editor shown as day.month.year with seconds that rejects values later than a limit
 * the caller can supply. The last accepted value is kept as a fallback for rejected entries.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System;

namespace GUI.Charting
{
  public class AdDateTimeEdit : DateEdit, ITorlafenControl
  {
    /// <summary>
    /// When null, the limit is DateTime.MaxValue, so nothing is rejected.
    /// </summary>
    public Func<DateTime> GetMaxDateTimeAvailable;
    #region ITorlafenControl Members
    public AdDateTimeEdit()
    {
      Properties.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
      Properties.DisplayFormat.FormatType = FormatType.Custom;
      Properties.EditFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
      Properties.EditFormat.FormatType = FormatType.Custom;
      Properties.Mask.EditMask = "G";

      Properties.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.True;
      Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;

      this.DateTimeChanged += AdDateTimeEdit_DateTimeChanged;
    }

    protected DateTime previosDateTime;
    void AdDateTimeEdit_DateTimeChanged(object sender, EventArgs e)
    {
      // An over-limit value is reverted and raises no ControlValueChanged; e.g. with a limit of
      // 10:00, entering 10:05 restores the previous value.
      if (this.DateTime > MaxDateTimeAvailable)
      {
        this.DateTime = previosDateTime;
        return;
      }
      previosDateTime = this.DateTime;
      if (ControlValueChanged != null)
      {
        ControlValueChanged(this, new System.EventArgs());
      }
    }

    public DateTime MaxDateTimeAvailable
    {
      get
      {
        // The provider is called on every check, so the limit can change between edits.
        return GetMaxDateTimeAvailable == null ? DateTime.MaxValue : GetMaxDateTimeAvailable();
      }
    }

    public object ControlValue
    {
      get
      {
        return DateTime;
      }
      set
      {
        DateTime = (System.DateTime)value;
        // Values set here become the fallback for later rejected entries.
        previosDateTime = this.DateTime;
      }
    }
    public event System.EventHandler ControlValueChanged;
    public void PrepareControl(AcPropertyDefinition prop)
    {
    }
    #endregion ITorlafenControl Members
  }
}
