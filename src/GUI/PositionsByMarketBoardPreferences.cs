/*
 * Edits the display settings of a PositionsByMarketBoardControl through three color pickers and
 * two font-size lists. FillParamsFromControl copies the board's current values into the editors,
 * and Apply writes the editors back to the same board. Fill should therefore run first; otherwise
 * the editors keep their designer defaults (size 12, empty color).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TA;
using SELRABEX.Common.Helpers;
using DevExpress.Utils;
using DevExpress.XtraGrid;

namespace GUI
{
	public class PositionsByMarketBoardPreferences : DevExpress.XtraEditors.XtraUserControl, ControlPreferencesInterface
   {
      /// <summary>
      /// This is the board whose settings are read and written. The field hides the inherited
      /// Control.Parent, so inside this class Parent means the board, not the hosting container.
      /// </summary>
      private PositionsByMarketBoardControl Parent;

      #region СИСТЕМНЫЕ функции
   // ##################################################################################################################
   // # СИСТЕМНЫЕ функции
   // ##################################################################################################################
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
      this.MarketTradesFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
      this.labelControl72 = new DevExpress.XtraEditors.LabelControl();
      this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
      this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
      this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
      this.labelControl83 = new DevExpress.XtraEditors.LabelControl();
      this.colorEdit2 = new GUI.ExtendedColorEdit();
      this.colorEdit1 = new GUI.ExtendedColorEdit();
      this.colorEdit3 = new GUI.ExtendedColorEdit();
      ((System.ComponentModel.ISupportInitialize)(this.MarketTradesFontSize.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEdit2.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEdit1.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEdit3.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // MarketTradesFontSize
      // 
      this.MarketTradesFontSize.EditValue = "12";
      this.MarketTradesFontSize.Location = new System.Drawing.Point(185, 27);
      this.MarketTradesFontSize.Name = "MarketTradesFontSize";
      this.MarketTradesFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.MarketTradesFontSize.Properties.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24"});
      this.MarketTradesFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      this.MarketTradesFontSize.Size = new System.Drawing.Size(45, 20);
      this.MarketTradesFontSize.TabIndex = 3;
      this.MarketTradesFontSize.ToolTip = "Размер шрифта";
      // 
      // labelControl72
      // 
      this.labelControl72.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
      this.labelControl72.Location = new System.Drawing.Point(12, 3);
      this.labelControl72.Name = "labelControl72";
      this.labelControl72.Size = new System.Drawing.Size(42, 16);
      this.labelControl72.TabIndex = 0;
      this.labelControl72.Text = "Шрифт";
      // 
      // labelControl25
      // 
      this.labelControl25.Location = new System.Drawing.Point(22, 32);
      this.labelControl25.Name = "labelControl25";
      this.labelControl25.Size = new System.Drawing.Size(75, 13);
      this.labelControl25.TabIndex = 1;
      this.labelControl25.Text = "Первая строка";
      // 
      // labelControl1
      // 
      this.labelControl1.Location = new System.Drawing.Point(22, 58);
      this.labelControl1.Name = "labelControl1";
      this.labelControl1.Size = new System.Drawing.Size(74, 13);
      this.labelControl1.TabIndex = 4;
      this.labelControl1.Text = "Вторая строка";
      // 
      // comboBoxEdit1
      // 
      this.comboBoxEdit1.EditValue = "12";
      this.comboBoxEdit1.Location = new System.Drawing.Point(185, 53);
      this.comboBoxEdit1.Name = "comboBoxEdit1";
      this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.comboBoxEdit1.Properties.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24"});
      this.comboBoxEdit1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      this.comboBoxEdit1.Size = new System.Drawing.Size(45, 20);
      this.comboBoxEdit1.TabIndex = 6;
      this.comboBoxEdit1.ToolTip = "Размер шрифта";
      // 
      // labelControl83
      // 
      this.labelControl83.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
      this.labelControl83.Location = new System.Drawing.Point(12, 95);
      this.labelControl83.Name = "labelControl83";
      this.labelControl83.Size = new System.Drawing.Size(115, 16);
      this.labelControl83.TabIndex = 7;
      this.labelControl83.Text = "Выделенная строка";
      // 
      // colorEdit2
      // 
      this.colorEdit2.ControlValue = System.Drawing.Color.Empty;
      this.colorEdit2.EditValue = System.Drawing.Color.Empty;
      this.colorEdit2.Location = new System.Drawing.Point(185, 91);
      this.colorEdit2.Name = "colorEdit2";
      this.colorEdit2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEdit2.Properties.NullValuePrompt = "по умолчанию";
      this.colorEdit2.Properties.NullValuePromptShowForEmptyValue = true;
      this.colorEdit2.Size = new System.Drawing.Size(45, 20);
      this.colorEdit2.TabIndex = 8;
      // 
      // colorEdit1
      // 
      this.colorEdit1.ControlValue = System.Drawing.Color.Empty;
      this.colorEdit1.EditValue = System.Drawing.Color.Empty;
      this.colorEdit1.Location = new System.Drawing.Point(131, 53);
      this.colorEdit1.Name = "colorEdit1";
      this.colorEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEdit1.Properties.NullValuePrompt = "по умолчанию";
      this.colorEdit1.Properties.NullValuePromptShowForEmptyValue = true;
      this.colorEdit1.Size = new System.Drawing.Size(48, 20);
      this.colorEdit1.TabIndex = 5;
      // 
      // colorEdit3
      // 
      this.colorEdit3.ControlValue = System.Drawing.Color.Empty;
      this.colorEdit3.EditValue = System.Drawing.Color.Empty;
      this.colorEdit3.Location = new System.Drawing.Point(131, 27);
      this.colorEdit3.Name = "colorEdit3";
      this.colorEdit3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.colorEdit3.Properties.NullValuePrompt = "по умолчанию";
      this.colorEdit3.Properties.NullValuePromptShowForEmptyValue = true;
      this.colorEdit3.Size = new System.Drawing.Size(48, 20);
      this.colorEdit3.TabIndex = 2;
      // 
      // PositionsByMarketBoardPreferences
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.colorEdit2);
      this.Controls.Add(this.labelControl83);
      this.Controls.Add(this.colorEdit1);
      this.Controls.Add(this.labelControl1);
      this.Controls.Add(this.comboBoxEdit1);
      this.Controls.Add(this.colorEdit3);
      this.Controls.Add(this.labelControl72);
      this.Controls.Add(this.labelControl25);
      this.Controls.Add(this.MarketTradesFontSize);
      this.Name = "PositionsByMarketBoardPreferences";
      this.Size = new System.Drawing.Size(345, 313);
      ((System.ComponentModel.ISupportInitialize)(this.MarketTradesFontSize.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEdit2.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEdit1.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.colorEdit3.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

      }
      #endregion

      #endregion


      private DevExpress.XtraEditors.ComboBoxEdit MarketTradesFontSize;
      private DevExpress.XtraEditors.LabelControl labelControl72;
      private DevExpress.XtraEditors.LabelControl labelControl25;
      private ExtendedColorEdit colorEdit3;
      private ExtendedColorEdit colorEdit1;
      private DevExpress.XtraEditors.LabelControl labelControl1;
      private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
      private DevExpress.XtraEditors.LabelControl labelControl83;
      private ExtendedColorEdit colorEdit2;

      #region ControlPreferencesInterface Members

      /// <summary>
      /// Fill docking lets the control size itself to the host panel it is placed in. The board
      /// reference is kept for later Fill and Apply calls.
      /// </summary>
      public PositionsByMarketBoardPreferences(PositionsByMarketBoardControl ctrl)
      {
         this.InitializeComponent();
         this.Dock = DockStyle.Fill;
         Parent = ctrl;
      }

      public void Apply()
      {
          Parent.FirstRowColor = colorEdit3.Color;
          Parent.MainFontColor = colorEdit1.Color;
          Parent.FocusedRowColor = colorEdit2.Color;
          // The combo boxes hide their text editor, so the text is one of the listed sizes 8 to
          // 24, or one set by FillParamsFromControl, and it parses as an integer.
          Parent.FirstRowFontSize = Int32.Parse(this.MarketTradesFontSize.Text);
          Parent.SecondRowFontSize = Int32.Parse(this.comboBoxEdit1.Text);
      }

      public void FillParamsFromControl()
      {
          colorEdit3.Color = Parent.FirstRowColor;
          colorEdit1.Color = Parent.MainFontColor;
          colorEdit2.Color = Parent.FocusedRowColor;
          this.MarketTradesFontSize.Text = Parent.FirstRowFontSize.ToString();
          this.comboBoxEdit1.Text = Parent.SecondRowFontSize.ToString();
      }

      #endregion

   }
}
