namespace GUI.MAT.StopRuleControls
{
    partial class LossTradesSequenceRuleControl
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
            this.ceClosePosition = new DevExpress.XtraEditors.CheckEdit();
            this.lbDescription = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.seMaxSequence = new DevExpress.XtraEditors.SpinEdit();
            this.lbMaxSeqCurrent = new DevExpress.XtraEditors.LabelControl();
            this.lbMaxSeqCurrentValue = new DevExpress.XtraEditors.LabelControl();
            this.lbDone = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.ceClosePosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seMaxSequence.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ceClosePosition
            // 
            this.ceClosePosition.EditValue = true;
            this.ceClosePosition.Location = new System.Drawing.Point(16, 62);
            this.ceClosePosition.Name = "ceClosePosition";
            this.ceClosePosition.Properties.Caption = "Закрыть открытую позицию";
            this.ceClosePosition.Size = new System.Drawing.Size(180, 19);
            this.ceClosePosition.TabIndex = 3;
            this.ceClosePosition.EditValueChanged += new System.EventHandler(this.ceClosePosition_EditValueChanged);
            // 
            // lbDescription
            // 
            this.lbDescription.Location = new System.Drawing.Point(18, 15);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(63, 13);
            this.lbDescription.TabIndex = 2;
            this.lbDescription.Text = "labelControl1";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(18, 40);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(174, 13);
            this.labelControl1.TabIndex = 4;
            this.labelControl1.Text = "Максимальное количество сделок";
            // 
            // seMaxSequence
            // 
            this.seMaxSequence.EditValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.seMaxSequence.Location = new System.Drawing.Point(291, 37);
            this.seMaxSequence.Name = "seMaxSequence";
            this.seMaxSequence.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.seMaxSequence.Properties.IsFloatValue = false;
            this.seMaxSequence.Properties.Mask.EditMask = "N00";
            this.seMaxSequence.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.seMaxSequence.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.seMaxSequence.Size = new System.Drawing.Size(63, 20);
            this.seMaxSequence.TabIndex = 5;
            this.seMaxSequence.EditValueChanged += new System.EventHandler(this.seMaxSequence_EditValueChanged);
            // 
            // lbMaxSeqCurrent
            // 
            this.lbMaxSeqCurrent.Location = new System.Drawing.Point(208, 66);
            this.lbMaxSeqCurrent.Name = "lbMaxSeqCurrent";
            this.lbMaxSeqCurrent.Size = new System.Drawing.Size(84, 13);
            this.lbMaxSeqCurrent.TabIndex = 6;
            this.lbMaxSeqCurrent.Text = "Тек. количество";
            // 
            // lbMaxSeqCurrentValue
            // 
            this.lbMaxSeqCurrentValue.Location = new System.Drawing.Point(326, 66);
            this.lbMaxSeqCurrentValue.Name = "lbMaxSeqCurrentValue";
            this.lbMaxSeqCurrentValue.Size = new System.Drawing.Size(28, 13);
            this.lbMaxSeqCurrentValue.TabIndex = 6;
            this.lbMaxSeqCurrentValue.Text = "label1";
            // 
            // lbDone
            // 
            this.lbDone.Location = new System.Drawing.Point(395, 67);
            this.lbDone.Name = "lbDone";
            this.lbDone.Size = new System.Drawing.Size(64, 13);
            this.lbDone.TabIndex = 7;
            this.lbDone.Text = "ВЫПОЛНЕНО";
            // 
            // LossTradesSequenceRuleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lbDone);
            this.Controls.Add(this.lbMaxSeqCurrentValue);
            this.Controls.Add(this.lbMaxSeqCurrent);
            this.Controls.Add(this.seMaxSequence);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.ceClosePosition);
            this.Controls.Add(this.lbDescription);
            this.Name = "LossTradesSequenceRuleControl";
            this.Size = new System.Drawing.Size(486, 89);
            ((System.ComponentModel.ISupportInitialize)(this.ceClosePosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seMaxSequence.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.CheckEdit ceClosePosition;
        private DevExpress.XtraEditors.LabelControl lbDescription;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SpinEdit seMaxSequence;
        private DevExpress.XtraEditors.LabelControl lbMaxSeqCurrent;
        private DevExpress.XtraEditors.LabelControl lbMaxSeqCurrentValue;
        private DevExpress.XtraEditors.LabelControl lbDone;
    }
}
