/*
 * A fixed-size wait dialog, centred on its parent, that shows a certificate-creation message and
 * an OK button that closes it with DialogResult.OK.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
    public class CertificateCreateForm : XtraForm
    {
        private System.ComponentModel.IContainer components;

        public CertificateCreateForm()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The components container is disposed only on an explicit Dispose and only if it was
        /// created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            lText = new DevExpress.XtraEditors.LabelControl();
            simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lText
            // 
            lText.Location = new System.Drawing.Point(12, 12);
            lText.Name = "lText";
            lText.Size = new System.Drawing.Size(193, 39);
            lText.TabIndex = 0;
            lText.Text = "Идет процесс создения сертификата.\r\n\r\nПожалуйста ждите...";
            // 
            // simpleButtonOk
            // 
            simpleButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            simpleButtonOk.Location = new System.Drawing.Point(124, 62);
            simpleButtonOk.Name = "simpleButtonOk";
            simpleButtonOk.Size = new System.Drawing.Size(75, 23);
            simpleButtonOk.TabIndex = 1;
            simpleButtonOk.Text = "OK";
            // 
            // CertificateCreateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(321, 97);
            this.Controls.Add(simpleButtonOk);
            this.Controls.Add(lText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertificateCreateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Создание сертификата...";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        /// <summary>
        /// These fields are internal, so other code in the assembly can change the message text or
        /// the button.
        /// </summary>
        internal DevExpress.XtraEditors.LabelControl lText;
        internal DevExpress.XtraEditors.SimpleButton simpleButtonOk;
    }
}
