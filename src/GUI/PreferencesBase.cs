/*
 * Base class for a preferences tab that applies each edit to the grid as soon as it happens.
 * FillParams records the parent form and resolves its ADControl and grid view. It then lets a
 * subclass load values while FillingParams blocks any reaction to them. SubscribeEvents walks the
 * control tree and hooks the editors, so that any change calls Apply, refreshes the grid view and
 * raises SomethingChanged. UnSubscribeEvents, which Dispose also calls, removes those handlers.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
    public class PreferencesBase : DevExpress.XtraEditors.XtraUserControl
    {
        public bool FillingParams = false;
        protected ADControl Control;
        protected ADGridView GridView;
        protected BaseForm parentForm;
        private System.ComponentModel.IContainer components;
        public event System.EventHandler SomethingChanged;
        protected PreferencesBase()
        {
            this.InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnSubscribeEvents();
                Control = null;
                GridView = null;
                parentForm = null;
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        //Подписка на события, если вдруг её нет

        public void SubscribeEvents()
        {
            SubscribeEvents(this);
        }
        public void UnSubscribeEvents()
        {
            UnSubscribeEvents(this);
        }

        protected void SubscribeEvents(Control control)
        {
            if (control is DevExpress.XtraEditors.BaseEdit)
            {
                //Приведение через as: https://msdn.microsoft.com/ru-ru/library/cscsdfbt(v=vs.100).aspx
                (control as DevExpress.XtraEditors.BaseEdit).EditValueChanged += new System.EventHandler(this.GridFormPreferences_EditorValueChanged);
            }
            if (control is DevExpress.XtraEditors.TextEdit)
            {
                //Отложенное применение параметров для определённых EditorView 
                (control as DevExpress.XtraEditors.TextEdit).Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
                (control as DevExpress.XtraEditors.TextEdit).Properties.EditValueChangedDelay = 500;
            }
            if (control is DevExpress.XtraEditors.CheckButton)
            {
                (control as DevExpress.XtraEditors.CheckButton).CheckedChanged += new System.EventHandler(this.GridFormPreferences_EditorValueChanged);
            }

            // The recursion reaches editors nested inside panels or group controls at any depth.
            foreach (Control child in control.Controls)
            {
                SubscribeEvents(child);
            }
        }

        protected void UnSubscribeEvents(Control control)
        {
            if (control is DevExpress.XtraEditors.BaseEdit)
            {
                (control as DevExpress.XtraEditors.BaseEdit).EditValueChanged -= new System.EventHandler(this.GridFormPreferences_EditorValueChanged);
            }
            if (control is DevExpress.XtraEditors.CheckButton)
            {
                (control as DevExpress.XtraEditors.CheckButton).CheckedChanged -= new System.EventHandler(this.GridFormPreferences_EditorValueChanged);
            }

            foreach (Control child in control.Controls)
            {
                UnSubscribeEvents(child);
            }
        }

        private void GridFormPreferences_EditorValueChanged(object sender, System.EventArgs e)
        {
            this.ApplyInternal(true);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Проверить аргументы или открытые методы",
            Justification = "<Ожидание>")]
        private void ApplyInternal(bool preApply)
        {
            // Setting values while FillParams loads the editors raises change events, and this
            // flag keeps those values from being applied back.
            if (FillingParams) return;

            Apply(true);
            // GridView is null for windows without a grid, so the refresh is skipped there.
            if (GridView != null) ((DevExpress.XtraGrid.Views.Base.BaseView)GridView).RefreshData();

            // Вызов события об изменении какого-либо параметра на табе Таблица - Параметры
            if (SomethingChanged != null) SomethingChanged(this, null);
        }

        protected virtual void Apply(bool preApply)
        {

        }

        public virtual void FinalApply()
        {

        }


        protected Font GetFont(ComboBoxEdit Size, CheckButton Bold, CheckButton Italic)
        {
            // int.Parse throws FormatException on text that is not a whole number; the text "10"
            // gives a size of 10f.
            var fontSize = int.Parse(Size.Text);
            var style = FontStyle.Regular;
            if (Bold.Checked) style |= FontStyle.Bold;
            if (Italic.Checked) style |= FontStyle.Italic;
            return new Font(Control.MainFont, (float)fontSize, style);
        }

        public void FillParams(BaseForm form)
        {
            // If FillControl or FillParamsInternal throws, FillingParams stays true and later
            // edits are ignored.
            FillingParams = true;
            parentForm = form;

            // FillControl runs first so that Control and GridView are set before a subclass reads
            // them.
            FillControl();
            FillParamsInternal();

            FillingParams = false;
        }

        protected virtual void FillControl()
        {
            Control = parentForm.control;
            // a window without a grid (the optimization report) has its modules' pages only
            GridView = (ADGridView)Control.GridControl?.MainView;
        }

        protected virtual void FillParamsInternal()
        {

        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
