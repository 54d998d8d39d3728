/*
 * Edits a named time rule made of a name, a from/to time of day and a set of weekdays, and builds
 * a TimeManagementWorkPeriod from them. The second constructor loads an existing period by
 * matching each day box's tagged weekday flag against the period's day set, and GetWorkPeriod
 * reverses this by OR-ing the flags of the ticked boxes. Each edit to the name or a day box, and
 * the control's load, recomputes whether OK may be enabled and reports it through OkEnableChanged.
 * The parameterless constructor runs first because it builds the child controls and tags the day
 * boxes that both mappings rely on.
 */
namespace GUI.MAT.TimeManagementControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using MTS;
    using DayOfWeek = MTS.DayOfWeek;

    /// <summary>
    /// Контрол для создания или обновления временного правила.
    /// </summary>
    public class TimeRuleEditor : ADControl
    {
        private System.ComponentModel.IContainer components;
        private LabelControl lbName;
        private LabelControl labelControl2;
        private LabelControl labelControl3;
        private TimeSpanEdit tsFrom;
        private TimeSpanEdit tsTo;
        private CheckEdit ceMo;
        private CheckEdit ceTu;
        private CheckEdit ceWe;
        private CheckEdit ceTh;
        private CheckEdit ceFr;
        private CheckEdit ceSa;
        private CheckEdit ceSu;
        private TextEdit teName;

        private Guid id = Guid.NewGuid();

        /// <summary>
        /// Конструктор.
        /// </summary>
        public TimeRuleEditor()
        {
            // Must come before the Tag assignments, since it creates the day boxes they set.
            this.InitializeComponent();

            // The Tag marks a box as a day box. The constructor and GetWorkPeriod map only
            // CheckEdits whose Tag is a DayOfWeek to flag bits.
            this.ceMo.Tag = DayOfWeek.Monday;
            this.ceTu.Tag = DayOfWeek.Tuesday;
            this.ceWe.Tag = DayOfWeek.Wednesday;
            this.ceTh.Tag = DayOfWeek.Thursday;
            this.ceFr.Tag = DayOfWeek.Friday;
            this.ceSa.Tag = DayOfWeek.Saturday;
            this.ceSu.Tag = DayOfWeek.Sunday;

            this.Load += this.TimeRuleEditor_Load;
        }

        private void TimeRuleEditor_Load(object sender, EventArgs e)
        {
            // Sends the state again once the control loads, because checkbox changes made in the
            // constructor fire before any OkEnableChanged subscriber can exist.
            this.SendUpdateEnabled();
        }

        /// <summary>
        /// Устанавливается, когда значение для кнопки ОК изменилось.
        /// </summary>
        public event Action<bool> OkEnableChanged;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="workPeriod">Период работы.</param>
        public TimeRuleEditor(TimeManagementWorkPeriod workPeriod)
            : this()
        {
            this.teName.Text = workPeriod.TimeManagementRuleName;
            this.tsFrom.TimeSpan = workPeriod.TimeFrom;
            this.tsTo.TimeSpan = workPeriod.TimeTo;

            // Only direct children of this control are scanned. For a period of Monday|Friday, the
            // Monday box gives (Monday|Friday)&Monday == Monday and is ticked, while the Tuesday
            // box gives zero and stays cleared.
            foreach (var ceDay in this.Controls.OfType<CheckEdit>())
            {
                if (ceDay.Tag is DayOfWeek)
                {
                    DayOfWeek day = (DayOfWeek)ceDay.Tag;

                    // Cleared first because the designer starts every day box ticked.
                    ceDay.Checked = false;
                    // DayOfWeek is a bit set, and a box is ticked only when every bit of its day
                    // is present.
                    if ((workPeriod.DayOfWeek & day) == day)
                    {
                        ceDay.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Оповестить о событии.
        /// </summary>
        private void SendUpdateEnabled()
        {
            // OK is allowed only with a non-blank name and at least one ticked box.
            bool OK_Enabled = true;

            if (string.IsNullOrWhiteSpace(this.teName.Text))
            {
                OK_Enabled = false;
            }

            // Every CheckEdit in Controls is a day box, so this asks whether any weekday is
            // ticked. An empty name with Monday ticked still reports false.
            if (!this.Controls.OfType<CheckEdit>().Any(c => c.Checked))
            {
                OK_Enabled = false;
            }

            // With no subscriber the result is dropped, which is why the Load handler sends it
            // again.
            this.OkEnableChanged?.Invoke(OK_Enabled);
        }

        /// <summary>
        /// Возвращает период работы.
        /// </summary>
        /// <returns>Период работы. .</returns>
        public TimeManagementWorkPeriod GetWorkPeriod()
        {
            // If no box is ticked the result is zero, a period with no days.
            DayOfWeek dayOfWeek = (DayOfWeek)0;
            // For example, with Monday and Wednesday ticked the loop leaves dayOfWeek as
            // Monday|Wednesday. Boxes without a DayOfWeek Tag are ignored.
            foreach (var ceDay in this.Controls.OfType<CheckEdit>())
            {
                if (ceDay.Tag is DayOfWeek)
                {
                    DayOfWeek day = (DayOfWeek)ceDay.Tag;

                    if (ceDay.Checked)
                    {
                        dayOfWeek = dayOfWeek | day;
                    }
                }
            }

            // Both times are taken as edited, and no order between From and To is enforced here.
            return new TimeManagementWorkPeriod(this.teName.Text, dayOfWeek, this.tsFrom.TimeSpan, this.tsTo.TimeSpan);
        }

        /// <summary>
        /// Имя.
        /// </summary>
        private void teName_EditValueChanged(object sender, EventArgs e)
        {
            // Wired to teName.EditValueChanged in InitializeComponent.
            this.SendUpdateEnabled();
        }

        /// <summary>
        /// All seven day boxes share this handler, not just Sunday.
        /// </summary>
        private void ceSu_CheckedChanged(object sender, EventArgs e)
        {
            // The result depends on all boxes, so it does not matter which box fired.
            this.SendUpdateEnabled();
        }

        /// <summary>
        /// Скрывает название.
        /// </summary>
        internal void HideName()
        {
            // Only visibility changes. The name text still takes part in SendUpdateEnabled and
            // GetWorkPeriod.
            this.lbName.Visible = false;
            this.teName.Visible = false;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Every day box starts with EditValue true, and all seven boxes subscribe to one
        /// CheckedChanged handler. The BeginInit and EndInit pairs bracket the property setup of
        /// each editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeRuleEditor));
            this.lbName = new LabelControl();
            this.labelControl2 = new LabelControl();
            this.labelControl3 = new LabelControl();
            this.tsFrom = new TimeSpanEdit();
            this.tsTo = new TimeSpanEdit();
            this.ceMo = new CheckEdit();
            this.ceTu = new CheckEdit();
            this.ceWe = new CheckEdit();
            this.ceTh = new CheckEdit();
            this.ceFr = new CheckEdit();
            this.ceSa = new CheckEdit();
            this.ceSu = new CheckEdit();
            this.teName = new TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.tsFrom.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tsTo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceMo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceTu.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceWe.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceTh.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceFr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSa.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSu.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teName.Properties)).BeginInit();
            this.SuspendLayout();
            //
            // lbName
            //
            this.lbName.Location = new System.Drawing.Point(26, 28);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(48, 13);
            this.lbName.TabIndex = 5;
            this.lbName.Text = "Название";
            //
            // labelControl2
            //
            this.labelControl2.Location = new System.Drawing.Point(36, 64);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(38, 13);
            this.labelControl2.TabIndex = 5;
            this.labelControl2.Text = "Время с";
            //
            // labelControl3
            //
            this.labelControl3.Location = new System.Drawing.Point(202, 64);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(12, 13);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "по";
            //
            // tsFrom
            //
            this.tsFrom.EditValue = TimeSpan.Parse("00:00:00");
            this.tsFrom.Location = new System.Drawing.Point(90, 61);
            this.tsFrom.Name = "tsFrom";
            this.tsFrom.Properties.AllowEditDays = false;
            this.tsFrom.Properties.AllowEditSeconds = false;
            this.tsFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[]
            {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            });
            this.tsFrom.Properties.DisplayFormat.FormatString = "HH:mm";
            this.tsFrom.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.tsFrom.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.tsFrom.Properties.Mask.EditMask = "HH:mm";
            this.tsFrom.Properties.TimeEditStyle = DevExpress.XtraEditors.Repository.TimeEditStyle.SpinButtons;
            this.tsFrom.Properties.TouchUIMaxValue = new DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.tsFrom.Properties.TouchUIMinValue = new DateTime(0L);
            this.tsFrom.Size = new System.Drawing.Size(100, 20);
            this.tsFrom.TabIndex = 1;
            //
            // tsTo
            //
            this.tsTo.EditValue = TimeSpan.Parse("00:00:00");
            this.tsTo.Location = new System.Drawing.Point(224, 61);
            this.tsTo.Name = "tsTo";
            this.tsTo.Properties.AllowEditDays = false;
            this.tsTo.Properties.AllowEditSeconds = false;
            this.tsTo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[]
            {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            });
            this.tsTo.Properties.DisplayFormat.FormatString = "HH:mm";
            this.tsTo.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.tsTo.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.tsTo.Properties.Mask.EditMask = "HH:mm";
            this.tsTo.Properties.TimeEditStyle = DevExpress.XtraEditors.Repository.TimeEditStyle.SpinButtons;
            this.tsTo.Properties.TouchUIMaxValue = new DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.tsTo.Properties.TouchUIMinValue = new DateTime(0L);
            this.tsTo.Size = new System.Drawing.Size(100, 20);
            this.tsTo.TabIndex = 2;
            //
            // ceMo
            //
            this.ceMo.EditValue = true;
            this.ceMo.Location = new System.Drawing.Point(48, 103);
            this.ceMo.Name = "ceMo";
            this.ceMo.Properties.Caption = "Пн";
            this.ceMo.Properties.FullFocusRect = true;
            this.ceMo.Size = new System.Drawing.Size(36, 19);
            this.ceMo.TabIndex = 3;
            this.ceMo.CheckedChanged += new EventHandler(this.ceSu_CheckedChanged);
            //
            // ceTu
            //
            this.ceTu.EditValue = true;
            this.ceTu.Location = new System.Drawing.Point(88, 103);
            this.ceTu.Name = "ceTu";
            this.ceTu.Properties.Caption = "Вт";
            this.ceTu.Properties.FullFocusRect = true;
            this.ceTu.Size = new System.Drawing.Size(36, 19);
            this.ceTu.TabIndex = 4;
            this.ceTu.CheckedChanged += new EventHandler(this.ceSu_CheckedChanged);
            //
            // ceWe
            //
            this.ceWe.EditValue = true;
            this.ceWe.Location = new System.Drawing.Point(128, 103);
            this.ceWe.Name = "ceWe";
            this.ceWe.Properties.Caption = "Ср";
            this.ceWe.Properties.FullFocusRect = true;
            this.ceWe.Size = new System.Drawing.Size(36, 19);
            this.ceWe.TabIndex = 5;
            this.ceWe.CheckedChanged += new EventHandler(this.ceSu_CheckedChanged);
            //
            // ceTh
            //
            this.ceTh.EditValue = true;
            this.ceTh.Location = new System.Drawing.Point(168, 103);
            this.ceTh.Name = "ceTh";
            this.ceTh.Properties.Caption = "Чт";
            this.ceTh.Properties.FullFocusRect = true;
            this.ceTh.Size = new System.Drawing.Size(36, 19);
            this.ceTh.TabIndex = 6;
            this.ceTh.CheckedChanged += new EventHandler(this.ceSu_CheckedChanged);
            //
            // ceFr
            //
            this.ceFr.EditValue = true;
            this.ceFr.Location = new System.Drawing.Point(208, 103);
            this.ceFr.Name = "ceFr";
            this.ceFr.Properties.Caption = "Пт";
            this.ceFr.Properties.FullFocusRect = true;
            this.ceFr.Size = new System.Drawing.Size(36, 19);
            this.ceFr.TabIndex = 7;
            this.ceFr.CheckedChanged += new EventHandler(this.ceSu_CheckedChanged);
            //
            // ceSa
            //
            this.ceSa.EditValue = true;
            this.ceSa.Location = new System.Drawing.Point(248, 103);
            this.ceSa.Name = "ceSa";
            this.ceSa.Properties.Caption = "Сб";
            this.ceSa.Properties.FullFocusRect = true;
            this.ceSa.Size = new System.Drawing.Size(36, 19);
            this.ceSa.TabIndex = 8;
            this.ceSa.CheckedChanged += new EventHandler(this.ceSu_CheckedChanged);
            //
            // ceSu
            //
            this.ceSu.EditValue = true;
            this.ceSu.Location = new System.Drawing.Point(288, 103);
            this.ceSu.Name = "ceSu";
            this.ceSu.Properties.Caption = "Вс";
            this.ceSu.Properties.FullFocusRect = true;
            this.ceSu.Size = new System.Drawing.Size(36, 19);
            this.ceSu.TabIndex = 9;
            this.ceSu.CheckedChanged += new EventHandler(this.ceSu_CheckedChanged);
            //
            // teName
            //
            this.teName.Location = new System.Drawing.Point(90, 25);
            this.teName.Name = "teName";
            this.teName.Size = new System.Drawing.Size(234, 20);
            this.teName.TabIndex = 0;
            this.teName.EditValueChanged += new System.EventHandler(this.teName_EditValueChanged);
            //
            // TimeRuleEditor
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.teName);
            this.Controls.Add(this.ceSu);
            this.Controls.Add(this.ceSa);
            this.Controls.Add(this.ceFr);
            this.Controls.Add(this.ceTh);
            this.Controls.Add(this.ceWe);
            this.Controls.Add(this.ceTu);
            this.Controls.Add(this.ceMo);
            this.Controls.Add(this.tsTo);
            this.Controls.Add(this.tsFrom);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.lbName);
            this.InfoPopus = (List<string>)resources.GetObject("$this.InfoPopus");
            this.Name = "TimeRuleEditor";
            this.Size = new System.Drawing.Size(371, 179);
            ((System.ComponentModel.ISupportInitialize)(this.tsFrom.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tsTo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceMo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceTu.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceWe.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceTh.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceFr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSa.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSu.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teName.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
