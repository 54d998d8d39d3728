namespace GUI
{
    partial class PopupOrderInfo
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
            this.panelControl = new DevExpress.XtraEditors.PanelControl();
            this.panelError = new GUI.ADPanelControl();
            this.BrokerComment = new DevExpress.XtraEditors.LabelControl();
            this.panelStatistic = new GUI.ADPanelControl();
            this.lTimeWorking = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.lTImeFirstAnswer = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.lTimeSend = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.panelMain = new GUI.ADPanelControl();
            this.Comment = new DevExpress.XtraEditors.LabelControl();
            this.CommentLabel = new DevExpress.XtraEditors.LabelControl();
            this.Instruction = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.ActivationTime = new DevExpress.XtraEditors.LabelControl();
            this.lActivationTime = new DevExpress.XtraEditors.LabelControl();
            this.OCO = new DevExpress.XtraEditors.LabelControl();
            this.lOCO = new DevExpress.XtraEditors.LabelControl();
            this.OTO = new DevExpress.XtraEditors.LabelControl();
            this.lOTO = new DevExpress.XtraEditors.LabelControl();
            this.WithdrawTime = new DevExpress.XtraEditors.LabelControl();
            this.lWithdrawTime = new DevExpress.XtraEditors.LabelControl();
            this.Curency = new DevExpress.XtraEditors.LabelControl();
            this.lCurency = new DevExpress.XtraEditors.LabelControl();
            this.lQty = new DevExpress.XtraEditors.LabelControl();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.OpenQty = new DevExpress.XtraEditors.LabelControl();
            this.lOpenQty = new DevExpress.XtraEditors.LabelControl();
            this.lRest = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.MarketBoard = new DevExpress.XtraEditors.LabelControl();
            this.lMarketBoard = new DevExpress.XtraEditors.LabelControl();
            this.ObjectDescription = new DevExpress.XtraEditors.LabelControl();
            this.TrailingDelta = new DevExpress.XtraEditors.LabelControl();
            this.lTrailingDelta = new DevExpress.XtraEditors.LabelControl();
            this.Slip = new DevExpress.XtraEditors.LabelControl();
            this.lSlip = new DevExpress.XtraEditors.LabelControl();
            this.StopPrice = new DevExpress.XtraEditors.LabelControl();
            this.lStopPrice = new DevExpress.XtraEditors.LabelControl();
            this.LimitPrice = new DevExpress.XtraEditors.LabelControl();
            this.lLimitPrice = new DevExpress.XtraEditors.LabelControl();
            this.lCodeSubAccount = new DevExpress.XtraEditors.LabelControl();
            this.lLogin = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.lCaption = new DevExpress.XtraEditors.LabelControl();
            this.NumEDocument = new DevExpress.XtraEditors.LabelControl();
            this.ClientOrderNum = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.lContragent = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelStatistic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelMain)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            this.panelControl.Controls.Add(this.panelError);
            this.panelControl.Controls.Add(this.panelStatistic);
            this.panelControl.Controls.Add(this.panelMain);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl.Location = new System.Drawing.Point(0, 0);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(355, 499);
            this.panelControl.TabIndex = 0;
            // 
            // panelError
            // 
            this.panelError.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelError.Controls.Add(this.BrokerComment);
            this.panelError.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelError.Location = new System.Drawing.Point(2, 389);
            this.panelError.Name = "panelError";
            this.panelError.Size = new System.Drawing.Size(351, 37);
            this.panelError.TabIndex = 5;
            this.panelError.Visible = false;
            // 
            // BrokerComment
            // 
            this.BrokerComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BrokerComment.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.BrokerComment.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.BrokerComment.Location = new System.Drawing.Point(3, 3);
            this.BrokerComment.Name = "BrokerComment";
            this.BrokerComment.Size = new System.Drawing.Size(496, 13);
            this.BrokerComment.TabIndex = 5;
            this.BrokerComment.Text = "Сообщение об ошибке";
            // 
            // panelStatistic
            // 
            this.panelStatistic.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelStatistic.Controls.Add(this.lTimeWorking);
            this.panelStatistic.Controls.Add(this.labelControl9);
            this.panelStatistic.Controls.Add(this.lTImeFirstAnswer);
            this.panelStatistic.Controls.Add(this.labelControl6);
            this.panelStatistic.Controls.Add(this.panel1);
            this.panelStatistic.Controls.Add(this.labelControl7);
            this.panelStatistic.Controls.Add(this.lTimeSend);
            this.panelStatistic.Controls.Add(this.labelControl10);
            this.panelStatistic.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelStatistic.Location = new System.Drawing.Point(2, 321);
            this.panelStatistic.Name = "panelStatistic";
            this.panelStatistic.Size = new System.Drawing.Size(351, 68);
            this.panelStatistic.TabIndex = 6;
            this.panelStatistic.Visible = true;
            // 
            // lTimeWorking
            // 
            this.lTimeWorking.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lTimeWorking.Location = new System.Drawing.Point(96, 46);
            this.lTimeWorking.Name = "lTimeWorking";
            this.lTimeWorking.Size = new System.Drawing.Size(137, 13);
            this.lTimeWorking.TabIndex = 12;
            this.lTimeWorking.Text = "2011.11.11 11:11:11.999";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(10, 45);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(52, 13);
            this.labelControl9.TabIndex = 11;
            this.labelControl9.Text = "На бирже:";
            // 
            // lTImeFirstAnswer
            // 
            this.lTImeFirstAnswer.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lTImeFirstAnswer.Location = new System.Drawing.Point(96, 28);
            this.lTImeFirstAnswer.Name = "lTImeFirstAnswer";
            this.lTImeFirstAnswer.Size = new System.Drawing.Size(137, 13);
            this.lTImeFirstAnswer.TabIndex = 10;
            this.lTImeFirstAnswer.Text = "2011.11.11 11:11:11.999";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(10, 28);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(80, 13);
            this.labelControl6.TabIndex = 9;
            this.labelControl6.Text = "Получен ответ:";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(5, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(492, 1);
            this.panel1.TabIndex = 8;
            // 
            // labelControl7
            // 
            this.labelControl7.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelControl7.Location = new System.Drawing.Point(3, 3);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(0, 13);
            this.labelControl7.TabIndex = 4;
            // 
            // lTimeSend
            // 
            this.lTimeSend.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lTimeSend.Location = new System.Drawing.Point(96, 10);
            this.lTimeSend.Name = "lTimeSend";
            this.lTimeSend.Size = new System.Drawing.Size(137, 13);
            this.lTimeSend.TabIndex = 1;
            this.lTimeSend.Text = "2011.11.11 11:11:11.999";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(10, 11);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(42, 13);
            this.labelControl10.TabIndex = 0;
            this.labelControl10.Text = "Подана:";
            // 
            // panelMain
            // 
            this.panelMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelMain.Controls.Add(this.Comment);
            this.panelMain.Controls.Add(this.CommentLabel);
            this.panelMain.Controls.Add(this.Instruction);
            this.panelMain.Controls.Add(this.labelControl4);
            this.panelMain.Controls.Add(this.ActivationTime);
            this.panelMain.Controls.Add(this.lActivationTime);
            this.panelMain.Controls.Add(this.OCO);
            this.panelMain.Controls.Add(this.lOCO);
            this.panelMain.Controls.Add(this.OTO);
            this.panelMain.Controls.Add(this.lOTO);
            this.panelMain.Controls.Add(this.WithdrawTime);
            this.panelMain.Controls.Add(this.lWithdrawTime);
            this.panelMain.Controls.Add(this.Curency);
            this.panelMain.Controls.Add(this.lCurency);
            this.panelMain.Controls.Add(this.lQty);
            this.panelMain.Controls.Add(this.labelControl12);
            this.panelMain.Controls.Add(this.OpenQty);
            this.panelMain.Controls.Add(this.lOpenQty);
            this.panelMain.Controls.Add(this.lRest);
            this.panelMain.Controls.Add(this.labelControl8);
            this.panelMain.Controls.Add(this.MarketBoard);
            this.panelMain.Controls.Add(this.lMarketBoard);
            this.panelMain.Controls.Add(this.ObjectDescription);
            this.panelMain.Controls.Add(this.TrailingDelta);
            this.panelMain.Controls.Add(this.lTrailingDelta);
            this.panelMain.Controls.Add(this.Slip);
            this.panelMain.Controls.Add(this.lSlip);
            this.panelMain.Controls.Add(this.StopPrice);
            this.panelMain.Controls.Add(this.lStopPrice);
            this.panelMain.Controls.Add(this.LimitPrice);
            this.panelMain.Controls.Add(this.lLimitPrice);
            this.panelMain.Controls.Add(this.lCodeSubAccount);
            this.panelMain.Controls.Add(this.lLogin);
            this.panelMain.Controls.Add(this.labelControl5);
            this.panelMain.Controls.Add(this.lCaption);
            this.panelMain.Controls.Add(this.NumEDocument);
            this.panelMain.Controls.Add(this.ClientOrderNum);
            this.panelMain.Controls.Add(this.labelControl1);
            this.panelMain.Controls.Add(this.lContragent);
            this.panelMain.Controls.Add(this.labelControl2);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMain.Location = new System.Drawing.Point(2, 2);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(351, 319);
            this.panelMain.TabIndex = 4;
            this.panelMain.Visible = true;
            // 
            // Comment
            // 
            this.Comment.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.Comment.Location = new System.Drawing.Point(146, 104);
            this.Comment.Name = "Comment";
            this.Comment.Size = new System.Drawing.Size(5, 13);
            this.Comment.TabIndex = 44;
            this.Comment.Text = "-";
            // 
            // CommentLabel
            // 
            this.CommentLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.CommentLabel.Location = new System.Drawing.Point(10, 103);
            this.CommentLabel.Name = "CommentLabel";
            this.CommentLabel.Size = new System.Drawing.Size(130, 13);
            this.CommentLabel.TabIndex = 43;
            this.CommentLabel.Text = "Примечание:";
            // 
            // Instruction
            // 
            this.Instruction.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.Instruction.Location = new System.Drawing.Point(146, 90);
            this.Instruction.Name = "Instruction";
            this.Instruction.Size = new System.Drawing.Size(5, 13);
            this.Instruction.TabIndex = 42;
            this.Instruction.Text = "-";
            // 
            // labelControl4
            // 
            this.labelControl4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl4.Location = new System.Drawing.Point(10, 90);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(130, 13);
            this.labelControl4.TabIndex = 41;
            this.labelControl4.Text = "Инструкция:";
            // 
            // ActivationTime
            // 
            this.ActivationTime.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ActivationTime.Location = new System.Drawing.Point(145, 255);
            this.ActivationTime.Name = "ActivationTime";
            this.ActivationTime.Size = new System.Drawing.Size(149, 13);
            this.ActivationTime.TabIndex = 40;
            this.ActivationTime.Text = "12:31:12:234     12.12.2009";
            // 
            // lActivationTime
            // 
            this.lActivationTime.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lActivationTime.Location = new System.Drawing.Point(10, 255);
            this.lActivationTime.Name = "lActivationTime";
            this.lActivationTime.Size = new System.Drawing.Size(130, 13);
            this.lActivationTime.TabIndex = 39;
            this.lActivationTime.Text = "Исполнять не ранее:";
            // 
            // OCO
            // 
            this.OCO.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.OCO.Location = new System.Drawing.Point(146, 240);
            this.OCO.Name = "OCO";
            this.OCO.Size = new System.Drawing.Size(70, 13);
            this.OCO.TabIndex = 37;
            this.OCO.Text = "1234567890";
            // 
            // lOCO
            // 
            this.lOCO.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lOCO.Location = new System.Drawing.Point(10, 240);
            this.lOCO.Name = "lOCO";
            this.lOCO.Size = new System.Drawing.Size(130, 13);
            this.lOCO.TabIndex = 36;
            this.lOCO.Text = "OCO:";
            // 
            // OTO
            // 
            this.OTO.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.OTO.Location = new System.Drawing.Point(146, 227);
            this.OTO.Name = "OTO";
            this.OTO.Size = new System.Drawing.Size(70, 13);
            this.OTO.TabIndex = 34;
            this.OTO.Text = "1234567890";
            // 
            // lOTO
            // 
            this.lOTO.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lOTO.Location = new System.Drawing.Point(10, 227);
            this.lOTO.Name = "lOTO";
            this.lOTO.Size = new System.Drawing.Size(130, 13);
            this.lOTO.TabIndex = 33;
            this.lOTO.Text = "OTO:";
            // 
            // WithdrawTime
            // 
            this.WithdrawTime.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.WithdrawTime.Location = new System.Drawing.Point(146, 213);
            this.WithdrawTime.Name = "WithdrawTime";
            this.WithdrawTime.Size = new System.Drawing.Size(24, 13);
            this.WithdrawTime.TabIndex = 32;
            this.WithdrawTime.Text = "DAY";
            // 
            // lWithdrawTime
            // 
            this.lWithdrawTime.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lWithdrawTime.Location = new System.Drawing.Point(10, 213);
            this.lWithdrawTime.Name = "lWithdrawTime";
            this.lWithdrawTime.Size = new System.Drawing.Size(130, 13);
            this.lWithdrawTime.TabIndex = 31;
            this.lWithdrawTime.Text = "Срок действия:";
            // 
            // Curency
            // 
            this.Curency.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.Curency.Location = new System.Drawing.Point(146, 144);
            this.Curency.Name = "Curency";
            this.Curency.Size = new System.Drawing.Size(23, 13);
            this.Curency.TabIndex = 30;
            this.Curency.Text = "RUB";
            // 
            // lCurency
            // 
            this.lCurency.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lCurency.Location = new System.Drawing.Point(10, 144);
            this.lCurency.Name = "lCurency";
            this.lCurency.Size = new System.Drawing.Size(130, 13);
            this.lCurency.TabIndex = 29;
            this.lCurency.Text = "Валюта:";
            // 
            // lQty
            // 
            this.lQty.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lQty.Location = new System.Drawing.Point(146, 77);
            this.lQty.Name = "lQty";
            this.lQty.Size = new System.Drawing.Size(21, 13);
            this.lQty.TabIndex = 28;
            this.lQty.Text = "100";
            // 
            // labelControl12
            // 
            this.labelControl12.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl12.Location = new System.Drawing.Point(10, 77);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(130, 13);
            this.labelControl12.TabIndex = 27;
            this.labelControl12.Text = "Количество, шт:";
            // 
            // OpenQty
            // 
            this.OpenQty.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.OpenQty.Location = new System.Drawing.Point(146, 116);
            this.OpenQty.Name = "OpenQty";
            this.OpenQty.Size = new System.Drawing.Size(21, 13);
            this.OpenQty.TabIndex = 26;
            this.OpenQty.Text = "100";
            // 
            // lOpenQty
            // 
            this.lOpenQty.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lOpenQty.Location = new System.Drawing.Point(10, 116);
            this.lOpenQty.Name = "lOpenQty";
            this.lOpenQty.Size = new System.Drawing.Size(130, 13);
            this.lOpenQty.TabIndex = 25;
            this.lOpenQty.Text = "Видимое количество:";
            // 
            // lRest
            // 
            this.lRest.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lRest.Location = new System.Drawing.Point(146, 130);
            this.lRest.Name = "lRest";
            this.lRest.Size = new System.Drawing.Size(21, 13);
            this.lRest.TabIndex = 24;
            this.lRest.Text = "100";
            // 
            // labelControl8
            // 
            this.labelControl8.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl8.Location = new System.Drawing.Point(10, 130);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(130, 13);
            this.labelControl8.TabIndex = 23;
            this.labelControl8.Text = "Неисполненный остаток:";
            // 
            // MarketBoard
            // 
            this.MarketBoard.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.MarketBoard.Location = new System.Drawing.Point(146, 52);
            this.MarketBoard.Name = "MarketBoard";
            this.MarketBoard.Size = new System.Drawing.Size(62, 13);
            this.MarketBoard.TabIndex = 21;
            this.MarketBoard.Text = "ММВБ  РПС";
            // 
            // lMarketBoard
            // 
            this.lMarketBoard.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lMarketBoard.Location = new System.Drawing.Point(10, 52);
            this.lMarketBoard.Name = "lMarketBoard";
            this.lMarketBoard.Size = new System.Drawing.Size(130, 13);
            this.lMarketBoard.TabIndex = 20;
            this.lMarketBoard.Text = "Режим / контрагент:";
            // 
            // ObjectDescription
            // 
            this.ObjectDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ObjectDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.ObjectDescription.Location = new System.Drawing.Point(10, 277);
            this.ObjectDescription.Name = "ObjectDescription";
            this.ObjectDescription.Size = new System.Drawing.Size(489, 13);
            this.ObjectDescription.TabIndex = 19;
            this.ObjectDescription.Text = "ObjectDescription";
            // 
            // TrailingDelta
            // 
            this.TrailingDelta.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.TrailingDelta.Location = new System.Drawing.Point(146, 200);
            this.TrailingDelta.Name = "TrailingDelta";
            this.TrailingDelta.Size = new System.Drawing.Size(72, 13);
            this.TrailingDelta.TabIndex = 17;
            this.TrailingDelta.Text = "TrailingDelta";
            // 
            // lTrailingDelta
            // 
            this.lTrailingDelta.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lTrailingDelta.Location = new System.Drawing.Point(10, 200);
            this.lTrailingDelta.Name = "lTrailingDelta";
            this.lTrailingDelta.Size = new System.Drawing.Size(130, 13);
            this.lTrailingDelta.TabIndex = 16;
            this.lTrailingDelta.Text = "Cлежение (trailing) :";
            // 
            // Slip
            // 
            this.Slip.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.Slip.Location = new System.Drawing.Point(147, 186);
            this.Slip.Name = "Slip";
            this.Slip.Size = new System.Drawing.Size(20, 13);
            this.Slip.TabIndex = 15;
            this.Slip.Text = "Slip";
            // 
            // lSlip
            // 
            this.lSlip.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lSlip.Location = new System.Drawing.Point(10, 186);
            this.lSlip.Name = "lSlip";
            this.lSlip.Size = new System.Drawing.Size(130, 13);
            this.lSlip.TabIndex = 14;
            this.lSlip.Text = "Проскок (slippage):";
            // 
            // StopPrice
            // 
            this.StopPrice.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.StopPrice.Location = new System.Drawing.Point(146, 172);
            this.StopPrice.Name = "StopPrice";
            this.StopPrice.Size = new System.Drawing.Size(54, 13);
            this.StopPrice.TabIndex = 13;
            this.StopPrice.Text = "StopPrice";
            // 
            // lStopPrice
            // 
            this.lStopPrice.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lStopPrice.Location = new System.Drawing.Point(10, 172);
            this.lStopPrice.Name = "lStopPrice";
            this.lStopPrice.Size = new System.Drawing.Size(130, 13);
            this.lStopPrice.TabIndex = 12;
            this.lStopPrice.Text = "Цена стоп:";
            // 
            // LimitPrice
            // 
            this.LimitPrice.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.LimitPrice.Location = new System.Drawing.Point(146, 158);
            this.LimitPrice.Name = "LimitPrice";
            this.LimitPrice.Size = new System.Drawing.Size(56, 13);
            this.LimitPrice.TabIndex = 11;
            this.LimitPrice.Text = "LimitPrice";
            // 
            // lLimitPrice
            // 
            this.lLimitPrice.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lLimitPrice.Location = new System.Drawing.Point(10, 158);
            this.lLimitPrice.Name = "lLimitPrice";
            this.lLimitPrice.Size = new System.Drawing.Size(130, 13);
            this.lLimitPrice.TabIndex = 10;
            this.lLimitPrice.Text = "Цена лимит:";
            // 
            // lCodeSubAccount
            // 
            this.lCodeSubAccount.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lCodeSubAccount.Location = new System.Drawing.Point(240, 3);
            this.lCodeSubAccount.Name = "lCodeSubAccount";
            this.lCodeSubAccount.Size = new System.Drawing.Size(95, 13);
            this.lCodeSubAccount.TabIndex = 9;
            this.lCodeSubAccount.Text = "CodeSubAccount";
            // 
            // lLogin
            // 
            this.lLogin.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lLogin.Location = new System.Drawing.Point(146, 64);
            this.lLogin.Name = "lLogin";
            this.lLogin.Size = new System.Drawing.Size(59, 13);
            this.lLogin.TabIndex = 7;
            this.lLogin.Text = "loginname";
            // 
            // labelControl5
            // 
            this.labelControl5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl5.Location = new System.Drawing.Point(10, 64);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(130, 13);
            this.labelControl5.TabIndex = 6;
            this.labelControl5.Text = "Инициатор:";
            // 
            // lCaption
            // 
            this.lCaption.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lCaption.Location = new System.Drawing.Point(3, 3);
            this.lCaption.Name = "lCaption";
            this.lCaption.Size = new System.Drawing.Size(177, 13);
            this.lCaption.TabIndex = 4;
            this.lCaption.Text = "Купить RIH1 10@192833 (LMT)";
            // 
            // NumEDocument
            // 
            this.NumEDocument.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.NumEDocument.Location = new System.Drawing.Point(146, 22);
            this.NumEDocument.Name = "NumEDocument";
            this.NumEDocument.Size = new System.Drawing.Size(70, 13);
            this.NumEDocument.TabIndex = 1;
            this.NumEDocument.Text = "1234567890";
            // 
            // ClientOrderNum
            // 
            this.ClientOrderNum.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ClientOrderNum.Location = new System.Drawing.Point(147, 34);
            this.ClientOrderNum.Name = "ClientOrderNum";
            this.ClientOrderNum.Size = new System.Drawing.Size(81, 13);
            this.ClientOrderNum.TabIndex = 3;
            this.ClientOrderNum.Text = "DGW-3276333";
            // 
            // labelControl1
            // 
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl1.Location = new System.Drawing.Point(10, 22);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(130, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "ID:";
            // 
            // lContragent
            // 
            this.lContragent.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lContragent.Location = new System.Drawing.Point(253, 52);
            this.lContragent.Name = "lContragent";
            this.lContragent.Size = new System.Drawing.Size(86, 13);
            this.lContragent.TabIndex = 22;
            this.lContragent.Text = "Северный брокер";
            this.lContragent.Visible = false;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(280, 72);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(46, 13);
            this.labelControl2.TabIndex = 8;
            this.labelControl2.Text = "Субсчёт:";
            this.labelControl2.Visible = false;
            // 
            // PopupOrderInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(355, 499);
            this.Controls.Add(this.panelControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PopupOrderInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "PopupOrderInfo";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelStatistic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelMain)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.PanelControl panelControl;
        private DevExpress.XtraEditors.LabelControl NumEDocument;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private ADPanelControl panelMain;
        private DevExpress.XtraEditors.LabelControl ClientOrderNum;
        private ADPanelControl panelError;
        private DevExpress.XtraEditors.LabelControl BrokerComment;
        private DevExpress.XtraEditors.LabelControl lCaption;
        private DevExpress.XtraEditors.LabelControl lLogin;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private ADPanelControl panelStatistic;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl lTimeSend;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.LabelControl lCodeSubAccount;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl LimitPrice;
        private DevExpress.XtraEditors.LabelControl lLimitPrice;
        private DevExpress.XtraEditors.LabelControl StopPrice;
        private DevExpress.XtraEditors.LabelControl lStopPrice;
        private DevExpress.XtraEditors.LabelControl Slip;
        private DevExpress.XtraEditors.LabelControl lSlip;
        private DevExpress.XtraEditors.LabelControl TrailingDelta;
        private DevExpress.XtraEditors.LabelControl lTrailingDelta;
        private DevExpress.XtraEditors.LabelControl ObjectDescription;
        private DevExpress.XtraEditors.LabelControl lContragent;
        private DevExpress.XtraEditors.LabelControl MarketBoard;
        private DevExpress.XtraEditors.LabelControl lMarketBoard;
        private DevExpress.XtraEditors.LabelControl lRest;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl lQty;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.LabelControl OpenQty;
        private DevExpress.XtraEditors.LabelControl lOpenQty;
        private DevExpress.XtraEditors.LabelControl Curency;
        private DevExpress.XtraEditors.LabelControl lCurency;
        private DevExpress.XtraEditors.LabelControl WithdrawTime;
        private DevExpress.XtraEditors.LabelControl lWithdrawTime;
        private DevExpress.XtraEditors.LabelControl ActivationTime;
        private DevExpress.XtraEditors.LabelControl lActivationTime;
        private DevExpress.XtraEditors.LabelControl OCO;
        private DevExpress.XtraEditors.LabelControl lOCO;
        private DevExpress.XtraEditors.LabelControl OTO;
        private DevExpress.XtraEditors.LabelControl lOTO;
        private DevExpress.XtraEditors.LabelControl lTImeFirstAnswer;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl lTimeWorking;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl Comment;
        private DevExpress.XtraEditors.LabelControl CommentLabel;
        private DevExpress.XtraEditors.LabelControl Instruction;
        private DevExpress.XtraEditors.LabelControl labelControl4;


    }

}
