using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI {
    partial class MarketTradesControlMainPreferencesModule {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            DevExpress.Utils.KeyShortcut keyShortcut1 = new DevExpress.Utils.KeyShortcut();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            MarketTradesAskColorLabel = new DevExpress.XtraEditors.LabelControl();
            MarketTradesBidColorLabel = new DevExpress.XtraEditors.LabelControl();
            labelControl81 = new DevExpress.XtraEditors.LabelControl();
            labelControl79 = new DevExpress.XtraEditors.LabelControl();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            labelControl5 = new DevExpress.XtraEditors.LabelControl();
            ShowQuantityArrows = new DevExpress.XtraEditors.CheckEdit();
            autoCleanQueueCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            autoCleanQueueIntervalSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            autoCleanQueueTimeLabelControl = new DevExpress.XtraEditors.LabelControl();
            MarketTradesTradeSellFontColor = new ExtendedColorEdit();
            MarketTradesTradeBuyFontColor = new ExtendedColorEdit();
            MarketTradesAskSizeColor = new ExtendedColorEdit();
            MarketTradesBidSizeColor = new ExtendedColorEdit();
            MarketTradesAskColor = new ExtendedColorEdit();
            MarketTradesBidColor = new ExtendedColorEdit();
            ((System.ComponentModel.ISupportInitialize)(ShowQuantityArrows.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(autoCleanQueueCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(autoCleanQueueIntervalSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesTradeSellFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesTradeBuyFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesAskSizeColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesBidSizeColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesAskColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesBidColor.Properties)).BeginInit();
            SuspendLayout();
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(16, 113);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(39, 13);
            labelControl3.TabIndex = 107;
            labelControl3.Text = "Ask Size";
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(16, 52);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(36, 13);
            labelControl2.TabIndex = 105;
            labelControl2.Text = "Bid Size";
            // 
            // MarketTradesAskColorLabel
            // 
            MarketTradesAskColorLabel.Location = new System.Drawing.Point(16, 87);
            MarketTradesAskColorLabel.Name = "MarketTradesAskColorLabel";
            MarketTradesAskColorLabel.Size = new System.Drawing.Size(17, 13);
            MarketTradesAskColorLabel.TabIndex = 101;
            MarketTradesAskColorLabel.Text = "Ask";
            // 
            // MarketTradesBidColorLabel
            // 
            MarketTradesBidColorLabel.Location = new System.Drawing.Point(16, 26);
            MarketTradesBidColorLabel.Name = "MarketTradesBidColorLabel";
            MarketTradesBidColorLabel.Size = new System.Drawing.Size(14, 13);
            MarketTradesBidColorLabel.TabIndex = 100;
            MarketTradesBidColorLabel.Text = "Bid";
            // 
            // labelControl81
            // 
            labelControl81.Location = new System.Drawing.Point(7, 147);
            labelControl81.Name = "labelControl81";
            labelControl81.Size = new System.Drawing.Size(38, 13);
            labelControl81.TabIndex = 99;
            labelControl81.Text = "Сделки";
            // 
            // labelControl79
            // 
            labelControl79.Location = new System.Drawing.Point(7, 4);
            labelControl79.Name = "labelControl79";
            labelControl79.Size = new System.Drawing.Size(42, 13);
            labelControl79.TabIndex = 98;
            labelControl79.Text = "Таблица";
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(16, 170);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(73, 13);
            labelControl4.TabIndex = 111;
            labelControl4.Text = "Покупка, рост";
            // 
            // labelControl5
            // 
            labelControl5.Location = new System.Drawing.Point(16, 196);
            labelControl5.Name = "labelControl5";
            labelControl5.Size = new System.Drawing.Size(102, 13);
            labelControl5.TabIndex = 113;
            labelControl5.Text = "Продажа, снижение";
            // 
            // ShowQuantityArrows
            // 
            ShowQuantityArrows.Location = new System.Drawing.Point(14, 224);
            ShowQuantityArrows.Name = "ShowQuantityArrows";
            ShowQuantityArrows.Properties.Caption = "Изменение количества";
            ShowQuantityArrows.Size = new System.Drawing.Size(188, 19);
            ShowQuantityArrows.TabIndex = 6;
            // 
            // autoCleanQueueCheckEdit
            // 
            autoCleanQueueCheckEdit.Location = new System.Drawing.Point(14, 246);
            autoCleanQueueCheckEdit.Name = "autoCleanMarketTradesQueue";
            autoCleanQueueCheckEdit.Properties.AutoWidth = true;
            autoCleanQueueCheckEdit.Properties.Caption = "Автоочистка ленты";
            autoCleanQueueCheckEdit.Size = new System.Drawing.Size(123, 19);
            autoCleanQueueCheckEdit.TabIndex = 7;
            // 
            // autoCleanQueueIntervalSpinEdit
            // 
            autoCleanQueueIntervalSpinEdit.EditValue = new decimal(new int[] { 30, 0, 0, 0 });
            autoCleanQueueIntervalSpinEdit.Location = new System.Drawing.Point(140, 246);
            autoCleanQueueIntervalSpinEdit.Name = "autoCleanQueueIntervalSpinEdit";
            autoCleanQueueIntervalSpinEdit.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            autoCleanQueueIntervalSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, keyShortcut1, serializableAppearanceObject1, "", null, null, true) });
            autoCleanQueueIntervalSpinEdit.Properties.Mask.EditMask = "f0";
            autoCleanQueueIntervalSpinEdit.Properties.MaxValue = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            autoCleanQueueIntervalSpinEdit.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            autoCleanQueueIntervalSpinEdit.Size = new System.Drawing.Size(50, 20);
            autoCleanQueueIntervalSpinEdit.TabIndex = 1;
            // 
            // autoCleanQueueTimeLabelControl
            // 
            autoCleanQueueTimeLabelControl.Location = new System.Drawing.Point(196, 249);
            autoCleanQueueTimeLabelControl.Name = "autoCleanQueueTimeLabelControl";
            autoCleanQueueTimeLabelControl.Size = new System.Drawing.Size(17, 13);
            autoCleanQueueTimeLabelControl.TabIndex = 8;
            autoCleanQueueTimeLabelControl.Text = "сек";
            // 
            // MarketTradesTradeSellFontColor
            // 
            MarketTradesTradeSellFontColor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            MarketTradesTradeSellFontColor.ControlValue = System.Drawing.Color.Empty;
            MarketTradesTradeSellFontColor.EditValue = System.Drawing.Color.Empty;
            MarketTradesTradeSellFontColor.Location = new System.Drawing.Point(158, 193);
            MarketTradesTradeSellFontColor.Name = "MarketTradesTradeSellFontColor";
            MarketTradesTradeSellFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            MarketTradesTradeSellFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            MarketTradesTradeSellFontColor.Properties.ShowWebColors = false;
            MarketTradesTradeSellFontColor.Size = new System.Drawing.Size(180, 20);
            MarketTradesTradeSellFontColor.TabIndex = 5;
            // 
            // MarketTradesTradeBuyFontColor
            // 
            MarketTradesTradeBuyFontColor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            MarketTradesTradeBuyFontColor.ControlValue = System.Drawing.Color.Empty;
            MarketTradesTradeBuyFontColor.EditValue = System.Drawing.Color.Empty;
            MarketTradesTradeBuyFontColor.Location = new System.Drawing.Point(158, 167);
            MarketTradesTradeBuyFontColor.Name = "MarketTradesTradeBuyFontColor";
            MarketTradesTradeBuyFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            MarketTradesTradeBuyFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            MarketTradesTradeBuyFontColor.Properties.ShowWebColors = false;
            MarketTradesTradeBuyFontColor.Size = new System.Drawing.Size(180, 20);
            MarketTradesTradeBuyFontColor.TabIndex = 4;
            // 
            // MarketTradesAskSizeColor
            // 
            MarketTradesAskSizeColor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            MarketTradesAskSizeColor.ControlValue = System.Drawing.Color.Empty;
            MarketTradesAskSizeColor.EditValue = System.Drawing.Color.Empty;
            MarketTradesAskSizeColor.Location = new System.Drawing.Point(158, 110);
            MarketTradesAskSizeColor.Name = "MarketTradesAskSizeColor";
            MarketTradesAskSizeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            MarketTradesAskSizeColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            MarketTradesAskSizeColor.Properties.ShowWebColors = false;
            MarketTradesAskSizeColor.Size = new System.Drawing.Size(180, 20);
            MarketTradesAskSizeColor.TabIndex = 3;
            // 
            // MarketTradesBidSizeColor
            // 
            MarketTradesBidSizeColor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            MarketTradesBidSizeColor.ControlValue = System.Drawing.Color.Empty;
            MarketTradesBidSizeColor.EditValue = System.Drawing.Color.Empty;
            MarketTradesBidSizeColor.Location = new System.Drawing.Point(158, 49);
            MarketTradesBidSizeColor.Name = "MarketTradesBidSizeColor";
            MarketTradesBidSizeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            MarketTradesBidSizeColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            MarketTradesBidSizeColor.Properties.ShowWebColors = false;
            MarketTradesBidSizeColor.Size = new System.Drawing.Size(180, 20);
            MarketTradesBidSizeColor.TabIndex = 1;
            // 
            // MarketTradesAskColor
            // 
            MarketTradesAskColor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            MarketTradesAskColor.ControlValue = System.Drawing.Color.Empty;
            MarketTradesAskColor.EditValue = System.Drawing.Color.Empty;
            MarketTradesAskColor.Location = new System.Drawing.Point(158, 84);
            MarketTradesAskColor.Name = "MarketTradesAskColor";
            MarketTradesAskColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            MarketTradesAskColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            MarketTradesAskColor.Properties.ShowWebColors = false;
            MarketTradesAskColor.Size = new System.Drawing.Size(180, 20);
            MarketTradesAskColor.TabIndex = 2;
            // 
            // MarketTradesBidColor
            // 
            MarketTradesBidColor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            MarketTradesBidColor.ControlValue = System.Drawing.Color.Empty;
            MarketTradesBidColor.EditValue = System.Drawing.Color.Empty;
            MarketTradesBidColor.Location = new System.Drawing.Point(158, 23);
            MarketTradesBidColor.Name = "MarketTradesBidColor";
            MarketTradesBidColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            MarketTradesBidColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            MarketTradesBidColor.Properties.ShowWebColors = false;
            MarketTradesBidColor.Size = new System.Drawing.Size(180, 20);
            MarketTradesBidColor.TabIndex = 0;
            // 
            // MarketTradesControlMainPreferencesModule
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(ShowQuantityArrows);
            Controls.Add(autoCleanQueueCheckEdit);
            Controls.Add(autoCleanQueueIntervalSpinEdit);
            Controls.Add(autoCleanQueueTimeLabelControl);
            Controls.Add(labelControl5);
            Controls.Add(MarketTradesTradeSellFontColor);
            Controls.Add(labelControl4);
            Controls.Add(MarketTradesTradeBuyFontColor);
            Controls.Add(MarketTradesAskSizeColor);
            Controls.Add(labelControl3);
            Controls.Add(MarketTradesBidSizeColor);
            Controls.Add(labelControl2);
            Controls.Add(MarketTradesAskColor);
            Controls.Add(MarketTradesBidColor);
            Controls.Add(MarketTradesAskColorLabel);
            Controls.Add(MarketTradesBidColorLabel);
            Controls.Add(labelControl81);
            Controls.Add(labelControl79);
            Name = "MarketTradesControlMainPreferencesModule";
            Size = new System.Drawing.Size(350, 269);
            ((System.ComponentModel.ISupportInitialize)(ShowQuantityArrows.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(autoCleanQueueCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(autoCleanQueueIntervalSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesTradeSellFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesTradeBuyFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesAskSizeColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesBidSizeColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesAskColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MarketTradesBidColor.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private ExtendedColorEdit MarketTradesAskSizeColor;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private ExtendedColorEdit MarketTradesBidSizeColor;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private ExtendedColorEdit MarketTradesAskColor;
        private ExtendedColorEdit MarketTradesBidColor;
        private DevExpress.XtraEditors.LabelControl MarketTradesAskColorLabel;
        private DevExpress.XtraEditors.LabelControl MarketTradesBidColorLabel;
        private DevExpress.XtraEditors.LabelControl labelControl81;
        private DevExpress.XtraEditors.LabelControl labelControl79;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private ExtendedColorEdit MarketTradesTradeBuyFontColor;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private ExtendedColorEdit MarketTradesTradeSellFontColor;
        private DevExpress.XtraEditors.CheckEdit ShowQuantityArrows;
        private CheckEdit autoCleanQueueCheckEdit;
        private SpinEdit autoCleanQueueIntervalSpinEdit;
        private LabelControl autoCleanQueueTimeLabelControl;
    }
}
