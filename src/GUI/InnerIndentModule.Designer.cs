namespace GUI
{
	partial class InnerIndentModule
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
			this.labelControl88 = new DevExpress.XtraEditors.LabelControl();
			this.spinEditRowInnerIndent = new GUI.ADSpinEdit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditRowInnerIndent.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// labelControl88
			// 
			this.labelControl88.Location = new System.Drawing.Point(7, 9);
			this.labelControl88.Name = "labelControl88";
			this.labelControl88.Size = new System.Drawing.Size(213, 13);
			this.labelControl88.TabIndex = 17;
			this.labelControl88.Text = "Внутристрочный вертикальный интервал";
			// 
			// spinEditRowInnerIndent
			// 
			AcInteger ac1 = new AcInteger();
			ac1.Value = 0;
			this.spinEditRowInnerIndent.ControlValue = ac1;
			this.spinEditRowInnerIndent.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.spinEditRowInnerIndent.Location = new System.Drawing.Point(235, 6);
			this.spinEditRowInnerIndent.Name = "spinEditRowInnerIndent";
			this.spinEditRowInnerIndent.NeedSelectAll = false;
			this.spinEditRowInnerIndent.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.spinEditRowInnerIndent.Properties.IsFloatValue = false;
			this.spinEditRowInnerIndent.Properties.Mask.EditMask = "N00";
			this.spinEditRowInnerIndent.Properties.MaxValue = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.spinEditRowInnerIndent.Properties.MinValue = new decimal(new int[] {
            20,
            0,
            0,
            System.Int32.MinValue});
			this.spinEditRowInnerIndent.Size = new System.Drawing.Size(45, 20);
			this.spinEditRowInnerIndent.TabIndex = 0;
			// 
			// InnerIndentModule
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelControl88);
			this.Controls.Add(this.spinEditRowInnerIndent);
			this.Name = "InnerIndentModule";
			this.Size = new System.Drawing.Size(350, 35);
			((System.ComponentModel.ISupportInitialize)(this.spinEditRowInnerIndent.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private DevExpress.XtraEditors.LabelControl labelControl88;
		private ADSpinEdit spinEditRowInnerIndent;
	}
}
