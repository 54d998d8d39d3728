/*
 * Lets a user set a robot's new position and the price of a correcting signal, and reports to the
 * host whether that input may be confirmed. InitPositions must run first: it stores the worker
 * report and the limits, loads the subaccount's position and prices through
 * UpdateCurrentPositions, configures the spin editors and attaches the handlers. The edit handlers
 * and VisibleChanged raise OkEnableChanged with true only when the new position differs from the
 * robot's position and the price is non-zero. The buttons copy the subaccount values shown on them
 * into the editors, and the refresh button reloads those values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using DevExpress.XtraEditors;

namespace GUI.MAT
{
    public class StrategyCurrentPositionEdit : ADControl
    {
        /// <summary>
        /// Robot position read from the worker report; every enable check compares the new position
        /// against this value, not against the subaccount position.
        /// </summary>
        private int currentPosition;
        /// <summary>
        /// Upper and lower bounds for the new position; they bound the spin editor and the clamp in
        /// sbCurrentPosition_Click.
        /// </summary>
        private int maxLong;
        private int minShort;
        private MTS.IWorkerReport workerReport;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl lcCurrentPosition;
        private DevExpress.XtraEditors.LabelControl lbBySubaccount;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl lcLimits;
        private DevExpress.XtraEditors.SpinEdit seNewPosition;
        private DevExpress.XtraEditors.SpinEdit sePrice;
        private DevExpress.XtraEditors.SimpleButton sbUchPrice;
        private DevExpress.XtraEditors.SimpleButton sbCurrentPrice;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.SimpleButton sbCurrentPosition;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.SimpleButton sbRefresh;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl10;

        public StrategyCurrentPositionEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with whether the host may enable its confirm action; the value is recomputed on
        /// each relevant change.
        /// </summary>
        public event Action<bool> OkEnableChanged;

        /// <summary>
        /// Reads the subaccount's position and the instrument's current price and stores them on
        /// the buttons. A zero position leaves the book price at 0. The Tag fields keep the raw
        /// values so the click handlers need not parse display text.
        /// </summary>
        private void UpdateCurrentPositions()
        {
            var posDataAccess = new MTS.PositionDataAccess(workerReport.IdFi, workerReport.IdSubAccount);
            decimal currentPrice = (decimal)posDataAccess.GetCurrentPrice(workerReport.IdFi).Price;

            var position = posDataAccess.GetPosition();
            decimal uchPrice = 0;
            Int32 resultPosition = 0;
            if (position.Position != 0)
            {
                uchPrice = (decimal)position.Price;
                resultPosition = (Int32)position.Position;
            }

            sbCurrentPosition.Text = resultPosition.ToString();
            sbCurrentPosition.Tag = resultPosition;

            // Builds a fixed-point format from the decimals in the price step, e.g. a step of 0.01
            // gives "f2", so 100.5 shows as "100.50".
            String priceFormat = "f" + ADUtils.GetDecimals(workerReport.TradingSecurity.PriceStep).ToString();
            sbUchPrice.Text = uchPrice.ToString(priceFormat);
            sbCurrentPrice.Text = currentPrice.ToString();
            sbCurrentPrice.Tag = currentPrice;
        }


        /// <summary>
        /// Must be called before the control is used, because every handler relies on workerReport
        /// and the limits stored here.
        /// </summary>
        public void InitPositions(MTS.IWorkerReport workerReport, int maxLong, int minShort)
        {
            this.workerReport = workerReport;
            currentPosition = workerReport.CurrentPosition;
            UpdateCurrentPositions();


            this.maxLong = maxLong;
            this.minShort = minShort;
            lcLimits.Text = String.Format("[{0};{1}]", minShort, maxLong);
            lcCurrentPosition.Text = currentPosition.ToString();
            lbBySubaccount.Text = workerReport.Account;

            // Spinning changes the position by one lot size; the numeric mask and IsFloatValue =
            // false keep it whole.
            seNewPosition.Properties.Increment = (decimal)workerReport.TradingSecurity.LotSize;
            seNewPosition.Properties.MaxValue = maxLong;
            seNewPosition.Properties.MinValue = minShort;
            seNewPosition.Properties.Mask.EditMask = "#########0";
            seNewPosition.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            seNewPosition.Properties.Mask.UseMaskAsDisplayFormat = true;
            seNewPosition.Properties.IsFloatValue = false;
            // Starts from the robot position, so the enable check is false until the user changes
            // it.
            seNewPosition.Value = currentPosition;
            seNewPosition.EditValueChanging += seNewPosition_EditValueChanging;

            sePrice.Properties.MaxValue = 99999999;
            sePrice.EditValueChanging += sePrice_EditValueChanging;
            
            VisibleChanged += StrategyCurrentPositionEdit_VisibleChanged;
        }

        private void StrategyCurrentPositionEdit_VisibleChanged(object sender, EventArgs e)
        {
            //Что бы в родительском окне активация окна выполнялась после валидации переменных


            if (OkEnableChanged != null)
                OkEnableChanged((int)seNewPosition.Value != currentPosition && sePrice.Value!=0);

        }

        /// <summary>
        /// While typing, NewValue arrives as a string; a comma is turned into a period and parsed
        /// invariantly, so "102,5" becomes 102.5. A blank string counts as 0 and disables
        /// confirmation.
        /// </summary>
        private void sePrice_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (OkEnableChanged != null)
            {
                decimal priceValue = 0;
                if (e.NewValue is String)
                {
                    if (!String.IsNullOrWhiteSpace(((String) e.NewValue)))
                        priceValue = Decimal.Parse(((String) e.NewValue).Replace(',', '.'), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    priceValue = (decimal) e.NewValue;
                }

                OkEnableChanged((int) seNewPosition.Value != currentPosition && priceValue != 0);
            }
        }

        /// <summary>
        /// Parses the pending position in the same way as the price, then truncates it with an int
        /// cast, so 3.7 is compared as 3.
        /// </summary>
        void seNewPosition_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (OkEnableChanged != null)
            {
                decimal posValue = 0;
                if (e.NewValue is String)
                {
                    if (!String.IsNullOrWhiteSpace(((String)e.NewValue)))
                        posValue = Decimal.Parse(((String)e.NewValue).Replace(',', '.'), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    posValue = (decimal)e.NewValue;
                }

                OkEnableChanged((int)posValue != currentPosition && sePrice.Value != 0);
            }
        }

        /// <summary>
        /// Parses the formatted button text back to a decimal; with no position it shows 0, which
        /// sets the price to 0 and disables confirmation.
        /// </summary>
        private void sbUchPrice_Click(object sender, EventArgs e)
        {
            sePrice.Value = Decimal.Parse(sbUchPrice.Text.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
        }

        private void sbCurrentPrice_Click(object sender, EventArgs e)
        {
            sePrice.Value = (decimal)sbCurrentPrice.Tag;
        }

        public int NewCurrentPosition
        {
            get
            {
                return (int)seNewPosition.Value;
            }
        }

        public decimal Price
        {
            get
            {
                return sePrice.Value;
            }
        }

        /// <summary>
        /// Copies the subaccount position into the editor, clamped to the limits: with 15 and
        /// limits [-10;10], the editor gets 10.
        /// </summary>
        private void sbCurrentPosition_Click(object sender, EventArgs e)
        {
            Int32 currentPosition = (Int32)sbCurrentPosition.Tag;
            if (currentPosition > maxLong)
                currentPosition = maxLong;

            if (currentPosition < minShort)
                currentPosition = minShort;

            seNewPosition.Value = currentPosition;
        }

        /// <summary>
        /// Reloads the subaccount values only; the robot position and the limits keep what
        /// InitPositions set.
        /// </summary>
        private void sbRefresh_Click(object sender, EventArgs e)
        {
            UpdateCurrentPositions();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the child controls and wires the button Click handlers. Label and
        /// button texts set here are overwritten by InitPositions and UpdateCurrentPositions, and
        /// InfoPopus is loaded from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StrategyCurrentPositionEdit));
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.lcCurrentPosition = new DevExpress.XtraEditors.LabelControl();
            this.lbBySubaccount = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.lcLimits = new DevExpress.XtraEditors.LabelControl();
            this.seNewPosition = new DevExpress.XtraEditors.SpinEdit();
            this.sePrice = new DevExpress.XtraEditors.SpinEdit();
            this.sbUchPrice = new DevExpress.XtraEditors.SimpleButton();
            this.sbCurrentPrice = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.sbCurrentPosition = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.sbRefresh = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.seNewPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sePrice.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(21, 19);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(128, 13);
            this.labelControl1.TabIndex = 4;
            this.labelControl1.Text = "Текущая позиция робота";
            // 
            // lcCurrentPosition
            // 
            this.lcCurrentPosition.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lcCurrentPosition.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lcCurrentPosition.Location = new System.Drawing.Point(167, 20);
            this.lcCurrentPosition.Name = "lcCurrentPosition";
            this.lcCurrentPosition.Size = new System.Drawing.Size(92, 13);
            this.lcCurrentPosition.TabIndex = 7;
            this.lcCurrentPosition.Text = "0";
            // 
            // lbBySubaccount
            // 
            this.lbBySubaccount.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lbBySubaccount.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lbBySubaccount.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbBySubaccount.Location = new System.Drawing.Point(283, 20);
            this.lbBySubaccount.Name = "lbBySubaccount";
            this.lbBySubaccount.Size = new System.Drawing.Size(134, 13);
            this.lbBySubaccount.TabIndex = 16;
            this.lbBySubaccount.Text = "011001-000 (ИИС)";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(314, 80);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(70, 13);
            this.labelControl7.TabIndex = 18;
            this.labelControl7.Text = "Учетная цена";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(20, 55);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(129, 13);
            this.labelControl2.TabIndex = 5;
            this.labelControl2.Text = "Новая позиция по роботу";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelControl3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.labelControl3.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl3.Location = new System.Drawing.Point(20, 91);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(129, 39);
            this.labelControl3.TabIndex = 6;
            this.labelControl3.Text = "Цена корректирующего сигнала";
            // 
            // lcLimits
            // 
            this.lcLimits.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lcLimits.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lcLimits.Location = new System.Drawing.Point(160, 80);
            this.lcLimits.Name = "lcLimits";
            this.lcLimits.Size = new System.Drawing.Size(112, 15);
            this.lcLimits.TabIndex = 8;
            this.lcLimits.Text = "[-10;10]";
            // 
            // seNewPosition
            // 
            this.seNewPosition.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seNewPosition.Location = new System.Drawing.Point(171, 52);
            this.seNewPosition.Name = "seNewPosition";
            this.seNewPosition.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.seNewPosition.Size = new System.Drawing.Size(92, 20);
            this.seNewPosition.TabIndex = 9;
            // 
            // sePrice
            // 
            this.sePrice.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.sePrice.Location = new System.Drawing.Point(171, 101);
            this.sePrice.Name = "sePrice";
            this.sePrice.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.sePrice.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.sePrice.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.sePrice.Size = new System.Drawing.Size(92, 20);
            this.sePrice.TabIndex = 10;
            // 
            // sbUchPrice
            // 
            this.sbUchPrice.Location = new System.Drawing.Point(302, 100);
            this.sbUchPrice.Name = "sbUchPrice";
            this.sbUchPrice.Size = new System.Drawing.Size(92, 22);
            this.sbUchPrice.TabIndex = 11;
            this.sbUchPrice.Text = "100";
            this.sbUchPrice.Click += new System.EventHandler(this.sbUchPrice_Click);
            // 
            // sbCurrentPrice
            // 
            this.sbCurrentPrice.Location = new System.Drawing.Point(171, 140);
            this.sbCurrentPrice.Name = "sbCurrentPrice";
            this.sbCurrentPrice.Size = new System.Drawing.Size(92, 23);
            this.sbCurrentPrice.TabIndex = 12;
            this.sbCurrentPrice.Text = "102.5";
            this.sbCurrentPrice.Click += new System.EventHandler(this.sbCurrentPrice_Click);
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(77, 145);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(72, 13);
            this.labelControl5.TabIndex = 14;
            this.labelControl5.Text = "Текущая цена";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(277, 104);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(11, 13);
            this.labelControl4.TabIndex = 19;
            this.labelControl4.Text = "←";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(212, 124);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(6, 13);
            this.labelControl6.TabIndex = 20;
            this.labelControl6.Text = "↑";
            // 
            // sbCurrentPosition
            // 
            this.sbCurrentPosition.Location = new System.Drawing.Point(302, 51);
            this.sbCurrentPosition.Name = "sbCurrentPosition";
            this.sbCurrentPosition.Size = new System.Drawing.Size(92, 22);
            this.sbCurrentPosition.TabIndex = 21;
            this.sbCurrentPosition.Text = "100";
            this.sbCurrentPosition.Click += new System.EventHandler(this.sbCurrentPosition_Click);
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(277, 55);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(11, 13);
            this.labelControl8.TabIndex = 22;
            this.labelControl8.Text = "←";
            // 
            // sbRefresh
            // 
            this.sbRefresh.Appearance.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.sbRefresh.Appearance.Options.UseFont = true;
            this.sbRefresh.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbRefresh.Location = new System.Drawing.Point(359, 149);
            this.sbRefresh.Name = "sbRefresh";
            this.sbRefresh.Size = new System.Drawing.Size(35, 33);
            this.sbRefresh.TabIndex = 11;
            this.sbRefresh.Text = "↻";
            this.sbRefresh.Click += new System.EventHandler(this.sbRefresh_Click);
            // 
            // labelControl9
            // 
            this.labelControl9.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelControl9.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.labelControl9.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelControl9.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl9.Location = new System.Drawing.Point(299, 139);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(55, 51);
            this.labelControl9.TabIndex = 14;
            this.labelControl9.Text = "Обновить данные по субсчету";
            // 
            // labelControl10
            // 
            this.labelControl10.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelControl10.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.labelControl10.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl10.Location = new System.Drawing.Point(302, 2);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(92, 14);
            this.labelControl10.TabIndex = 23;
            this.labelControl10.Text = "По субсчету";
            // 
            // StrategyCurrentPositionEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl10);
            this.Controls.Add(this.labelControl8);
            this.Controls.Add(this.sbCurrentPosition);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl7);
            this.Controls.Add(this.lbBySubaccount);
            this.Controls.Add(this.labelControl9);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.sbCurrentPrice);
            this.Controls.Add(this.sbRefresh);
            this.Controls.Add(this.sbUchPrice);
            this.Controls.Add(this.sePrice);
            this.Controls.Add(this.seNewPosition);
            this.Controls.Add(this.lcLimits);
            this.Controls.Add(this.lcCurrentPosition);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("$this.InfoPopus")));
            this.Name = "StrategyCurrentPositionEdit";
            this.Size = new System.Drawing.Size(426, 235);
            ((System.ComponentModel.ISupportInitialize)(this.seNewPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sePrice.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
