namespace GUI.Charting.Controls
{
    partial class FrameSelector
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.tcGroups = new DevExpress.XtraTab.XtraTabControl();
            this.tpDays = new DevExpress.XtraTab.XtraTabPage();
            this.Month = new DevExpress.XtraEditors.CheckButton();
            this.Week = new DevExpress.XtraEditors.CheckButton();
            this.Day = new DevExpress.XtraEditors.CheckButton();
            this.tpSeconds = new DevExpress.XtraTab.XtraTabPage();
            this.S30 = new DevExpress.XtraEditors.CheckButton();
            this.S20 = new DevExpress.XtraEditors.CheckButton();
            this.S15 = new DevExpress.XtraEditors.CheckButton();
            this.S12 = new DevExpress.XtraEditors.CheckButton();
            this.S10 = new DevExpress.XtraEditors.CheckButton();
            this.S6 = new DevExpress.XtraEditors.CheckButton();
            this.S5 = new DevExpress.XtraEditors.CheckButton();
            this.S4 = new DevExpress.XtraEditors.CheckButton();
            this.S3 = new DevExpress.XtraEditors.CheckButton();
            this.S2 = new DevExpress.XtraEditors.CheckButton();
            this.S1 = new DevExpress.XtraEditors.CheckButton();
            this.tpMinutes = new DevExpress.XtraTab.XtraTabPage();
            this.M30 = new DevExpress.XtraEditors.CheckButton();
            this.M20 = new DevExpress.XtraEditors.CheckButton();
            this.M15 = new DevExpress.XtraEditors.CheckButton();
            this.M12 = new DevExpress.XtraEditors.CheckButton();
            this.M10 = new DevExpress.XtraEditors.CheckButton();
            this.M6 = new DevExpress.XtraEditors.CheckButton();
            this.M5 = new DevExpress.XtraEditors.CheckButton();
            this.M4 = new DevExpress.XtraEditors.CheckButton();
            this.M3 = new DevExpress.XtraEditors.CheckButton();
            this.M2 = new DevExpress.XtraEditors.CheckButton();
            this.M1 = new DevExpress.XtraEditors.CheckButton();
            this.tpHours = new DevExpress.XtraTab.XtraTabPage();
            this.H12 = new DevExpress.XtraEditors.CheckButton();
            this.H8 = new DevExpress.XtraEditors.CheckButton();
            this.H6 = new DevExpress.XtraEditors.CheckButton();
            this.H4 = new DevExpress.XtraEditors.CheckButton();
            this.H3 = new DevExpress.XtraEditors.CheckButton();
            this.H2 = new DevExpress.XtraEditors.CheckButton();
            this.H1 = new DevExpress.XtraEditors.CheckButton();
            ((System.ComponentModel.ISupportInitialize)(this.tcGroups)).BeginInit();
            this.tcGroups.SuspendLayout();
            this.tpDays.SuspendLayout();
            this.tpSeconds.SuspendLayout();
            this.tpMinutes.SuspendLayout();
            this.tpHours.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcGroups
            // 
            this.tcGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcGroups.Location = new System.Drawing.Point(0, 0);
            this.tcGroups.Name = "tcGroups";
            this.tcGroups.SelectedTabPage = this.tpDays;
            this.tcGroups.Size = new System.Drawing.Size(238, 107);
            this.tcGroups.TabIndex = 0;
            this.tcGroups.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpSeconds,
            this.tpMinutes,
            this.tpHours,
            this.tpDays});
            // 
            // tpDays
            // 
            this.tpDays.Controls.Add(this.Month);
            this.tpDays.Controls.Add(this.Week);
            this.tpDays.Controls.Add(this.Day);
            this.tpDays.Name = "tpDays";
            this.tpDays.Size = new System.Drawing.Size(232, 79);
            this.tpDays.Text = "Дни";
            // 
            // Month
            // 
            this.Month.Location = new System.Drawing.Point(95, 3);
            this.Month.Name = "Month";
            this.Month.Size = new System.Drawing.Size(40, 20);
            this.Month.TabIndex = 61;
            this.Month.Text = "Month";
            // 
            // Week
            // 
            this.Week.Location = new System.Drawing.Point(49, 3);
            this.Week.Name = "Week";
            this.Week.Size = new System.Drawing.Size(40, 20);
            this.Week.TabIndex = 62;
            this.Week.Text = "Week";
            // 
            // Day
            // 
            this.Day.Location = new System.Drawing.Point(3, 3);
            this.Day.Name = "Day";
            this.Day.Size = new System.Drawing.Size(40, 20);
            this.Day.TabIndex = 60;
            this.Day.Text = "Day";
            // 
            // tpSeconds
            // 
            this.tpSeconds.Controls.Add(this.S30);
            this.tpSeconds.Controls.Add(this.S20);
            this.tpSeconds.Controls.Add(this.S15);
            this.tpSeconds.Controls.Add(this.S12);
            this.tpSeconds.Controls.Add(this.S10);
            this.tpSeconds.Controls.Add(this.S6);
            this.tpSeconds.Controls.Add(this.S5);
            this.tpSeconds.Controls.Add(this.S4);
            this.tpSeconds.Controls.Add(this.S3);
            this.tpSeconds.Controls.Add(this.S2);
            this.tpSeconds.Controls.Add(this.S1);
            this.tpSeconds.Name = "tpSeconds";
            this.tpSeconds.Size = new System.Drawing.Size(218, 79);
            this.tpSeconds.Text = "Секунды";
            // 
            // S30
            // 
            this.S30.Location = new System.Drawing.Point(95, 55);
            this.S30.Name = "S30";
            this.S30.Size = new System.Drawing.Size(40, 20);
            this.S30.TabIndex = 41;
            this.S30.Text = "S30";
            this.S30.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S20
            // 
            this.S20.Location = new System.Drawing.Point(49, 55);
            this.S20.Name = "S20";
            this.S20.Size = new System.Drawing.Size(40, 20);
            this.S20.TabIndex = 43;
            this.S20.Text = "S20";
            this.S20.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S15
            // 
            this.S15.Location = new System.Drawing.Point(3, 55);
            this.S15.Name = "S15";
            this.S15.Size = new System.Drawing.Size(40, 20);
            this.S15.TabIndex = 42;
            this.S15.Text = "S15";
            this.S15.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S12
            // 
            this.S12.Location = new System.Drawing.Point(141, 29);
            this.S12.Name = "S12";
            this.S12.Size = new System.Drawing.Size(40, 20);
            this.S12.TabIndex = 49;
            this.S12.Text = "S12";
            this.S12.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S10
            // 
            this.S10.Location = new System.Drawing.Point(95, 29);
            this.S10.Name = "S10";
            this.S10.Size = new System.Drawing.Size(40, 20);
            this.S10.TabIndex = 48;
            this.S10.Text = "S10";
            this.S10.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S6
            // 
            this.S6.Location = new System.Drawing.Point(49, 29);
            this.S6.Name = "S6";
            this.S6.Size = new System.Drawing.Size(40, 20);
            this.S6.TabIndex = 40;
            this.S6.Text = "S6";
            this.S6.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S5
            // 
            this.S5.Location = new System.Drawing.Point(3, 29);
            this.S5.Name = "S5";
            this.S5.Size = new System.Drawing.Size(40, 20);
            this.S5.TabIndex = 47;
            this.S5.Text = "S5";
            this.S5.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S4
            // 
            this.S4.Location = new System.Drawing.Point(141, 3);
            this.S4.Name = "S4";
            this.S4.Size = new System.Drawing.Size(40, 20);
            this.S4.TabIndex = 46;
            this.S4.Text = "S4";
            this.S4.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S3
            // 
            this.S3.Location = new System.Drawing.Point(95, 3);
            this.S3.Name = "S3";
            this.S3.Size = new System.Drawing.Size(40, 20);
            this.S3.TabIndex = 44;
            this.S3.Text = "S3";
            this.S3.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S2
            // 
            this.S2.Location = new System.Drawing.Point(49, 3);
            this.S2.Name = "S2";
            this.S2.Size = new System.Drawing.Size(40, 20);
            this.S2.TabIndex = 45;
            this.S2.Text = "S2";
            this.S2.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // S1
            // 
            this.S1.Location = new System.Drawing.Point(3, 3);
            this.S1.Name = "S1";
            this.S1.Size = new System.Drawing.Size(40, 20);
            this.S1.TabIndex = 39;
            this.S1.Text = "S1";
            this.S1.Click += new System.EventHandler(this.ClickTimeframe);
            // 
            // tpMinutes
            // 
            this.tpMinutes.Controls.Add(this.M30);
            this.tpMinutes.Controls.Add(this.M20);
            this.tpMinutes.Controls.Add(this.M15);
            this.tpMinutes.Controls.Add(this.M12);
            this.tpMinutes.Controls.Add(this.M10);
            this.tpMinutes.Controls.Add(this.M6);
            this.tpMinutes.Controls.Add(this.M5);
            this.tpMinutes.Controls.Add(this.M4);
            this.tpMinutes.Controls.Add(this.M3);
            this.tpMinutes.Controls.Add(this.M2);
            this.tpMinutes.Controls.Add(this.M1);
            this.tpMinutes.Name = "tpMinutes";
            this.tpMinutes.Size = new System.Drawing.Size(218, 79);
            this.tpMinutes.Text = "Минуты";
            // 
            // M30
            // 
            this.M30.Location = new System.Drawing.Point(95, 55);
            this.M30.Name = "M30";
            this.M30.Size = new System.Drawing.Size(40, 20);
            this.M30.TabIndex = 53;
            this.M30.Text = "M30";
            // 
            // M20
            // 
            this.M20.Location = new System.Drawing.Point(49, 55);
            this.M20.Name = "M20";
            this.M20.Size = new System.Drawing.Size(40, 20);
            this.M20.TabIndex = 57;
            this.M20.Text = "M20";
            // 
            // M15
            // 
            this.M15.Location = new System.Drawing.Point(3, 55);
            this.M15.Name = "M15";
            this.M15.Size = new System.Drawing.Size(40, 20);
            this.M15.TabIndex = 56;
            this.M15.Text = "M15";
            // 
            // M12
            // 
            this.M12.Location = new System.Drawing.Point(141, 29);
            this.M12.Name = "M12";
            this.M12.Size = new System.Drawing.Size(40, 20);
            this.M12.TabIndex = 60;
            this.M12.Text = "M12";
            // 
            // M10
            // 
            this.M10.Location = new System.Drawing.Point(95, 29);
            this.M10.Name = "M10";
            this.M10.Size = new System.Drawing.Size(40, 20);
            this.M10.TabIndex = 59;
            this.M10.Text = "M10";
            // 
            // M6
            // 
            this.M6.Location = new System.Drawing.Point(49, 29);
            this.M6.Name = "M6";
            this.M6.Size = new System.Drawing.Size(40, 20);
            this.M6.TabIndex = 55;
            this.M6.Text = "M6";
            // 
            // M5
            // 
            this.M5.Location = new System.Drawing.Point(3, 29);
            this.M5.Name = "M5";
            this.M5.Size = new System.Drawing.Size(40, 20);
            this.M5.TabIndex = 58;
            this.M5.Text = "M5";
            // 
            // M4
            // 
            this.M4.Location = new System.Drawing.Point(140, 3);
            this.M4.Name = "M4";
            this.M4.Size = new System.Drawing.Size(40, 20);
            this.M4.TabIndex = 52;
            this.M4.Text = "M4";
            // 
            // M3
            // 
            this.M3.Location = new System.Drawing.Point(94, 3);
            this.M3.Name = "M3";
            this.M3.Size = new System.Drawing.Size(40, 20);
            this.M3.TabIndex = 51;
            this.M3.Text = "M3";
            // 
            // M2
            // 
            this.M2.Location = new System.Drawing.Point(48, 3);
            this.M2.Name = "M2";
            this.M2.Size = new System.Drawing.Size(40, 20);
            this.M2.TabIndex = 54;
            this.M2.Text = "M2";
            // 
            // M1
            // 
            this.M1.Location = new System.Drawing.Point(2, 3);
            this.M1.Name = "M1";
            this.M1.Size = new System.Drawing.Size(40, 20);
            this.M1.TabIndex = 50;
            this.M1.Text = "M1";
            // 
            // tpHours
            // 
            this.tpHours.Controls.Add(this.H12);
            this.tpHours.Controls.Add(this.H8);
            this.tpHours.Controls.Add(this.H6);
            this.tpHours.Controls.Add(this.H4);
            this.tpHours.Controls.Add(this.H3);
            this.tpHours.Controls.Add(this.H2);
            this.tpHours.Controls.Add(this.H1);
            this.tpHours.Name = "tpHours";
            this.tpHours.Size = new System.Drawing.Size(218, 79);
            this.tpHours.Text = "Часы";
            // 
            // H12
            // 
            this.H12.Location = new System.Drawing.Point(95, 29);
            this.H12.Name = "H12";
            this.H12.Size = new System.Drawing.Size(40, 20);
            this.H12.TabIndex = 63;
            this.H12.Text = "H12";
            // 
            // H8
            // 
            this.H8.Location = new System.Drawing.Point(49, 29);
            this.H8.Name = "H8";
            this.H8.Size = new System.Drawing.Size(40, 20);
            this.H8.TabIndex = 62;
            this.H8.Text = "H8";
            // 
            // H6
            // 
            this.H6.Location = new System.Drawing.Point(3, 29);
            this.H6.Name = "H6";
            this.H6.Size = new System.Drawing.Size(40, 20);
            this.H6.TabIndex = 61;
            this.H6.Text = "H6";
            // 
            // H4
            // 
            this.H4.Location = new System.Drawing.Point(141, 3);
            this.H4.Name = "H4";
            this.H4.Size = new System.Drawing.Size(40, 20);
            this.H4.Tag = GUI.ToolBarAction.Chart4hour;
            this.H4.TabIndex = 59;
            this.H4.Text = "H4";
            // 
            // H3
            // 
            this.H3.Location = new System.Drawing.Point(95, 3);
            this.H3.Name = "H3";
            this.H3.Size = new System.Drawing.Size(40, 20);
            this.H3.TabIndex = 58;
            this.H3.Text = "H3";
            // 
            // H2
            // 
            this.H2.Location = new System.Drawing.Point(49, 3);
            this.H2.Name = "H2";
            this.H2.Size = new System.Drawing.Size(40, 20);
            this.H2.TabIndex = 60;
            this.H2.Text = "H2";
            // 
            // H1
            // 
            this.H1.Location = new System.Drawing.Point(3, 3);
            this.H1.Name = "H1";
            this.H1.Size = new System.Drawing.Size(40, 20);
            this.H1.TabIndex = 57;
            this.H1.Text = "H1";
            // 
            // FrameSelector
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcGroups);
            this.Name = "FrameSelector";
            this.Size = new System.Drawing.Size(238, 107);
            ((System.ComponentModel.ISupportInitialize)(this.tcGroups)).EndInit();
            this.tcGroups.ResumeLayout(false);
            this.tpDays.ResumeLayout(false);
            this.tpSeconds.ResumeLayout(false);
            this.tpMinutes.ResumeLayout(false);
            this.tpHours.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DevExpress.XtraTab.XtraTabControl tcGroups;
        private DevExpress.XtraTab.XtraTabPage tpDays;
        private DevExpress.XtraTab.XtraTabPage tpSeconds;
        private DevExpress.XtraTab.XtraTabPage tpMinutes;
        private DevExpress.XtraTab.XtraTabPage tpHours;

        private DevExpress.XtraEditors.CheckButton S30;
        private DevExpress.XtraEditors.CheckButton S20;
        private DevExpress.XtraEditors.CheckButton S15;
        private DevExpress.XtraEditors.CheckButton S12;
        private DevExpress.XtraEditors.CheckButton S10;
        private DevExpress.XtraEditors.CheckButton S6;
        private DevExpress.XtraEditors.CheckButton S5;
        private DevExpress.XtraEditors.CheckButton S4;
        private DevExpress.XtraEditors.CheckButton S3;
        private DevExpress.XtraEditors.CheckButton S2;
        private DevExpress.XtraEditors.CheckButton S1;
        private DevExpress.XtraEditors.CheckButton M30;
        private DevExpress.XtraEditors.CheckButton M20;
        private DevExpress.XtraEditors.CheckButton M15;
        private DevExpress.XtraEditors.CheckButton M12;
        private DevExpress.XtraEditors.CheckButton M10;
        private DevExpress.XtraEditors.CheckButton M6;
        private DevExpress.XtraEditors.CheckButton M5;
        private DevExpress.XtraEditors.CheckButton M4;
        private DevExpress.XtraEditors.CheckButton M3;
        private DevExpress.XtraEditors.CheckButton M2;
        private DevExpress.XtraEditors.CheckButton M1;
        private DevExpress.XtraEditors.CheckButton H12;
        private DevExpress.XtraEditors.CheckButton H8;
        private DevExpress.XtraEditors.CheckButton H6;
        private DevExpress.XtraEditors.CheckButton H4;
        private DevExpress.XtraEditors.CheckButton H3;
        private DevExpress.XtraEditors.CheckButton H2;
        private DevExpress.XtraEditors.CheckButton H1;
        private DevExpress.XtraEditors.CheckButton Month;
        private DevExpress.XtraEditors.CheckButton Week;
        private DevExpress.XtraEditors.CheckButton Day;

        #endregion
    }
}
