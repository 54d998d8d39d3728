/*
 * Shows a horizontal row of check boxes, each holding an IFilterFlag in its Tag. AddFlag places a
 * new box to the right of the last one and returns its index for the indexer. Ticking a box writes
 * its state into the flag. RefreshFilter reads state and captions back from the flags, then
 * resizes and repositions every box. Setting Font applies it to the panel and to each box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace GUI.Controls
{
  public class FilterPanel : XtraUserControl
  {
    private List<CheckEdit> Flags;
    private System.ComponentModel.IContainer components;

    public FilterPanel()
    {
      InitializeComponent();
      Flags = new List<CheckEdit>();
    }

    public override Font Font
    {
      get
      {
        return base.Appearance.Font;
      }
      set
      {
        base.Appearance.Font = value;
        foreach (var cedit in Flags)
          cedit.Font = value;
      }
    }

    public void RefreshFilter()
    {
      int leftpos = 10;
      foreach (var cedit in Flags)
      {
        // Width is measured from the plain caption, while the displayed text uses the other
        // caption form. For example, a caption measuring 55.2 pixels gives a width of 56 + 40 =
        // 96, and the next box starts at 10 + 96 + 10 = 116.
        cedit.Checked = (cedit.Tag as IFilterFlag).GetChecked();
        string s = (cedit.Tag as IFilterFlag).GetCaption(false);
        Graphics g = this.CreateGraphics();
        cedit.Width = (int) Math.Ceiling(g.MeasureString(s, cedit.Font).Width) + 40;
        g.Dispose();
        cedit.Text = (cedit.Tag as IFilterFlag).GetCaption(true);
        cedit.Left = leftpos;
        leftpos += cedit.Width + 10;
      }
      Invalidate();
    }

    public bool this[int index]
    {
      get
      {
        return Flags[index].Checked;
      }
    }

    public int AddFlag(IFilterFlag flag, bool html)
    {
      int leftpos = 10;
      if (Flags.Count > 0)
        leftpos += Flags[Flags.Count - 1].Left + Flags[Flags.Count - 1].Width;
      CheckEdit cedit = new CheckEdit();
      // Centres the box vertically in the panel.
      int lm = (this.Size.Height - cedit.Size.Height) / 2;
      cedit.Location = new Point(leftpos, lm);
      // Auto width is turned off so that the widths set in RefreshFilter stay in place.
      cedit.Properties.AutoWidth = false;
      cedit.Properties.AllowHtmlDraw = html ? DefaultBoolean.True : DefaultBoolean.False;
      cedit.Tag = flag;
      cedit.CheckedChanged += cedit_CheckedChanged;
      Flags.Add(cedit);


      
      this.SuspendLayout();
      Controls.Add(cedit);
      this.ResumeLayout();
      return Flags.Count - 1;
    }

    void cedit_CheckedChanged(object sender, EventArgs e)
    {
      CheckEdit cedit=(sender as CheckEdit);
      IFilterFlag flag=(cedit.Tag as IFilterFlag);
      flag.SetChecked(cedit.Checked);
    }

    void cedit_Click(object sender, EventArgs e)
    {
      (((sender as CheckEdit).Tag) as IFilterFlag).SetChecked(!(((sender as CheckEdit).Tag) as IFilterFlag).GetChecked());
    }

    protected void cedit_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
    {
      e.DisplayText= (((sender as CheckEdit).Tag) as IFilterFlag).GetCaption(true);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    # region Component Designer generated code

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // FilterPanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "FilterPanel";
      this.Size = new System.Drawing.Size(318, 30);
      this.ResumeLayout(false);

    }

    # endregion
  }
}
