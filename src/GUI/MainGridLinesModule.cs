/*
 * Lets the user choose visibility and color for the vertical and horizontal lines of the form's
 * main grid view, as one preferences module. LoadSettings copies the current state of the
 * ADGridView into two check boxes and two color editors, and StoreSettings writes that state back.
 * Both methods reach the view through form.control.GridControl.MainView and cast it to ADGridView.
 * GetControl hands this control to a host such as ModularPreferencesTab, which calls LoadSettings
 * when it fills and StoreSettings when it applies.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace GUI
{
    /// <summary>
    /// Глобальный модуль настроек (настройки линий сетки)
    /// </summary>
    public class MainGridLinesModule : XtraUserControl, IPreferencesModule
    {
        #region Designer

        private IContainer components;

        /// <summary>
        /// InitializeComponent adds both color editors to Controls, and WinForms disposes child
        /// controls together with their parent, so they need no separate disposal here.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "VerticalLinesColor")]
        private ExtendedColorEdit VerticalLinesColor;		
        private CheckEdit checkEditShowVertLines;
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "HorizontalLinesColor")]
		protected ExtendedColorEdit HorizontalLinesColor;
		protected CheckEdit checkEditShowHorzLines;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// Specifies whether or not Automatic Dispose pattern should proceed
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Tab indices 10, 20, 30 and 40 give this order: vertical check box, vertical color,
        /// horizontal check box, horizontal color. This matches the two rows at y 8 and y 33.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void InitializeComponent()
        {
            this.checkEditShowHorzLines = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditShowVertLines = new DevExpress.XtraEditors.CheckEdit();
            this.HorizontalLinesColor = new GUI.ExtendedColorEdit();
            this.VerticalLinesColor = new GUI.ExtendedColorEdit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowHorzLines.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowVertLines.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HorizontalLinesColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VerticalLinesColor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkEditShowHorzLines
            // 
            this.checkEditShowHorzLines.Location = new System.Drawing.Point(6, 33);
            this.checkEditShowHorzLines.Name = "checkEditShowHorzLines";
            this.checkEditShowHorzLines.Properties.Caption = "Горизонтальная сетка";
            this.checkEditShowHorzLines.Size = new System.Drawing.Size(142, 19);
            this.checkEditShowHorzLines.TabIndex = 30;
            // 
            // checkEditShowVertLines
            // 
            this.checkEditShowVertLines.Location = new System.Drawing.Point(6, 8);
            this.checkEditShowVertLines.Name = "checkEditShowVertLines";
            this.checkEditShowVertLines.Properties.Caption = "Вертикальная сетка";
            this.checkEditShowVertLines.Size = new System.Drawing.Size(142, 19);
            this.checkEditShowVertLines.TabIndex = 10;
            // 
            // HorizontalLinesColor
            // 
            this.HorizontalLinesColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.HorizontalLinesColor.ControlValue = System.Drawing.Color.Empty;
            this.HorizontalLinesColor.EditValue = System.Drawing.Color.Empty;
            this.HorizontalLinesColor.Location = new System.Drawing.Point(158, 33);
            this.HorizontalLinesColor.Name = "HorizontalLinesColor";
            this.HorizontalLinesColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.HorizontalLinesColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.HorizontalLinesColor.Properties.ShowWebColors = false;
            this.HorizontalLinesColor.Size = new System.Drawing.Size(180, 20);
            this.HorizontalLinesColor.TabIndex = 40;
            // 
            // VerticalLinesColor
            // 
            this.VerticalLinesColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.VerticalLinesColor.ControlValue = System.Drawing.Color.Empty;
            this.VerticalLinesColor.EditValue = System.Drawing.Color.Empty;
            this.VerticalLinesColor.Location = new System.Drawing.Point(158, 8);
            this.VerticalLinesColor.Name = "VerticalLinesColor";
            this.VerticalLinesColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.VerticalLinesColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.VerticalLinesColor.Properties.ShowWebColors = false;
            this.VerticalLinesColor.Size = new System.Drawing.Size(180, 20);
            this.VerticalLinesColor.TabIndex = 20;
            // 
            // MainGridLinesModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.HorizontalLinesColor);
            this.Controls.Add(this.VerticalLinesColor);
            this.Controls.Add(this.checkEditShowHorzLines);
            this.Controls.Add(this.checkEditShowVertLines);
            this.Name = "MainGridLinesModule";
            this.Size = new System.Drawing.Size(350, 60);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowHorzLines.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowVertLines.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HorizontalLinesColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VerticalLinesColor.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Загрузка настроек
        /// </summary>
        /// <param name="form"></param>
        public virtual void LoadSettings(BaseForm form)
        {
            ADControl control = form.control;
            ADGridView GridView = (ADGridView)control.GridControl.MainView;

            // The horizontal state is read from the ADControl's ShowHorizontalLine, while
            // StoreSettings writes the view's ShowHorizontalLine.
            checkEditShowHorzLines.Checked = control.ShowHorizontalLine;
            // Any value other than False counts as shown, so DefaultBoolean.Default leaves the box
            // checked.
            checkEditShowVertLines.Checked = GridView.OptionsView.ShowVerticalLines != DefaultBoolean.False;

            VerticalLinesColor.Color = GridView.Appearance.VertLine.BackColor;
            // Only the RowSeparator color is read back, and StoreSettings writes that same color
            // to both RowSeparator and HorzLine.
            HorizontalLinesColor.Color = GridView.Appearance.RowSeparator.BackColor;            

        }
        
        public MainGridLinesModule()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Сохранение настроек
        /// </summary>
        /// <param name="form"></param>
        public virtual void StoreSettings(BaseForm form)
        {
            ADControl control = form.control;
            ADGridView GridView = (ADGridView)control.GridControl.MainView;

            if (checkEditShowVertLines.Checked)
            {
                GridView.Appearance.VertLine.BackColor = VerticalLinesColor.Color;
                GridView.Appearance.VertLine.Options.UseBackColor = true;
                GridView.OptionsView.ShowVerticalLines = DefaultBoolean.True;
            }
            else
            {
                // BackColor is left unchanged and only UseBackColor is cleared, so the custom
                // color stops applying without being erased.
                GridView.Appearance.VertLine.Options.UseBackColor = false;
                GridView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            }

            if (checkEditShowHorzLines.Checked)
            {
                GridView.Appearance.RowSeparator.BackColor = HorizontalLinesColor.Color;
                GridView.Appearance.RowSeparator.Options.UseBackColor = true;

                GridView.Appearance.HorzLine.BackColor = HorizontalLinesColor.Color;
                GridView.Appearance.HorzLine.Options.UseBackColor = true;

                GridView.ShowHorizontalLine = true;
            }
            else
            {
                GridView.Appearance.HorzLine.Options.UseBackColor = false;
                GridView.Appearance.RowSeparator.Options.UseBackColor = false;

                GridView.ShowHorizontalLine = false;
            }
        }

        public Control GetControl()
        {
            return this;
        }
    }
}
