namespace GUI.MAT.OptimizationChart
{
	partial class OptimizationChartPreferencesModule
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private DevExpress.XtraEditors.PanelControl _colorSchemaSettings;
		private GUI.TorlafenList _itemsList;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private ExtendedColorEdit _colorUpperZero;
		private ExtendedColorEdit _colorUpperEnd;
		private ExtendedColorEdit _colorLowerZero;
		private ExtendedColorEdit _colorLowerEnd;
		private DevExpress.XtraEditors.PanelControl _rangeSettings;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private DevExpress.XtraEditors.SpinEdit _minValueSpin;
		private DevExpress.XtraEditors.SpinEdit _maxValueSpin;
		private DevExpress.XtraEditors.SpinEdit _middleValueSpin;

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
            this._colorSchemaSettings = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._colorUpperZero = new GUI.ExtendedColorEdit();
            this._colorUpperEnd = new GUI.ExtendedColorEdit();
            this._colorLowerZero = new GUI.ExtendedColorEdit();
            this._colorLowerEnd = new GUI.ExtendedColorEdit();
            this._rangeSettings = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._minValueSpin = new DevExpress.XtraEditors.SpinEdit();
            this._maxValueSpin = new DevExpress.XtraEditors.SpinEdit();
            this._middleValueSpin = new DevExpress.XtraEditors.SpinEdit();
            this._itemsList = new GUI.TorlafenList();
            DevExpress.XtraEditors.LabelControl labelControl1 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl2 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl3 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl4 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl5 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl6 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl7 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this._colorSchemaSettings)).BeginInit();
            this._colorSchemaSettings.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._colorUpperZero.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._colorUpperEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._colorLowerZero.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._colorLowerEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._rangeSettings)).BeginInit();
            this._rangeSettings.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._minValueSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._maxValueSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._middleValueSpin.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(176, 3);
            labelControl1.Name = "_upperProfit";
            labelControl1.Size = new System.Drawing.Size(49, 13);
            labelControl1.TabIndex = 1;
            labelControl1.Text = "Максимум";
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(176, 29);
            labelControl2.Name = "_lowerProfit";
            labelControl2.Size = new System.Drawing.Size(78, 13);
            labelControl2.TabIndex = 3;
            labelControl2.Text = "Выше среднего";
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(176, 55);
            labelControl3.Name = "_upperLoss";
            labelControl3.Size = new System.Drawing.Size(77, 13);
            labelControl3.TabIndex = 5;
            labelControl3.Text = "Ниже среднего";
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(176, 81);
            labelControl4.Name = "_lowerLoss";
            labelControl4.Size = new System.Drawing.Size(44, 13);
            labelControl4.TabIndex = 7;
            labelControl4.Text = "Минимум";
            // 
            // labelControl5
            // 
            labelControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            labelControl5.Location = new System.Drawing.Point(176, 43);
            labelControl5.Name = "labelControl1";
            labelControl5.Size = new System.Drawing.Size(44, 13);
            labelControl5.TabIndex = 8;
            labelControl5.Text = "Минимум";
            // 
            // labelControl6
            // 
            labelControl6.Dock = System.Windows.Forms.DockStyle.Fill;
            labelControl6.Location = new System.Drawing.Point(176, 3);
            labelControl6.Name = "labelControl2";
            labelControl6.Size = new System.Drawing.Size(49, 13);
            labelControl6.TabIndex = 11;
            labelControl6.Text = "Максимум";
            // 
            // labelControl7
            // 
            labelControl7.Dock = System.Windows.Forms.DockStyle.Fill;
            labelControl7.Location = new System.Drawing.Point(176, 23);
            labelControl7.Name = "labelControl3";
            labelControl7.Size = new System.Drawing.Size(50, 13);
            labelControl7.TabIndex = 9;
            labelControl7.Text = "Середина";
            // 
            // _colorSchemaSettings
            // 
            this._colorSchemaSettings.Controls.Add(this.tableLayoutPanel1);
            this._colorSchemaSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this._colorSchemaSettings.Location = new System.Drawing.Point(0, 0);
            this._colorSchemaSettings.Name = "_colorSchemaSettings";
            this._colorSchemaSettings.Size = new System.Drawing.Size(350, 112);
            this._colorSchemaSettings.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(labelControl2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._colorUpperZero, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._colorUpperEnd, 0, 0);
            this.tableLayoutPanel1.Controls.Add(labelControl1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._colorLowerZero, 0, 2);
            this.tableLayoutPanel1.Controls.Add(labelControl3, 1, 2);
            this.tableLayoutPanel1.Controls.Add(labelControl4, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._colorLowerEnd, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(346, 108);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // _colorUpperZero
            // 
            this._colorUpperZero.ControlValue = System.Drawing.Color.Empty;
            this._colorUpperZero.Dock = System.Windows.Forms.DockStyle.Fill;
            this._colorUpperZero.EditValue = System.Drawing.Color.Empty;
            this._colorUpperZero.Location = new System.Drawing.Point(3, 29);
            this._colorUpperZero.Name = "_colorUpperZero";
            this._colorUpperZero.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._colorUpperZero.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this._colorUpperZero.Properties.ShowWebColors = false;
            this._colorUpperZero.Size = new System.Drawing.Size(167, 20);
            this._colorUpperZero.TabIndex = 2;
            // 
            // _colorUpperEnd
            // 
            this._colorUpperEnd.ControlValue = System.Drawing.Color.Empty;
            this._colorUpperEnd.Dock = System.Windows.Forms.DockStyle.Fill;
            this._colorUpperEnd.EditValue = System.Drawing.Color.Empty;
            this._colorUpperEnd.Location = new System.Drawing.Point(3, 3);
            this._colorUpperEnd.Name = "_colorUpperEnd";
            this._colorUpperEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._colorUpperEnd.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this._colorUpperEnd.Properties.ShowWebColors = false;
            this._colorUpperEnd.Size = new System.Drawing.Size(167, 20);
            this._colorUpperEnd.TabIndex = 0;
            // 
            // _colorLowerZero
            // 
            this._colorLowerZero.ControlValue = System.Drawing.Color.Empty;
            this._colorLowerZero.Dock = System.Windows.Forms.DockStyle.Fill;
            this._colorLowerZero.EditValue = System.Drawing.Color.Empty;
            this._colorLowerZero.Location = new System.Drawing.Point(3, 55);
            this._colorLowerZero.Name = "_colorLowerZero";
            this._colorLowerZero.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._colorLowerZero.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this._colorLowerZero.Properties.ShowWebColors = false;
            this._colorLowerZero.Size = new System.Drawing.Size(167, 20);
            this._colorLowerZero.TabIndex = 4;
            // 
            // _colorLowerEnd
            // 
            this._colorLowerEnd.ControlValue = System.Drawing.Color.Empty;
            this._colorLowerEnd.Dock = System.Windows.Forms.DockStyle.Fill;
            this._colorLowerEnd.EditValue = System.Drawing.Color.Empty;
            this._colorLowerEnd.Location = new System.Drawing.Point(3, 81);
            this._colorLowerEnd.Name = "_colorLowerEnd";
            this._colorLowerEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._colorLowerEnd.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this._colorLowerEnd.Properties.ShowWebColors = false;
            this._colorLowerEnd.Size = new System.Drawing.Size(167, 20);
            this._colorLowerEnd.TabIndex = 6;
            // 
            // _rangeSettings
            // 
            this._rangeSettings.Controls.Add(this.tableLayoutPanel2);
            this._rangeSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this._rangeSettings.Location = new System.Drawing.Point(0, 112);
            this._rangeSettings.Name = "_rangeSettings";
            this._rangeSettings.Size = new System.Drawing.Size(350, 67);
            this._rangeSettings.TabIndex = 2;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(labelControl7, 1, 1);
            this.tableLayoutPanel2.Controls.Add(labelControl6, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._minValueSpin, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this._maxValueSpin, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._middleValueSpin, 0, 1);
            this.tableLayoutPanel2.Controls.Add(labelControl5, 1, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(346, 63);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // _minValueSpin
            // 
            this._minValueSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._minValueSpin.EditValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._minValueSpin.Location = new System.Drawing.Point(0, 40);
            this._minValueSpin.Margin = new System.Windows.Forms.Padding(0);
            this._minValueSpin.Name = "_minValueSpin";
            this._minValueSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._minValueSpin.Properties.EditValueChangedDelay = 500;
            this._minValueSpin.Size = new System.Drawing.Size(173, 20);
            this._minValueSpin.TabIndex = 10;
            // 
            // _maxValueSpin
            // 
            this._maxValueSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._maxValueSpin.EditValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._maxValueSpin.Location = new System.Drawing.Point(0, 0);
            this._maxValueSpin.Margin = new System.Windows.Forms.Padding(0);
            this._maxValueSpin.Name = "_maxValueSpin";
            this._maxValueSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._maxValueSpin.Properties.EditValueChangedDelay = 500;
            this._maxValueSpin.Size = new System.Drawing.Size(173, 20);
            this._maxValueSpin.TabIndex = 1;
            // 
            // _middleValueSpin
            // 
            this._middleValueSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._middleValueSpin.EditValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._middleValueSpin.Location = new System.Drawing.Point(0, 20);
            this._middleValueSpin.Margin = new System.Windows.Forms.Padding(0);
            this._middleValueSpin.Name = "_middleValueSpin";
            this._middleValueSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._middleValueSpin.Properties.EditValueChangedDelay = 500;
            this._middleValueSpin.Size = new System.Drawing.Size(173, 20);
            this._middleValueSpin.TabIndex = 9;
            // 
            // _itemsList
            // 
            this._itemsList.CollapsedHeight = 25;
            this._itemsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._itemsList.ExpandedItem = null;
            this._itemsList.Location = new System.Drawing.Point(0, 112);
            this._itemsList.Name = "_itemsList";
            this._itemsList.OnlyOneItemVisible = true;
            this._itemsList.Size = new System.Drawing.Size(350, 342);
            this._itemsList.TabIndex = 1;
            // 
            // OptimizationChartPreferencesModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._rangeSettings);
            this.Controls.Add(this._itemsList);
            this.Controls.Add(this._colorSchemaSettings);
            this.Name = "OptimizationChartPreferencesModule";
            this.Size = new System.Drawing.Size(350, 454);
            ((System.ComponentModel.ISupportInitialize)(this._colorSchemaSettings)).EndInit();
            this._colorSchemaSettings.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._colorUpperZero.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._colorUpperEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._colorLowerZero.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._colorLowerEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._rangeSettings)).EndInit();
            this._rangeSettings.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._minValueSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._maxValueSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._middleValueSpin.Properties)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
