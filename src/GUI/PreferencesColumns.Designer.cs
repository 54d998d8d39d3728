#pragma warning disable 108,1591

using System;
using DevExpress.Skins;
namespace GUI
{
    partial class PreferencesColumns
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.panelControlHeaders = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.HeaderFontColor = new GUI.ExtendedColorEdit();
            this.HeaderFontUseItalic = new DevExpress.XtraEditors.CheckButton();
            this.HeaderFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.HeaderFontUseBold = new DevExpress.XtraEditors.CheckButton();
            this.checkEditShowColumnHeaders = new DevExpress.XtraEditors.CheckEdit();
            this._settingsItems = new GUI.TorlafenList();
            this.alignmentPanelControl = new DevExpress.XtraEditors.PanelControl();
            this.alignRight = new DevExpress.XtraEditors.CheckButton();
            this.alignCenter = new DevExpress.XtraEditors.CheckButton();
            this.alignLeft = new DevExpress.XtraEditors.CheckButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlHeaders)).BeginInit();
            this.panelControlHeaders.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowColumnHeaders.Properties)).BeginInit();
            this._settingsItems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.alignmentPanelControl)).BeginInit();
            this.alignmentPanelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControlHeaders
            // 
            this.panelControlHeaders.AutoSize = true;
            this.panelControlHeaders.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlHeaders.Controls.Add(this.tableLayoutPanel1);
            this.panelControlHeaders.Controls.Add(this.checkEditShowColumnHeaders);
            this.panelControlHeaders.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControlHeaders.Location = new System.Drawing.Point(0, 0);
            this.panelControlHeaders.Name = "panelControlHeaders";
            this.panelControlHeaders.Size = new System.Drawing.Size(384, 74);
            this.panelControlHeaders.TabIndex = 74;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.labelControl4, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.HeaderFontColor, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.HeaderFontUseItalic, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.HeaderFontSize, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.HeaderFontUseBold, 3, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 30);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(384, 44);
            this.tableLayoutPanel1.TabIndex = 63;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(3, 3);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(29, 13);
            this.labelControl4.TabIndex = 0;
            this.labelControl4.Text = "Текст";
            // 
            // HeaderFontColor
            // 
            this.HeaderFontColor.ControlValue = System.Drawing.Color.Empty;
            this.HeaderFontColor.EditValue = System.Drawing.Color.Empty;
            this.HeaderFontColor.Location = new System.Drawing.Point(38, 3);
            this.HeaderFontColor.Name = "HeaderFontColor";
            this.HeaderFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.HeaderFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.HeaderFontColor.Properties.ShowWebColors = false;
            this.HeaderFontColor.Size = new System.Drawing.Size(153, 20);
            this.HeaderFontColor.TabIndex = 1;
            // 
            // HeaderFontUseItalic
            // 
            this.HeaderFontUseItalic.AllowFocus = false;
            this.HeaderFontUseItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.HeaderFontUseItalic.Appearance.Options.UseFont = true;
            this.HeaderFontUseItalic.Location = new System.Drawing.Point(282, 3);
            this.HeaderFontUseItalic.Name = "HeaderFontUseItalic";
            this.HeaderFontUseItalic.Size = new System.Drawing.Size(28, 20);
            this.HeaderFontUseItalic.TabIndex = 4;
            this.HeaderFontUseItalic.Text = "I";
            // 
            // HeaderFontSize
            // 
            this.HeaderFontSize.EditValue = "12";
            this.HeaderFontSize.Location = new System.Drawing.Point(197, 3);
            this.HeaderFontSize.Name = "HeaderFontSize";
            this.HeaderFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.HeaderFontSize.Properties.Items.AddRange(new object[] {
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
            this.HeaderFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.HeaderFontSize.Size = new System.Drawing.Size(45, 20);
            this.HeaderFontSize.TabIndex = 2;
            this.HeaderFontSize.ToolTip = "Размер шрифта";
            // 
            // HeaderFontUseBold
            // 
            this.HeaderFontUseBold.AllowFocus = false;
            this.HeaderFontUseBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.HeaderFontUseBold.Appearance.Options.UseFont = true;
            this.HeaderFontUseBold.Location = new System.Drawing.Point(248, 3);
            this.HeaderFontUseBold.Name = "HeaderFontUseBold";
            this.HeaderFontUseBold.Size = new System.Drawing.Size(28, 20);
            this.HeaderFontUseBold.TabIndex = 3;
            this.HeaderFontUseBold.Text = "B";
            // 
            // checkEditShowColumnHeaders
            // 
            this.checkEditShowColumnHeaders.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkEditShowColumnHeaders.Location = new System.Drawing.Point(0, 0);
            this.checkEditShowColumnHeaders.Name = "checkEditShowColumnHeaders";
            this.checkEditShowColumnHeaders.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.checkEditShowColumnHeaders.Properties.Appearance.Options.UseFont = true;
            this.checkEditShowColumnHeaders.Properties.AutoHeight = false;
            this.checkEditShowColumnHeaders.Properties.Caption = "Заголовки колонок";
            this.checkEditShowColumnHeaders.Properties.CheckedChanged += new System.EventHandler(this.checkEditShowColumnHeaders_Properties_CheckedChanged);
            this.checkEditShowColumnHeaders.Size = new System.Drawing.Size(384, 30);
            this.checkEditShowColumnHeaders.TabIndex = 57;
            // 
            // _settingsItems
            // 
            this._settingsItems.CollapsedHeight = 25;
            this._settingsItems.Controls.Add(this.alignmentPanelControl);
            this._settingsItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this._settingsItems.ExpandedItem = null;
            this._settingsItems.Location = new System.Drawing.Point(0, 74);
            this._settingsItems.Name = "_settingsItems";
            this._settingsItems.OnlyOneItemVisible = true;
            this._settingsItems.Size = new System.Drawing.Size(384, 422);
            this._settingsItems.TabIndex = 110;
            this._settingsItems.OnItemRemove += new System.Action<GUI.TorlafenListItem>(this.torlafenList1_OnItemRemove);
            // 
            // alignmentPanelControl
            // 
            this.alignmentPanelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.alignmentPanelControl.Controls.Add(this.alignRight);
            this.alignmentPanelControl.Controls.Add(this.alignCenter);
            this.alignmentPanelControl.Controls.Add(this.alignLeft);
            this.alignmentPanelControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.alignmentPanelControl.Location = new System.Drawing.Point(0, 0);
            this.alignmentPanelControl.Name = "alignmentPanelControl";
            this.alignmentPanelControl.Size = new System.Drawing.Size(384, 33);
            this.alignmentPanelControl.TabIndex = 0;
            this.alignmentPanelControl.Visible = false;
            // 
            // alignRight
            // 
            this.alignRight.AllowFocus = false;
            this.alignRight.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.alignRight.Appearance.Options.UseFont = true;
            this.alignRight.GroupIndex = 1;
            this.alignRight.Image = global::GUI.ProjectResources.align_right;
            this.alignRight.Location = new System.Drawing.Point(60, 6);
            this.alignRight.Name = "alignRight";
            this.alignRight.Size = new System.Drawing.Size(24, 20);
            this.alignRight.TabIndex = 2;
            this.alignRight.TabStop = false;
            this.alignRight.Text = "B";
            this.alignRight.Click += new System.EventHandler(this.alignLeft_Click);
            // 
            // alignCenter
            // 
            this.alignCenter.AllowFocus = false;
            this.alignCenter.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.alignCenter.Appearance.Options.UseFont = true;
            this.alignCenter.GroupIndex = 1;
            this.alignCenter.Image = global::GUI.ProjectResources.align_center;
            this.alignCenter.Location = new System.Drawing.Point(34, 6);
            this.alignCenter.Name = "alignCenter";
            this.alignCenter.Size = new System.Drawing.Size(24, 20);
            this.alignCenter.TabIndex = 1;
            this.alignCenter.TabStop = false;
            this.alignCenter.Click += new System.EventHandler(this.alignLeft_Click);
            // 
            // alignLeft
            // 
            this.alignLeft.AllowFocus = false;
            this.alignLeft.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.alignLeft.Appearance.Options.UseFont = true;
            this.alignLeft.GroupIndex = 1;
            this.alignLeft.Image = global::GUI.ProjectResources.align_left;
            this.alignLeft.Location = new System.Drawing.Point(8, 6);
            this.alignLeft.Name = "alignLeft";
            this.alignLeft.Size = new System.Drawing.Size(24, 20);
            this.alignLeft.TabIndex = 0;
            this.alignLeft.TabStop = false;
            this.alignLeft.Click += new System.EventHandler(this.alignLeft_Click);
            // 
            // PreferencesColumns
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._settingsItems);
            this.Controls.Add(this.panelControlHeaders);
            this.Name = "PreferencesColumns";
            this.Size = new System.Drawing.Size(384, 496);
            ((System.ComponentModel.ISupportInitialize)(this.panelControlHeaders)).EndInit();
            this.panelControlHeaders.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowColumnHeaders.Properties)).EndInit();
            this._settingsItems.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.alignmentPanelControl)).EndInit();
            this.alignmentPanelControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private DevExpress.XtraEditors.PanelControl panelControlHeaders;
        private DevExpress.XtraEditors.CheckEdit checkEditShowColumnHeaders;
        private ExtendedColorEdit HeaderFontColor;
        private DevExpress.XtraEditors.ComboBoxEdit HeaderFontSize;
        private DevExpress.XtraEditors.CheckButton HeaderFontUseItalic;
        private DevExpress.XtraEditors.CheckButton HeaderFontUseBold;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private TorlafenList _settingsItems;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public DevExpress.XtraEditors.CheckButton alignRight;
        public DevExpress.XtraEditors.CheckButton alignCenter;
        public DevExpress.XtraEditors.CheckButton alignLeft;
        private DevExpress.XtraEditors.PanelControl alignmentPanelControl;
    }
}
