namespace GUI.MAT {
    partial class StrategyReportTypeEdit {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StrategyReportTypeEdit));
            this.lbUchPrice = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lueReportType = new DevExpress.XtraEditors.LookUpEdit();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.lueReportType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lbUchPrice
            // 
            this.lbUchPrice.Location = new System.Drawing.Point(228, 22);
            this.lbUchPrice.Name = "lbUchPrice";
            this.lbUchPrice.Size = new System.Drawing.Size(120, 13);
            this.lbUchPrice.TabIndex = 26;
            this.lbUchPrice.Text = "254,12";
            this.lbUchPrice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(125, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 13);
            this.label7.TabIndex = 25;
            this.label7.Text = "Учетная цена";
            // 
            // lueReportType
            // 
            this.lueReportType.Location = new System.Drawing.Point(231, 54);
            this.lueReportType.Name = "lueReportType";
            this.lueReportType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lueReportType.Size = new System.Drawing.Size(120, 20);
            this.lueReportType.TabIndex = 24;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(40, 43);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(166, 41);
            this.label6.TabIndex = 23;
            this.label6.Text = "Метод расчета отчета и учетной цены";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StrategyReportTypeEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbUchPrice);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lueReportType);
            this.Controls.Add(this.label6);
            this.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("$this.InfoPopus")));
            this.Name = "StrategyReportTypeEdit";
            this.Size = new System.Drawing.Size(424, 135);
            ((System.ComponentModel.ISupportInitialize)(this.lueReportType.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbUchPrice;
        private System.Windows.Forms.Label label7;
        private DevExpress.XtraEditors.LookUpEdit lueReportType;
        private System.Windows.Forms.Label label6;
    }
}
