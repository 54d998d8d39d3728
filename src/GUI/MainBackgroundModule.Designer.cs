namespace GUI
{
	partial class MainBackgroundModule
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
			this.ControlOddRowColor = new GUI.ExtendedColorEdit();
			this.ControlRowColor = new GUI.ExtendedColorEdit();
			this.UseZevra = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl54 = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.ControlOddRowColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ControlRowColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.UseZevra.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// ControlOddRowColor
			// 
			this.ControlOddRowColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ControlOddRowColor.ControlValue = System.Drawing.Color.Empty;
			this.ControlOddRowColor.EditValue = System.Drawing.Color.Empty;
			this.ControlOddRowColor.Location = new System.Drawing.Point(158, 31);
			this.ControlOddRowColor.Name = "ControlOddRowColor";
			this.ControlOddRowColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.ControlOddRowColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			this.ControlOddRowColor.Properties.ShowWebColors = false;
			this.ControlOddRowColor.Size = new System.Drawing.Size(180, 20);
			this.ControlOddRowColor.TabIndex = 2;
			// 
			// ControlRowColor
			// 
			this.ControlRowColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ControlRowColor.ControlValue = System.Drawing.Color.Empty;
			this.ControlRowColor.EditValue = System.Drawing.Color.Empty;
			this.ControlRowColor.Location = new System.Drawing.Point(158, 5);
			this.ControlRowColor.Name = "ControlRowColor";
			this.ControlRowColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.ControlRowColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			this.ControlRowColor.Properties.ShowWebColors = false;
			this.ControlRowColor.Size = new System.Drawing.Size(180, 20);
			this.ControlRowColor.TabIndex = 0;
			// 
			// UseZevra
			// 
			this.UseZevra.Location = new System.Drawing.Point(7, 31);
			this.UseZevra.Name = "UseZevra";
			this.UseZevra.Properties.Caption = "\"Зебра\"";
			this.UseZevra.Size = new System.Drawing.Size(72, 19);
			this.UseZevra.TabIndex = 1;
			// 
			// labelControl54
			// 
			this.labelControl54.Location = new System.Drawing.Point(7, 8);
			this.labelControl54.Name = "labelControl54";
			this.labelControl54.Size = new System.Drawing.Size(72, 13);
			this.labelControl54.TabIndex = 54;
			this.labelControl54.Text = "Основной фон";
			// 
			// MainBackgroundModule
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ControlOddRowColor);
			this.Controls.Add(this.ControlRowColor);
			this.Controls.Add(this.UseZevra);
			this.Controls.Add(this.labelControl54);
			this.Name = "MainBackgroundModule";
			this.Size = new System.Drawing.Size(350, 59);
			((System.ComponentModel.ISupportInitialize)(this.ControlOddRowColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ControlRowColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.UseZevra.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private ExtendedColorEdit ControlRowColor;
		private DevExpress.XtraEditors.LabelControl labelControl54;
		protected ExtendedColorEdit ControlOddRowColor;
		protected DevExpress.XtraEditors.CheckEdit UseZevra;

	}
}
