/*
 * Collects a name, a script category and default parameter values from the user. The caller picks
 * a layout by mode, may set Value, Category and Parameters, shows the dialog, then reads the same
 * properties back. SetParameters shows one editor per parameter and keeps the caller's object in
 * that editor's Tag. GetParameters later parses the edited text into those same objects. The
 * _parameters list is shared by both methods and is refilled on each call.
 */
using DevExpress.XtraEditors.Repository;
using GUI.Charting.Controls;
using System.Collections.Generic;
using System.Windows.Forms;
using TA.Script;

namespace GUI.Charting
{
  /// <summary>
  /// Dialog that returns a name, a script category and up to six default parameters. OK and Cancel
  /// close it through their DialogResult.
  /// </summary>
  public class AdInputBox : DevExpress.XtraEditors.XtraForm
  {
    private System.ComponentModel.IContainer components = null;
    private DevExpress.XtraEditors.LabelControl lblName;
    private DevExpress.XtraEditors.TextEdit txtName;
    private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
    private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
    private DevExpress.XtraEditors.LabelControl lblCategory;
    private DevExpress.XtraEditors.ComboBoxEdit cmbxCategory;
    private DevExpress.XtraEditors.GroupControl gcParameters;
    private ParameterEditor pe3;
    private ParameterEditor pe2;
    private ParameterEditor pe1;
    private ParameterEditor pe6;
    private ParameterEditor pe5;
    private ParameterEditor pe4;

    /// <summary>
    /// Each read of Parameters clears and refills this list and returns this same instance, so a
    /// list obtained earlier changes on the next read.
    /// </summary>
    private List<AdsFuncParameter> _parameters=new List<AdsFuncParameter>();
    /// <summary>
    /// Only modes 0 and 1 change the title and size; any other mode keeps the designer's title and
    /// size. Indicators are added first, so they are at index 0 and MTS at index 1.
    /// </summary>
    public AdInputBox(int mode)
    {
      InitializeComponent();
      cmbxCategory.Properties.Items.Add(new ItemCategory("Индикаторы", ScriptCategory.Indicator));
      cmbxCategory.Properties.Items.Add(new ItemCategory("МТС", ScriptCategory.Mts));
      switch (mode)
      {
        case 0:
          Size = new System.Drawing.Size(334, 146);
          Text = "Сохранение алгоритма";
          gcParameters.Visible = false;
          break;
        // The extra height makes room for gcParameters, which starts at y 74 and is 225 pixels
        // tall; the bottom-anchored OK and Cancel buttons move down as the form grows.
        case 1:
          Size = new System.Drawing.Size(334, 377);
          Text = "Копирование индикатора";
          gcParameters.Visible = true;
          break;

      }
    }

    /// <summary>
    /// The name is returned exactly as typed, with no trimming or validation.
    /// </summary>
    public string Value
    {
      get
      {
        return txtName.Text;
      }
      set
      {
        txtName.Text = value;
      }
    }
    
    public ScriptCategory? Category
    {
      get
      {
        // Returns null when nothing is selected (SelectedIndex is -1).
        return cmbxCategory.SelectedIndex > -1 ? ((ItemCategory)cmbxCategory.SelectedItem).Category : (ScriptCategory?)null;
      }
      set
      {
        SetCategory(value);
      }
    }
    /// <summary>
    /// Reading is not a plain lookup: it parses every editor's text and writes the result into the
    /// tagged objects, so it can throw.
    /// </summary>
    public List<AdsFuncParameter> Parameters
    {
      get
      {
        return GetParameters();
      }
      set
      {
        SetParameters(value);
      }
    }

    /// <summary>
    /// Writes the edited text back into the objects held in Tag, which are the caller's own
    /// objects, so the list passed to SetParameters also sees the new values. The parse uses the
    /// current culture and throws FormatException on text that is not a number. Other parameter
    /// types keep their value.
    /// </summary>
    private List<AdsFuncParameter> GetParameters()
    {
      _parameters.Clear();
      // Editors whose Tag is not an AdsFuncParameter, such as ones never filled, are skipped.
      foreach (Control c in gcParameters.Controls)
      {
        ParameterEditor pe = c as ParameterEditor;
        TA.Script.AdsFuncParameter pp = pe.Tag as TA.Script.AdsFuncParameter;
        if (pp != null)
        {
          switch (pp.parType)
          {
            case enumAllowedTypes.FPT_INT:
              // For example, PValue "14" on an FPT_INT parameter stores the int 14.
              pp.parValue = int.Parse(pe.PValue);
              break;
            case enumAllowedTypes.FPT_DOUBLE:
              pp.parValue = double.Parse(pe.PValue);
              break;
          }
          _parameters.Add(pp);
        }
      }
      return _parameters;
    }

    /// <summary>
    /// A null or empty list hides the group. Editors are filled in the order they were added to
    /// gcParameters, pe1 to pe6, so only six parameters have a slot. The copy fills the editor,
    /// while Tag keeps the caller's object for GetParameters.
    /// </summary>
    private void SetParameters(List<AdsFuncParameter> value)
    {
      _parameters.Clear();
      if (value == null || value.Count == 0)
      {
        gcParameters.Visible = false;
        return;
      }
      else
        gcParameters.Visible = true;
      // All editors are hidden first, so after a call with five parameters and then one with two,
      // only pe1 and pe2 show.
      foreach(Control c in gcParameters.Controls)
      {
        c.Visible = false;
      }
      int i = 0;
      AdsFuncParameter p;
      foreach (AdsFuncParameter pp in value)
      {
        p = new AdsFuncParameter(pp.parName, pp.parType, pp.parValue, pp.multiplier, null);
        _parameters.Add(p);
        // i follows the order in which InitializeComponent added the editors to gcParameters, so
        // the first parameter goes to pe1.
        ParameterEditor pe=gcParameters.Controls[i++] as ParameterEditor;
        pe.PName = p.parName;
        // ToString uses the current culture, which matches the culture used by the parse in
        // GetParameters.
        pe.PValue = p.parValue.ToString();
        pe.Visible = true;
        pe.Tag = pp;
      }
    }

    /// <summary>
    /// Null clears the selection. If no item has that category, the previous selection stays.
    /// </summary>
    private void SetCategory(ScriptCategory? value)
    {
      if (value == null)
      {
        cmbxCategory.SelectedIndex = -1;
        return;
      }
      foreach (var itm in cmbxCategory.Properties.Items)
      {
        // The match compares against the unwrapped value, because value is known not to be null
        // here.
        if ((itm as ItemCategory).Category == value.Value)
          cmbxCategory.SelectedItem = itm;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// BeginInit and SuspendLayout are paired with the EndInit and ResumeLayout calls at the end,
    /// so all settings take effect together. ClientSize fits only the name row, the category row
    /// and the buttons, and gcParameters starts hidden. AcceptButton and CancelButton map Enter and
    /// Esc to OK and Cancel.
    /// </summary>
    private void InitializeComponent()
    {
      lblName = new DevExpress.XtraEditors.LabelControl();
      txtName = new DevExpress.XtraEditors.TextEdit();
      simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
      simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
      lblCategory = new DevExpress.XtraEditors.LabelControl();
      cmbxCategory = new DevExpress.XtraEditors.ComboBoxEdit();
      gcParameters = new DevExpress.XtraEditors.GroupControl();
      pe1 = new ParameterEditor();
      pe2 = new ParameterEditor();
      pe3 = new ParameterEditor();
      pe4 = new ParameterEditor();
      pe5 = new ParameterEditor();
      pe6 = new ParameterEditor();
      ((System.ComponentModel.ISupportInitialize)(txtName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(cmbxCategory.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(gcParameters)).BeginInit();
      gcParameters.SuspendLayout();
      SuspendLayout();
      // 
      // lblName
      // 
      lblName.Location = new System.Drawing.Point(12, 45);
      lblName.Name = "lblName";
      lblName.Size = new System.Drawing.Size(23, 13);
      lblName.TabIndex = 0;
      lblName.Text = "Имя:";
      // 
      // txtName
      // 
      txtName.Location = new System.Drawing.Point(76, 42);
      txtName.Name = "txtName";
      txtName.Size = new System.Drawing.Size(230, 20);
      txtName.TabIndex = 1;
      // 
      // simpleButtonOk
      // 
      simpleButtonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      simpleButtonOk.DialogResult = DialogResult.OK;
      simpleButtonOk.Location = new System.Drawing.Point(232, 75);
      simpleButtonOk.Name = "simpleButtonOk";
      simpleButtonOk.Size = new System.Drawing.Size(75, 23);
      simpleButtonOk.TabIndex = 80;
      simpleButtonOk.Text = "OK";
      // 
      // simpleButtonCancel
      // 
      simpleButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      simpleButtonCancel.DialogResult = DialogResult.Cancel;
      simpleButtonCancel.Location = new System.Drawing.Point(77, 75);
      simpleButtonCancel.Name = "simpleButtonCancel";
      simpleButtonCancel.Size = new System.Drawing.Size(75, 23);
      simpleButtonCancel.TabIndex = 81;
      simpleButtonCancel.Text = "Отмена";
      // 
      // lblCategory
      // 
      lblCategory.Location = new System.Drawing.Point(12, 13);
      lblCategory.Name = "lblCategory";
      lblCategory.Size = new System.Drawing.Size(58, 13);
      lblCategory.TabIndex = 82;
      lblCategory.Text = "Категория:";
      // 
      // cmbxCategory
      // 
      cmbxCategory.Location = new System.Drawing.Point(76, 12);
      cmbxCategory.Name = "cmbxCategory";
      cmbxCategory.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      cmbxCategory.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      cmbxCategory.Size = new System.Drawing.Size(176, 20);
      cmbxCategory.TabIndex = 83;
      // 
      // gcParameters
      // 
      gcParameters.Controls.Add(pe1);
      gcParameters.Controls.Add(pe2);
      gcParameters.Controls.Add(pe3);
      gcParameters.Controls.Add(pe4);
      gcParameters.Controls.Add(pe5);
      gcParameters.Controls.Add(pe6);
      gcParameters.Location = new System.Drawing.Point(13, 74);
      gcParameters.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      gcParameters.LookAndFeel.UseDefaultLookAndFeel = false;
      gcParameters.Name = "gcParameters";
      gcParameters.Size = new System.Drawing.Size(293, 225);
      gcParameters.TabIndex = 84;
      gcParameters.Text = "Параметры по умолчанию";
      gcParameters.Visible = false;
      // 
      // pe1
      // 
      pe1.Location = new System.Drawing.Point(6, 25);
      pe1.Name = "pe1";
      pe1.PName = "";
      pe1.PValue = "";
      pe1.Size = new System.Drawing.Size(282, 23);
      pe1.TabIndex = 0;
      pe1.Visible = false;
      // 
      // pe2
      // 
      pe2.Location = new System.Drawing.Point(6, 54);
      pe2.Name = "pe2";
      pe2.PName = "";
      pe2.PValue = "";
      pe2.Size = new System.Drawing.Size(282, 23);
      pe2.TabIndex = 1;
      pe2.Visible = false;
      // 
      // pe3
      // 
      pe3.Location = new System.Drawing.Point(5, 83);
      pe3.Name = "pe3";
      pe3.PName = "";
      pe3.PValue = "";
      pe3.Size = new System.Drawing.Size(282, 23);
      pe3.TabIndex = 2;
      pe3.Visible = false;
      // 
      // pe4
      // 
      pe4.Location = new System.Drawing.Point(5, 112);
      pe4.Name = "pe4";
      pe4.PName = "";
      pe4.PValue = "";
      pe4.Size = new System.Drawing.Size(282, 23);
      pe4.TabIndex = 3;
      pe4.Visible = false;
      // 
      // pe5
      // 
      pe5.Location = new System.Drawing.Point(5, 141);
      pe5.Name = "pe5";
      pe5.PName = "";
      pe5.PValue = "";
      pe5.Size = new System.Drawing.Size(282, 23);
      pe5.TabIndex = 4;
      pe5.Visible = false;
      // 
      // pe6
      // 
      pe6.Location = new System.Drawing.Point(5, 170);
      pe6.Name = "pe6";
      pe6.PName = "";
      pe6.PValue = "";
      pe6.Size = new System.Drawing.Size(282, 23);
      pe6.TabIndex = 5;
      pe6.Visible = false;
      // 
      // AdInputBox
      // 
      AcceptButton = simpleButtonOk;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = simpleButtonCancel;
      ClientSize = new System.Drawing.Size(318, 108);
      Controls.Add(gcParameters);
      Controls.Add(cmbxCategory);
      Controls.Add(lblCategory);
      Controls.Add(simpleButtonCancel);
      Controls.Add(simpleButtonOk);
      Controls.Add(txtName);
      Controls.Add(lblName);
      Name = "AdInputBox";
      StartPosition = FormStartPosition.CenterParent;
      Text = "Сохранение индикатора";
      ((System.ComponentModel.ISupportInitialize)(txtName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(cmbxCategory.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(gcParameters)).EndInit();
      gcParameters.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }

    /// <summary>
    /// Pairs a display text with a ScriptCategory; the category cannot change after construction.
    /// </summary>
    internal class ItemCategory
    {
      public string text;
      ScriptCategory category;

      public ItemCategory(string t, ScriptCategory c)
      {
        this.text = t;
        category= c;
      }
      /// <summary>
      /// The combo box shows this text for each item, so it is what the user sees in the list.
      /// </summary>
      public override string ToString()
      {
        return text;
      }

      public ScriptCategory Category
      {
        get
        {
          return category;
        }
      }
    }
  }
}
