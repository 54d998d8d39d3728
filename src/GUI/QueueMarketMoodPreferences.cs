/*
 * Edits a QueueControl's buy and sell mood colours, its trade count and its buy-sell ratio
 * interval. The constructor keeps the control, FillParamsFromControl copies its current values
 * into the editors, and Apply writes them back, calling SaveDefaults only when the count or
 * interval changed. LoadSettings and StoreSettings forward to those two methods and ignore the
 * form argument. The seven interval combo items must stay in the same order as both switches that
 * map indexes to milliseconds.
 */
using DevExpress.XtraEditors;

namespace GUI;

/// <summary>
/// Preferences page for a QueueControl. FillParamsFromControl loads the control's current values
/// into the editors, and Apply writes the edited values back.
/// </summary>
public class QueueMarketMoodPreferences : XtraUserControl, ControlPreferencesInterface, IPreferencesModule
{
    private System.ComponentModel.IContainer components;

    private ExtendedColorEdit TradeBuy;

    private LabelControl labelControl33;

    private ExtendedColorEdit TradeSell;

    private LabelControl labelControl31;

    private LabelControl labelControl3;

    private SpinEdit spinEditTradesCount;

    private LabelControl labelControl9;

    private ComboBoxEdit comboBoxBuySellRatioInterval;

    /// <summary>
    /// Set once in the constructor and dereferenced without a check by Apply and
    /// FillParamsFromControl, so it must not be null when either runs.
    /// </summary>
    private QueueControl QueueControl;

    public QueueMarketMoodPreferences(QueueControl queueControl)
    {
        QueueControl = queueControl;
        InitializeComponent();
    }

    public void Apply()
    {
        // Colours are applied every time. Only a change to the trade count or the interval
        // triggers SaveDefaults below, so a colour change alone is not saved as a default.
        QueueControl.MoodBuy = TradeBuy.Color;
        QueueControl.MoodSell = TradeSell.Color;

        // Collects both change checks, so one Apply calls SaveDefaults at most once even when both
        // the count and the interval changed.
        var shouldSaveDefaults = false;
        // The spin edit only allows whole numbers from 1 to 2,000,000,000, so the cast to int
        // cannot overflow.
        if (QueueControl.TradesCount != (int)spinEditTradesCount.Value)
        {
            QueueControl.TradesCount = (int)spinEditTradesCount.Value;
            shouldSaveDefaults = true;
        }

        // The interval is in milliseconds. 30 s is also the result when SelectedIndex is -1 or
        // beyond the list. Cases must follow the order of the combo items, e.g. index 3 ("5 сек")
        // gives 5000.
        var interval = 30 * 1000;

        switch (comboBoxBuySellRatioInterval.SelectedIndex)
        {
            case 0:
                interval = 1 * 1000;
                break;
            case 1:
                interval = 2 * 1000;
                break;
            case 2:
                interval = 3 * 1000;
                break;
            case 3:
                interval = 5 * 1000;
                break;
            case 4:
                interval = 10 * 1000;
                break;
            case 5:
                interval = 20 * 1000;
                break;
            case 6:
                interval = 30 * 1000;
                break;
        }

        // Comparing before assigning means choosing the interval that is already set, for example
        // 30 s over a stored 30000, neither writes the value nor marks defaults for saving.
        if (QueueControl.BuySellRatioInterval != interval)
        {
            QueueControl.BuySellRatioInterval = interval;
            shouldSaveDefaults = true;
        }

        if (shouldSaveDefaults)
        {
            QueueControl.SaveDefaults();
        }
    }

    public void FillParamsFromControl()
    {
        TradeBuy.Color = QueueControl.MoodBuy;
        TradeSell.Color = QueueControl.MoodSell;

        // Shows the control's count as-is. The spin limits from InitializeComponent apply to what
        // the user can enter.
        spinEditTradesCount.Value = QueueControl.TradesCount;

        // Reverse of the mapping in Apply. A stored interval not in the list, e.g. 15000, shows as
        // 30 s, and the next Apply then stores 30000 and saves defaults.
        var intervalIndex = 6;

        switch (QueueControl.BuySellRatioInterval)
        {
            case 1 * 1000:
                intervalIndex = 0;
                break;
            case 2 * 1000:
                intervalIndex = 1;
                break;
            case 3 * 1000:
                intervalIndex = 2;
                break;
            case 5 * 1000:
                intervalIndex = 3;
                break;
            case 10 * 1000:
                intervalIndex = 4;
                break;
            case 20 * 1000:
                intervalIndex = 5;
                break;
            case 30 * 1000:
                intervalIndex = 6;
                break;
        }

        // intervalIndex is always between 0 and 6 here, so the combo always ends up with one of
        // its seven items selected.
        comboBoxBuySellRatioInterval.SelectedIndex = intervalIndex;
    }

    public void LoadSettings(BaseForm form)
    {
        // Loading preferences only reads from QueueControl; nothing on the form is used.
        FillParamsFromControl();
    }

    public void StoreSettings(BaseForm form)
    {
        // Storing preferences is the same as Apply, so the SaveDefaults rule there holds here too.
        Apply();
    }

    public System.Windows.Forms.Control GetControl()
    {
        // The page itself is what a host shows, since all editors are its child controls.
        return this;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // The container is disposed only on the managed path, when disposing is true.
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.labelControl33 = new DevExpress.XtraEditors.LabelControl();
        this.labelControl31 = new DevExpress.XtraEditors.LabelControl();
        this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
        this.spinEditTradesCount = new DevExpress.XtraEditors.SpinEdit();
        this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
        this.comboBoxBuySellRatioInterval = new DevExpress.XtraEditors.ComboBoxEdit();
        this.TradeSell = new ExtendedColorEdit();
        this.TradeBuy = new ExtendedColorEdit();
        ((System.ComponentModel.ISupportInitialize)this.spinEditTradesCount.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.comboBoxBuySellRatioInterval.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.TradeSell.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.TradeBuy.Properties).BeginInit();
        this.SuspendLayout();
        // 
        // labelControl33
        // 
        this.labelControl33.Location = new System.Drawing.Point(7, 16);
        this.labelControl33.Name = "labelControl33";
        this.labelControl33.Size = new System.Drawing.Size(43, 13);
        this.labelControl33.TabIndex = 0;
        this.labelControl33.Text = "Покупка";
        // 
        // labelControl31
        // 
        this.labelControl31.Location = new System.Drawing.Point(7, 42);
        this.labelControl31.Name = "labelControl31";
        this.labelControl31.Size = new System.Drawing.Size(46, 13);
        this.labelControl31.TabIndex = 2;
        this.labelControl31.Text = "Продажа";
        // 
        // labelControl3
        // 
        this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
        this.labelControl3.Location = new System.Drawing.Point(7, 77);
        this.labelControl3.Name = "labelControl3";
        this.labelControl3.Size = new System.Drawing.Size(111, 16);
        this.labelControl3.TabIndex = 4;
        this.labelControl3.Text = "Объем бара (макс)";
        // 
        // spinEditTradesCount
        // 
        this.spinEditTradesCount.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
        this.spinEditTradesCount.Location = new System.Drawing.Point(158, 76);
        this.spinEditTradesCount.Name = "spinEditTradesCount";
        this.spinEditTradesCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton()});
        this.spinEditTradesCount.Properties.EditFormat.FormatString = "d";
        this.spinEditTradesCount.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
        this.spinEditTradesCount.Properties.Mask.EditMask = "d";
        this.spinEditTradesCount.Properties.MaxValue = new decimal(new int[] {
        2000000000,
        0,
        0,
        0});
        this.spinEditTradesCount.Properties.MinValue = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.spinEditTradesCount.Size = new System.Drawing.Size(60, 20);
        this.spinEditTradesCount.TabIndex = 5;
        // 
        // labelControl9
        // 
        this.labelControl9.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
        this.labelControl9.Location = new System.Drawing.Point(7, 103);
        this.labelControl9.Name = "labelControl9";
        this.labelControl9.Size = new System.Drawing.Size(69, 16);
        this.labelControl9.TabIndex = 6;
        this.labelControl9.Text = "Таймфрейм";
        // 
        // comboBoxBuySellRatioInterval
        // 
        this.comboBoxBuySellRatioInterval.EditValue = "1 сек";
        this.comboBoxBuySellRatioInterval.Location = new System.Drawing.Point(158, 102);
        this.comboBoxBuySellRatioInterval.Name = "comboBoxBuySellRatioInterval";
        this.comboBoxBuySellRatioInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.comboBoxBuySellRatioInterval.Properties.Items.AddRange(new object[] {
        "1 сек",
        "2 сек",
        "3 сек",
        "5 сек",
        "10 сек",
        "20 сек",
        "30 сек"});
        this.comboBoxBuySellRatioInterval.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        this.comboBoxBuySellRatioInterval.Size = new System.Drawing.Size(60, 20);
        this.comboBoxBuySellRatioInterval.TabIndex = 7;
        this.comboBoxBuySellRatioInterval.ToolTip = "Размер шрифта";
        // 
        // TradeSell
        // 
        this.TradeSell.ControlValue = System.Drawing.Color.Empty;
        this.TradeSell.EditValue = System.Drawing.Color.Empty;
        this.TradeSell.Location = new System.Drawing.Point(158, 39);
        this.TradeSell.Name = "TradeSell";
        this.TradeSell.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.TradeSell.Properties.NullValuePrompt = "по умолчанию";
        this.TradeSell.Properties.NullValuePromptShowForEmptyValue = true;
        this.TradeSell.Size = new System.Drawing.Size(180, 20);
        this.TradeSell.TabIndex = 3;
        // 
        // TradeBuy
        // 
        this.TradeBuy.ControlValue = System.Drawing.Color.Empty;
        this.TradeBuy.EditValue = System.Drawing.Color.Empty;
        this.TradeBuy.Location = new System.Drawing.Point(158, 13);
        this.TradeBuy.Name = "TradeBuy";
        this.TradeBuy.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.TradeBuy.Properties.NullValuePrompt = "по умолчанию";
        this.TradeBuy.Properties.NullValuePromptShowForEmptyValue = true;
        this.TradeBuy.Size = new System.Drawing.Size(180, 20);
        this.TradeBuy.TabIndex = 1;
        // 
        // QueueMarketMoodPreferences
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.labelControl9);
        this.Controls.Add(this.comboBoxBuySellRatioInterval);
        this.Controls.Add(this.labelControl3);
        this.Controls.Add(this.spinEditTradesCount);
        this.Controls.Add(this.TradeSell);
        this.Controls.Add(this.labelControl31);
        this.Controls.Add(this.TradeBuy);
        this.Controls.Add(this.labelControl33);
        this.Name = "QueueMarketMoodPreferences";
        this.Size = new System.Drawing.Size(350, 129);
        ((System.ComponentModel.ISupportInitialize)this.spinEditTradesCount.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.comboBoxBuySellRatioInterval.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.TradeSell.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.TradeBuy.Properties).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }


    #endregion
}
