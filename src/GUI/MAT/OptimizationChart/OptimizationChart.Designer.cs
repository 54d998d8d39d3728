namespace GUI.MAT.OptimizationChart
{
	partial class OptimizationChart
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private DevExpress.XtraEditors.SpinEdit _maxValueSpin;
		private DevExpress.XtraEditors.SpinEdit _minValueSpin;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private HorizontalScaleIndicator _horizontalScaleIndicator;
		private VerticalScaleIndicator _verticalScaleIndicator;
		private VerticalScaleIndicator _currentValueIndicator;
		private ColorSchemaIndicator _colorSchemaIndicator;
		private DevExpress.XtraEditors.LabelControl _captionLabel;
		private System.Windows.Forms.PictureBox _canvas;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._maxValueSpin = new DevExpress.XtraEditors.SpinEdit();
			this._minValueSpin = new DevExpress.XtraEditors.SpinEdit();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this._canvas = new System.Windows.Forms.PictureBox();
			this._captionLabel = new DevExpress.XtraEditors.LabelControl();
			this._horizontalScaleIndicator = new HorizontalScaleIndicator();
			this._verticalScaleIndicator = new VerticalScaleIndicator();
			this._currentValueIndicator = new VerticalScaleIndicator();
			this._colorSchemaIndicator = new ColorSchemaIndicator();
			((System.ComponentModel.ISupportInitialize)(this._maxValueSpin.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._minValueSpin.Properties)).BeginInit();
			this.tableLayoutPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._canvas)).BeginInit();
			this.SuspendLayout();
			// 
			// _maxValueSpin
			// 
			this._maxValueSpin.EditValue = new decimal(new int[] {
			100,
			0,
			0,
			0});
			this._maxValueSpin.Location = new System.Drawing.Point(678, 0);
			this._maxValueSpin.Margin = new System.Windows.Forms.Padding(0);
			this._maxValueSpin.Name = "_maxValueSpin";
			this._maxValueSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton()});
			this._maxValueSpin.Properties.EditValueChangedDelay = 500;
			this._maxValueSpin.Size = new System.Drawing.Size(81, 20);
			this._maxValueSpin.TabIndex = 0;
			this._maxValueSpin.EditValueChanged += new System.EventHandler(this._maxValueSpin_EditValueChanged);
			// 
			// _minValueSpin
			// 
			this._minValueSpin.Dock = System.Windows.Forms.DockStyle.Fill;
			this._minValueSpin.EditValue = new decimal(new int[] {
			30,
			0,
			0,
			-2147483648});
			this._minValueSpin.Location = new System.Drawing.Point(678, 504);
			this._minValueSpin.Margin = new System.Windows.Forms.Padding(0);
			this._minValueSpin.Name = "_minValueSpin";
			this._minValueSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton()});
			this._minValueSpin.Properties.EditValueChangedDelay = 500;
			this._minValueSpin.Size = new System.Drawing.Size(81, 20);
			this._minValueSpin.TabIndex = 1;
			this._minValueSpin.EditValueChanged += new System.EventHandler(this._minValueSpin_EditValueChanged);
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.ColumnCount = 4;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 72F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 17F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11F));
			this.tableLayoutPanel3.Controls.Add(this._horizontalScaleIndicator, 1, 2);
			this.tableLayoutPanel3.Controls.Add(this._canvas, 1, 1);
			this.tableLayoutPanel3.Controls.Add(this._verticalScaleIndicator, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this._currentValueIndicator, 2, 1);
			this.tableLayoutPanel3.Controls.Add(this._colorSchemaIndicator, 3, 1);
			this.tableLayoutPanel3.Controls.Add(this._maxValueSpin, 3, 0);
			this.tableLayoutPanel3.Controls.Add(this._captionLabel, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this._minValueSpin, 3, 2);
			this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 3;
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tableLayoutPanel3.Size = new System.Drawing.Size(759, 529);
			this.tableLayoutPanel3.TabIndex = 1;
			// 
			// _canvas
			// 
			this._canvas.Cursor = System.Windows.Forms.Cursors.Cross;
			this._canvas.Dock = System.Windows.Forms.DockStyle.Fill;
			this._canvas.Location = new System.Drawing.Point(36, 25);
			this._canvas.Margin = new System.Windows.Forms.Padding(0);
			this._canvas.Name = "_canvas";
			this._canvas.Size = new System.Drawing.Size(520, 479);
			this._canvas.TabIndex = 2;
			this._canvas.TabStop = false;
			this._canvas.Paint += new System.Windows.Forms.PaintEventHandler(this._canvas_Paint);
			this._canvas.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._canvas_MouseDoubleClick);
			this._canvas.MouseEnter += new System.EventHandler(this._canvas_MouseEnter);
			this._canvas.MouseLeave += new System.EventHandler(this._canvas_MouseLeave);
			this._canvas.MouseMove += new System.Windows.Forms.MouseEventHandler(this._canvas_MouseMove);
			this._canvas.MouseUp += new System.Windows.Forms.MouseEventHandler(this._canvas_MouseUp);
			// 
			// _captionLabel
			// 
			this._captionLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this._captionLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this._captionLabel.AutoEllipsis = true;
			this._captionLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.tableLayoutPanel3.SetColumnSpan(this._captionLabel, 3);
			this._captionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._captionLabel.Location = new System.Drawing.Point(0, 0);
			this._captionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this._captionLabel.Name = "_captionLabel";
			this._captionLabel.Size = new System.Drawing.Size(678, 13);
			this._captionLabel.TabIndex = 2;
			this._captionLabel.Text = "Chart Caption";
			// 
			// _horizontalScaleIndicator
			// 
			this._horizontalScaleIndicator.Caption = null;
			this._horizontalScaleIndicator.CaptionColor = System.Drawing.Color.White;
			this._horizontalScaleIndicator.CaptionFont = null;
			this._horizontalScaleIndicator.CurrentValue = null;
			this._horizontalScaleIndicator.Dock = System.Windows.Forms.DockStyle.Fill;
			this._horizontalScaleIndicator.LabelBackgroundColor = System.Drawing.Color.White;
			this._horizontalScaleIndicator.LabelFontColor = System.Drawing.Color.Black;
			this._horizontalScaleIndicator.LegendFont = null;
			this._horizontalScaleIndicator.Location = new System.Drawing.Point(36, 504);
			this._horizontalScaleIndicator.Margin = new System.Windows.Forms.Padding(0);
			this._horizontalScaleIndicator.MaxValue = 0D;
			this._horizontalScaleIndicator.MinValue = 0D;
			this._horizontalScaleIndicator.Name = "_horizontalScaleIndicator";
			this._horizontalScaleIndicator.Size = new System.Drawing.Size(520, 25);
			this._horizontalScaleIndicator.Step = 0D;
			this._horizontalScaleIndicator.TabIndex = 3;
			this._horizontalScaleIndicator.ValueFormat = "{0:G8}";
			this._horizontalScaleIndicator.ValueLabel = null;
			// 
			// _verticalScaleIndicator
			// 
			this._verticalScaleIndicator.Caption = null;
			this._verticalScaleIndicator.CaptionColor = System.Drawing.Color.White;
			this._verticalScaleIndicator.CaptionFont = null;
			this._verticalScaleIndicator.CurrentValue = null;
			this._verticalScaleIndicator.Dock = System.Windows.Forms.DockStyle.Fill;
			this._verticalScaleIndicator.Interactive = false;
			this._verticalScaleIndicator.LabelBackgroundColor = System.Drawing.Color.White;
			this._verticalScaleIndicator.LabelFontColor = System.Drawing.Color.Black;
			this._verticalScaleIndicator.LegendFont = null;
			this._verticalScaleIndicator.Location = new System.Drawing.Point(0, 25);
			this._verticalScaleIndicator.Margin = new System.Windows.Forms.Padding(0);
			this._verticalScaleIndicator.MaxValue = 0D;
			this._verticalScaleIndicator.MinValue = 0D;
			this._verticalScaleIndicator.Name = "_verticalScaleIndicator";
			this._verticalScaleIndicator.RangeMaxValue = double.NaN;
			this._verticalScaleIndicator.RangeMinValue = double.NaN;
			this._verticalScaleIndicator.ShowMaxMinValue = true;
			this._verticalScaleIndicator.ShowThresholdValue = false;
			this._verticalScaleIndicator.Size = new System.Drawing.Size(36, 479);
			this._verticalScaleIndicator.Step = 0D;
			this._verticalScaleIndicator.TabIndex = 4;
			this._verticalScaleIndicator.ThresholdValue = null;
			this._verticalScaleIndicator.ValueFormat = "{0:G8}";
			this._verticalScaleIndicator.ValueLabel = null;
			// 
			// _currentValueIndicator
			// 
			this._currentValueIndicator.Caption = null;
			this._currentValueIndicator.CaptionColor = System.Drawing.Color.White;
			this._currentValueIndicator.CaptionFont = null;
			this._currentValueIndicator.CurrentValue = null;
			this._currentValueIndicator.Dock = System.Windows.Forms.DockStyle.Fill;
			this._currentValueIndicator.Interactive = true;
			this._currentValueIndicator.LabelBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
			this._currentValueIndicator.LabelFontColor = System.Drawing.Color.Black;
			this._currentValueIndicator.LegendFont = null;
			this._currentValueIndicator.Location = new System.Drawing.Point(556, 25);
			this._currentValueIndicator.Margin = new System.Windows.Forms.Padding(0);
			this._currentValueIndicator.MaxValue = 100D;
			this._currentValueIndicator.MinValue = 0D;
			this._currentValueIndicator.Name = "_currentValueIndicator";
			this._currentValueIndicator.RangeMaxValue = double.NaN;
			this._currentValueIndicator.RangeMinValue = double.NaN;
			this._currentValueIndicator.ShowMaxMinValue = false;
			this._currentValueIndicator.ShowThresholdValue = true;
			this._currentValueIndicator.Size = new System.Drawing.Size(122, 479);
			this._currentValueIndicator.Step = 0D;
			this._currentValueIndicator.TabIndex = 5;
			this._currentValueIndicator.ThresholdValue = null;
			this._currentValueIndicator.ValueFormat = "{0:F2}";
			this._currentValueIndicator.ValueLabel = null;
			this._currentValueIndicator.ThresholdValueChanged += new GUI.MAT.OptimizationChart.VerticalScaleIndicator.ValueChangedHandler(this._currentValueIndicator_ThresholdValueChanged);
			// 
			// _colorSchemaIndicator
			// 
			this._colorSchemaIndicator.Cursor = System.Windows.Forms.Cursors.Hand;
			this._colorSchemaIndicator.Dock = System.Windows.Forms.DockStyle.Fill;
			this._colorSchemaIndicator.Location = new System.Drawing.Point(678, 25);
			this._colorSchemaIndicator.Margin = new System.Windows.Forms.Padding(0);
			this._colorSchemaIndicator.MaxValue = 0D;
			this._colorSchemaIndicator.MinValue = 0D;
			this._colorSchemaIndicator.Name = "_colorSchemaIndicator";
			this._colorSchemaIndicator.Schema = null;
			this._colorSchemaIndicator.Size = new System.Drawing.Size(81, 479);
			this._colorSchemaIndicator.TabIndex = 3;
			this._colorSchemaIndicator.ThresholdValue = 0D;
			this._colorSchemaIndicator.ColorSchemaChanged += new GUI.MAT.OptimizationChart.ColorSchemaChangedEventHandler(this._colorSchemaIndicator_ColorSchemaChanged);
			this._colorSchemaIndicator.MouseClick += new System.Windows.Forms.MouseEventHandler(this._colorSchemaIndicator_MouseClick);
			// 
			// OptimizationChart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel3);
			this.Name = "OptimizationChart";
			this.Size = new System.Drawing.Size(759, 529);
			((System.ComponentModel.ISupportInitialize)(this._maxValueSpin.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._minValueSpin.Properties)).EndInit();
			this.tableLayoutPanel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._canvas)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
