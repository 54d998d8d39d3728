/*
 * Edits a QueueControl's trading unit, limit-order button mode and PS value. FillParamsInternal
 * copies the control's values into two radio groups and a spin box, and Apply writes them back.
 * UpdatePsSpin enables the PS spin box and its label only while the PS button mode is picked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace GUI
{
    public class PreferencesQueue : PreferencesBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraEditors.CheckEdit checkEditLot;
        private DevExpress.XtraEditors.CheckEdit checkEditPiece;
        private DevExpress.XtraEditors.LabelControl labelControl72;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit buyBidSellAskСheck;
        private DevExpress.XtraEditors.CheckEdit buyAskSellBidCheck;
        private DevExpress.XtraEditors.CheckEdit buyBidPSSellAskPSCheck;
        private DevExpress.XtraEditors.LabelControl pslabel;
        private DevExpress.XtraEditors.SpinEdit psSpin;

        public PreferencesQueue()
        {
            this.InitializeComponent();
        }

        protected override void FillParamsInternal()
        {
            var queue = (QueueControl)Control;
            checkEditLot.Checked = queue.IsLot;
            // The pieces option is set as the inverse of IsLot; Apply reads only the lots option.
            checkEditPiece.Checked = !queue.IsLot;
            psSpin.Value = queue.TradePS;

            // A mode outside these three leaves all three options untouched.
            switch (queue.TradeButtonsMode)
            {
                case TradeButtonsMode.BuyAskSellBid:
                    buyAskSellBidCheck.Checked = true;
                    break;
                case TradeButtonsMode.BuyBidSellAsk:
                    buyBidSellAskСheck.Checked = true;
                    break;
                case TradeButtonsMode.BuyBidPsSellAskPs:
                    buyBidPSSellAskPSCheck.Checked = true;
                    break;
            }

			// Called after the mode is set so the spin box state matches it even when
			// CheckedChanged does not fire because the option was already checked.
			UpdatePsSpin();
		}

        protected override void Apply(bool preApply)
        {
            var queue = (QueueControl)Control;
            queue.IsLot = checkEditLot.Checked;
            // The spin box mask allows digits only and IsFloatValue is off, so the value reaching
            // this cast is a whole number.
            queue.TradePS = (int) psSpin.Value;

            // If no mode option is checked, TradeButtonsMode keeps its previous value.
            if (buyAskSellBidCheck.Checked)
            {
                queue.TradeButtonsMode = TradeButtonsMode.BuyAskSellBid;
            }
            else if (buyBidSellAskСheck.Checked)
            {
                queue.TradeButtonsMode = TradeButtonsMode.BuyBidSellAsk;
            }
            else if (buyBidPSSellAskPSCheck.Checked)
            {
                queue.TradeButtonsMode = TradeButtonsMode.BuyBidPsSellAskPs;
            }
        }

        private void buyBidPSSellAskPSCheck_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePsSpin();
        }

        private void UpdatePsSpin()
        {
            bool enabled = buyBidPSSellAskPSCheck.Checked;

            pslabel.Enabled = enabled;
            psSpin.Enabled = enabled;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

		/// <summary>
		/// Two panels docked to the top: the first holds the unit options, the second the
		/// button-mode options and the PS spin box, which starts at 0.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.checkEditLot = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditPiece = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl72 = new DevExpress.XtraEditors.LabelControl();
			this.panel2 = new System.Windows.Forms.Panel();
			this.psSpin = new DevExpress.XtraEditors.SpinEdit();
			this.pslabel = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.buyBidSellAskСheck = new DevExpress.XtraEditors.CheckEdit();
			this.buyAskSellBidCheck = new DevExpress.XtraEditors.CheckEdit();
			this.buyBidPSSellAskPSCheck = new DevExpress.XtraEditors.CheckEdit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEditLot.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditPiece.Properties)).BeginInit();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.psSpin.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buyBidSellAskСheck.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buyAskSellBidCheck.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buyBidPSSellAskPSCheck.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.checkEditLot);
			this.panel1.Controls.Add(this.checkEditPiece);
			this.panel1.Controls.Add(this.labelControl72);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(375, 92);
			this.panel1.TabIndex = 0;
			// 
			// checkEditLot
			// 
			this.checkEditLot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.checkEditLot.Location = new System.Drawing.Point(13, 30);
			this.checkEditLot.Name = "checkEditLot";
			this.checkEditLot.Properties.Caption = "Лоты";
			this.checkEditLot.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.checkEditLot.Properties.RadioGroupIndex = 0;
			this.checkEditLot.Size = new System.Drawing.Size(343, 19);
			this.checkEditLot.TabIndex = 1;
			this.checkEditLot.TabStop = false;
			// 
			// checkEditPiece
			// 
			this.checkEditPiece.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.checkEditPiece.Location = new System.Drawing.Point(13, 55);
			this.checkEditPiece.Name = "checkEditPiece";
			this.checkEditPiece.Properties.Caption = "Штуки";
			this.checkEditPiece.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.checkEditPiece.Properties.RadioGroupIndex = 0;
			this.checkEditPiece.Size = new System.Drawing.Size(343, 19);
			this.checkEditPiece.TabIndex = 2;
			this.checkEditPiece.TabStop = false;
			// 
			// labelControl72
			// 
			this.labelControl72.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
			this.labelControl72.Location = new System.Drawing.Point(6, 7);
			this.labelControl72.Name = "labelControl72";
			this.labelControl72.Size = new System.Drawing.Size(108, 16);
			this.labelControl72.TabIndex = 0;
			this.labelControl72.Text = "Торговая единица";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.psSpin);
			this.panel2.Controls.Add(this.pslabel);
			this.panel2.Controls.Add(this.labelControl1);
			this.panel2.Controls.Add(this.buyBidSellAskСheck);
			this.panel2.Controls.Add(this.buyAskSellBidCheck);
			this.panel2.Controls.Add(this.buyBidPSSellAskPSCheck);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 92);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(375, 113);
			this.panel2.TabIndex = 1;
			// 
			// psSpin
			// 
			this.psSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.psSpin.Location = new System.Drawing.Point(207, 79);
			this.psSpin.Name = "psSpin";
			this.psSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.psSpin.Properties.IsFloatValue = false;
			this.psSpin.Properties.Mask.EditMask = "\\d+";
			this.psSpin.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.psSpin.Size = new System.Drawing.Size(58, 20);
			this.psSpin.TabIndex = 5;
			// 
			// pslabel
			// 
			this.pslabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
			this.pslabel.Location = new System.Drawing.Point(185, 82);
			this.pslabel.Name = "pslabel";
			this.pslabel.Size = new System.Drawing.Size(16, 13);
			this.pslabel.TabIndex = 4;
			this.pslabel.Text = "PS:";
			// 
			// labelControl1
			// 
			this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
			this.labelControl1.Location = new System.Drawing.Point(6, 6);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(152, 16);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "Кнопки лимитного ордера";
			// 
			// buyBidSellAskСheck
			// 
			this.buyBidSellAskСheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.buyBidSellAskСheck.Location = new System.Drawing.Point(13, 30);
			this.buyBidSellAskСheck.Name = "buyBidSellAskСheck";
			this.buyBidSellAskСheck.Properties.Caption = "Buy Bid + Sell Ask";
			this.buyBidSellAskСheck.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.buyBidSellAskСheck.Properties.RadioGroupIndex = 0;
			this.buyBidSellAskСheck.Size = new System.Drawing.Size(343, 19);
			this.buyBidSellAskСheck.TabIndex = 1;
			this.buyBidSellAskСheck.TabStop = false;
			// 
			// buyAskSellBidCheck
			// 
			this.buyAskSellBidCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.buyAskSellBidCheck.Location = new System.Drawing.Point(13, 55);
			this.buyAskSellBidCheck.Name = "buyAskSellBidCheck";
			this.buyAskSellBidCheck.Properties.Caption = "Buy Ask + Sell Bid";
			this.buyAskSellBidCheck.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.buyAskSellBidCheck.Properties.RadioGroupIndex = 0;
			this.buyAskSellBidCheck.Size = new System.Drawing.Size(343, 19);
			this.buyAskSellBidCheck.TabIndex = 2;
			this.buyAskSellBidCheck.TabStop = false;
			// 
			// buyBidPSSellAskPSCheck
			// 
			this.buyBidPSSellAskPSCheck.Location = new System.Drawing.Point(13, 80);
			this.buyBidPSSellAskPSCheck.Name = "buyBidPSSellAskPSCheck";
			this.buyBidPSSellAskPSCheck.Properties.Caption = "Buy Bid + PS + Sell Ask - PS";
			this.buyBidPSSellAskPSCheck.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.buyBidPSSellAskPSCheck.Properties.RadioGroupIndex = 0;
			this.buyBidPSSellAskPSCheck.Size = new System.Drawing.Size(166, 19);
			this.buyBidPSSellAskPSCheck.TabIndex = 3;
			this.buyBidPSSellAskPSCheck.TabStop = false;
			this.buyBidPSSellAskPSCheck.CheckedChanged += new System.EventHandler(this.buyBidPSSellAskPSCheck_CheckedChanged);
			// 
			// PreferencesQueue
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "PreferencesQueue";
			this.Size = new System.Drawing.Size(375, 491);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEditLot.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditPiece.Properties)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.psSpin.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buyBidSellAskСheck.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buyAskSellBidCheck.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buyBidPSSellAskPSCheck.Properties)).EndInit();
			this.ResumeLayout(false);

		}

	}
}
