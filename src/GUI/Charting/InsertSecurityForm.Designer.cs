namespace GUI.Charting
{
    partial class InsertSecurityForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sbReplace = new DevExpress.XtraEditors.SimpleButton();
            this.sbAddSecurity = new DevExpress.XtraEditors.SimpleButton();
            this.sbNewChart = new DevExpress.XtraEditors.SimpleButton();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // sbReplace
            // 
            this.sbReplace.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sbReplace.Appearance.Options.UseFont = true;
            this.sbReplace.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.sbReplace.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbReplace.Image = global::GUI.ProjectResources.ChartWindowReplace;
            this.sbReplace.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbReplace.Location = new System.Drawing.Point(0, 0);
            this.sbReplace.Name = "sbReplace";
            this.sbReplace.Size = new System.Drawing.Size(181, 36);
            this.sbReplace.TabIndex = 0;
            this.sbReplace.Text = "Заменить инструмент";
            this.sbReplace.Click += new System.EventHandler(this.sbReplace_Click);
            // 
            // sbAddSecurity
            // 
            this.sbAddSecurity.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sbAddSecurity.Appearance.Options.UseFont = true;
            this.sbAddSecurity.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.sbAddSecurity.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbAddSecurity.Image = global::GUI.ProjectResources.ChartWindowAdd;
            this.sbAddSecurity.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbAddSecurity.Location = new System.Drawing.Point(0, 36);
            this.sbAddSecurity.Name = "sbAddSecurity";
            this.sbAddSecurity.Size = new System.Drawing.Size(181, 36);
            this.sbAddSecurity.TabIndex = 1;
            this.sbAddSecurity.Text = "Создать новую область";
            this.sbAddSecurity.Click += new System.EventHandler(this.sbAddSecurity_Click);
            // 
            // sbNewChart
            // 
            this.sbNewChart.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sbNewChart.Appearance.Options.UseFont = true;
            this.sbNewChart.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.sbNewChart.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbNewChart.Image = global::GUI.ProjectResources.ChartWindowNew;
            this.sbNewChart.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbNewChart.Location = new System.Drawing.Point(0, 72);
            this.sbNewChart.Name = "sbNewChart";
            this.sbNewChart.Size = new System.Drawing.Size(181, 36);
            this.sbNewChart.TabIndex = 2;
            this.sbNewChart.Text = "Создать новый график";
            this.sbNewChart.Click += new System.EventHandler(this.sbNewChart_Click);
            // 
            // sbCancel
            // 
            this.sbCancel.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sbCancel.Appearance.Options.UseFont = true;
            this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbCancel.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbCancel.Image = global::GUI.ProjectResources.ChartWindowCancel;
            this.sbCancel.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbCancel.Location = new System.Drawing.Point(0, 108);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(181, 36);
            this.sbCancel.TabIndex = 3;
            this.sbCancel.Text = "Отмена";
            // 
            // InsertSecurityForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.sbCancel;
            this.ClientSize = new System.Drawing.Size(181, 145);
            this.Controls.Add(this.sbCancel);
            this.Controls.Add(this.sbNewChart);
            this.Controls.Add(this.sbAddSecurity);
            this.Controls.Add(this.sbReplace);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InsertSecurityForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Новый инструмент";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton sbReplace;
        private DevExpress.XtraEditors.SimpleButton sbAddSecurity;
        private DevExpress.XtraEditors.SimpleButton sbNewChart;
        private DevExpress.XtraEditors.SimpleButton sbCancel;


    }
}
