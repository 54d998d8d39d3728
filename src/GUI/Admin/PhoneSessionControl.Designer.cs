namespace GUI.Admin
{
    partial class PhoneSessionControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PhoneSessionControl));
            this.topPanel = new DevExpress.XtraEditors.PanelControl();
            this.StartStop = new DevExpress.XtraEditors.CheckButton();
            this.ClientName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.panelPasswordSubmission = new DevExpress.XtraEditors.PanelControl();
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.buttonGo = new DevExpress.XtraEditors.SimpleButton();
            this.textPassword = new DevExpress.XtraEditors.TextEdit();
            this.labelSubmissionText = new DevExpress.XtraEditors.LabelControl();
            this.AlertMessage = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.topPanel)).BeginInit();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ClientName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelPasswordSubmission)).BeginInit();
            this.panelPasswordSubmission.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.StartStop);
            this.topPanel.Controls.Add(this.ClientName);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(513, 35);
            this.topPanel.TabIndex = 4;
            // 
            // StartStop
            // 
            this.StartStop.Location = new System.Drawing.Point(376, 5);
            this.StartStop.Name = "StartStop";
            this.StartStop.Size = new System.Drawing.Size(132, 23);
            this.StartStop.TabIndex = 1;
            this.StartStop.Text = "Начать сессию";
            this.StartStop.CheckedChanged += new System.EventHandler(this.StartStop_CheckedChanged);
            // 
            // ClientName
            // 
            this.ClientName.Location = new System.Drawing.Point(6, 6);
            this.ClientName.Name = "ClientName";
            this.ClientName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ClientName.Size = new System.Drawing.Size(364, 20);
            this.ClientName.TabIndex = 0;
            this.ClientName.SelectedIndexChanged += new System.EventHandler(this.ClientName_SelectedIndexChanged);
            this.ClientName.BeforePopup += new System.EventHandler(this.ClientName_BeforePopup);
            this.ClientName.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.ClientName_QueryPopUp);
            this.ClientName.TextChanged += new System.EventHandler(this.ClientName_TextChanged);
            // 
            // panelPasswordSubmission
            // 
            this.panelPasswordSubmission.AccessibleDescription = "";
            this.panelPasswordSubmission.AccessibleName = "";
            this.panelPasswordSubmission.Controls.Add(this.buttonCancel);
            this.panelPasswordSubmission.Controls.Add(this.buttonGo);
            this.panelPasswordSubmission.Controls.Add(this.textPassword);
            this.panelPasswordSubmission.Controls.Add(this.labelSubmissionText);
            this.panelPasswordSubmission.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPasswordSubmission.Location = new System.Drawing.Point(0, 35);
            this.panelPasswordSubmission.Name = "panelPasswordSubmission";
            this.panelPasswordSubmission.Size = new System.Drawing.Size(513, 62);
            this.panelPasswordSubmission.TabIndex = 5;
            this.panelPasswordSubmission.Visible = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(335, 33);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonGo
            // 
            this.buttonGo.Location = new System.Drawing.Point(433, 33);
            this.buttonGo.Name = "buttonGo";
            this.buttonGo.Size = new System.Drawing.Size(75, 23);
            this.buttonGo.TabIndex = 2;
            this.buttonGo.Text = "Продолжить";
            this.buttonGo.Click += new System.EventHandler(this.buttonGo_Click);
            // 
            // textPassword
            // 
            this.textPassword.EditValue = "";
            this.textPassword.Location = new System.Drawing.Point(335, 6);
            this.textPassword.Name = "textPassword";
            this.textPassword.Size = new System.Drawing.Size(173, 20);
            this.textPassword.TabIndex = 1;
            // 
            // labelSubmissionText
            // 
            this.labelSubmissionText.Location = new System.Drawing.Point(6, 8);
            this.labelSubmissionText.Name = "labelSubmissionText";
            this.labelSubmissionText.Size = new System.Drawing.Size(323, 13);
            this.labelSubmissionText.TabIndex = 0;
            this.labelSubmissionText.Tag = "";
            this.labelSubmissionText.Text = "Введите пароль для строки {0}, который вам сообщил клиент:";
            // 
            // AlertMessage
            // 
            this.AlertMessage.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.AlertMessage.Appearance.ForeColor = System.Drawing.Color.Red;
            this.AlertMessage.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.AlertMessage.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.AlertMessage.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.AlertMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.AlertMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AlertMessage.Location = new System.Drawing.Point(0, 97);
            this.AlertMessage.Name = "AlertMessage";
            this.AlertMessage.Size = new System.Drawing.Size(513, 90);
            this.AlertMessage.TabIndex = 6;
            // 
            // PhoneSessionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.AlertMessage);
            this.Controls.Add(this.panelPasswordSubmission);
            this.Controls.Add(this.topPanel);
            this.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("$this.InfoPopus")));
            this.MinimumSize = new System.Drawing.Size(513, 187);
            this.Name = "PhoneSessionControl";
            this.Size = new System.Drawing.Size(513, 187);
            ((System.ComponentModel.ISupportInitialize)(this.topPanel)).EndInit();
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ClientName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelPasswordSubmission)).EndInit();
            this.panelPasswordSubmission.ResumeLayout(false);
            this.panelPasswordSubmission.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.PanelControl topPanel;
        private DevExpress.XtraEditors.CheckButton StartStop;
        private DevExpress.XtraEditors.ComboBoxEdit ClientName;
        private DevExpress.XtraEditors.PanelControl panelPasswordSubmission;
        private DevExpress.XtraEditors.TextEdit textPassword;
        private DevExpress.XtraEditors.LabelControl labelSubmissionText;
        private DevExpress.XtraEditors.SimpleButton buttonGo;
        private DevExpress.XtraEditors.SimpleButton buttonCancel;
        private DevExpress.XtraEditors.LabelControl AlertMessage;
    }
}
