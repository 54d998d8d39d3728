/*
 * Hosts a settings dialog for one window: the section captions from GetTreeListItems fill the tree
 * on the left, derived dialogs react to the tree's events and put editors in PanelMain, and Apply
 * pushes the edits to the window. StoreFormSettings snapshots the window's template and the saved
 * templates and arms a cancel flag. OK applies and disarms it, while any other close with the flag
 * armed copies both snapshots back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using SELRABEX.Common.Helpers;

namespace GUI
{
    /// <summary>
    /// Base of a window's settings dialog (ChartFormPreferences): the sections (GetTreeListItems)
    /// are listed on the left, the focused section's editors fill PanelMain on the right, and OK,
    /// Apply and Cancel sit at the bottom. OK and Apply apply the section; the dialog closed any
    /// other way than by OK puts the window's settings back as StoreFormSettings found them.
    /// </summary>
    public class FormPreferences : XtraForm
    {
        protected PanelControl PanelBack;
        protected PanelControl PanelBase;
        protected PanelControl PanelMain;
        protected PanelControl panelButtons;
        protected TreeList treeListObjects;
        protected DropDownButton dropDownButtonOK;
        protected SimpleButton simpleButtonApply;
        protected SimpleButton simpleButtonCancel;
        protected PopupMenu popupMenu1;

        /// <summary>
        /// The form of the window being edited (ActiveControl's form).
        /// </summary>
        protected BaseForm parentForm;

        private ADControl _activeControl;
        private Templates _formTemplate;
        private Templates _configTemplate;
        private bool _needCancel;

        public FormPreferences()
        {
            InitializeComponent();
            // GetTreeListItems is virtual and called from this constructor, so an override runs
            // before the derived class's constructor body and cannot rely on fields that body
            // sets.
            foreach (var item in GetTreeListItems())
                treeListObjects.AppendNode(new object[] { item }, null);
        }

        /// <summary>
        /// The window the dialog edits; its form becomes parentForm.
        /// </summary>
        public new ADControl ActiveControl
        {
            get { return _activeControl; }
            set
            {
                _activeControl = value;
                // A null control clears parentForm, which then skips the window snapshot and its
                // restore.
                parentForm = value == null ? null : value.BaseForm;
            }
        }

        /// <summary>
        /// The captions of the sections, in the order of their indices.
        /// </summary>
        protected virtual List<string> GetTreeListItems()
        {
            return new List<string>();
        }

        protected virtual void treeListObjects_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
        }

        protected virtual void treeListObjects_Click(object sender, EventArgs e)
        {
        }

        protected virtual void treeListObjects_ColumnButtonClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies the focused section's edits to the window.
        /// </summary>
        protected virtual void Apply()
        {
        }

        /// <summary>
        /// Takes a copy of the edited window's settings and of the saved templates, which a
        /// dialog closed without OK puts back.
        /// </summary>
        protected void StoreFormSettings()
        {
            // Must run before the user edits anything; without it _needCancel stays false and
            // closing restores nothing.
            _needCancel = true;
            _formTemplate = null;
            if (parentForm != null)
            {
                _formTemplate = new Templates(new XmlConfig());
                _formTemplate.SaveTemplate(parentForm);
            }
            _configTemplate = new Templates(new XmlConfig());
            // The saved templates are copied as well, so a cancelled dialog also undoes changes
            // made to them.
            Config.Instance.Templates.CopyTo(_configTemplate.Config);
        }

        private void dropDownButtonOK_Click(object sender, EventArgs e)
        {
            Apply();
            // Cleared only after Apply, so OK keeps the edits; Apply alone leaves the flag set,
            // and a later Cancel still reverts what it applied.
            _needCancel = false;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void simpleButtonApply_Click(object sender, EventArgs e)
        {
            Apply();
        }

        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            // Cancel needs no restore code of its own: closing reaches FormPreferences_FormClosed.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void FormPreferences_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!_needCancel)
                return;
            // Reset before restoring, so the restore runs once per StoreFormSettings.
            _needCancel = false;
            try
            {
                if (_configTemplate != null)
                    _configTemplate.CopyTo(Config.Instance.Templates.Config);
                // A window closed meanwhile is skipped; RefreshControl redraws the restored one.
                if (_formTemplate != null && parentForm != null && !parentForm.IsDisposed)
                {
                    _formTemplate.ApplyTemplate(parentForm, false);
                    parentForm.control.RefreshControl();
                }
            }
            catch (Exception ex)
            {
                // A failing restore is logged and swallowed, since the dialog is already closed.
                LogFileManager.AddError("FormPreferences cancel", ex, "error");
            }
        }

        private void InitializeComponent()
        {
            PanelBack = new PanelControl();
            PanelBase = new PanelControl();
            PanelMain = new PanelControl();
            panelButtons = new PanelControl();
            treeListObjects = new TreeList();
            dropDownButtonOK = new DropDownButton();
            simpleButtonApply = new SimpleButton();
            simpleButtonCancel = new SimpleButton();
            popupMenu1 = new PopupMenu();
            PanelBack.SuspendLayout();
            SuspendLayout();
            // 
            // treeListObjects
            // 
            treeListObjects.Dock = DockStyle.Left;
            treeListObjects.Name = "treeListObjects";
            treeListObjects.Width = 160;
            treeListObjects.FocusedNodeChanged += treeListObjects_FocusedNodeChanged;
            treeListObjects.Click += treeListObjects_Click;
            // 
            // PanelMain
            // 
            PanelMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            PanelMain.Dock = DockStyle.Fill;
            PanelMain.Name = "PanelMain";
            // 
            // PanelBase
            // 
            PanelBase.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            PanelBase.Controls.Add(PanelMain);
            PanelBase.Location = new Point(160, 0);
            PanelBase.Name = "PanelBase";
            PanelBase.Size = new Size(440, 420);
            // 
            // dropDownButtonOK
            // 
            dropDownButtonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            dropDownButtonOK.DropDownControl = popupMenu1;
            dropDownButtonOK.Location = new Point(357, 6);
            dropDownButtonOK.Name = "dropDownButtonOK";
            dropDownButtonOK.Size = new Size(75, 23);
            dropDownButtonOK.Text = "OK";
            dropDownButtonOK.Click += dropDownButtonOK_Click;
            // 
            // simpleButtonApply
            // 
            simpleButtonApply.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            simpleButtonApply.Location = new Point(438, 6);
            simpleButtonApply.Name = "simpleButtonApply";
            simpleButtonApply.Size = new Size(75, 23);
            simpleButtonApply.Text = "Применить";
            simpleButtonApply.Click += simpleButtonApply_Click;
            // 
            // simpleButtonCancel
            // 
            simpleButtonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            simpleButtonCancel.DialogResult = DialogResult.Cancel;
            simpleButtonCancel.Location = new Point(519, 6);
            simpleButtonCancel.Name = "simpleButtonCancel";
            simpleButtonCancel.Size = new Size(75, 23);
            simpleButtonCancel.Text = "Отмена";
            simpleButtonCancel.Click += simpleButtonCancel_Click;
            // 
            // panelButtons
            // 
            panelButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            panelButtons.Size = new Size(600, 35);
            panelButtons.Controls.Add(dropDownButtonOK);
            panelButtons.Controls.Add(simpleButtonApply);
            panelButtons.Controls.Add(simpleButtonCancel);
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Height = 35;
            panelButtons.Name = "panelButtons";
            // 
            // PanelBack
            // 
            PanelBack.Controls.Add(PanelBase);
            PanelBack.Controls.Add(treeListObjects);
            PanelBack.Controls.Add(panelButtons);
            PanelBack.Dock = DockStyle.Fill;
            PanelBack.Name = "PanelBack";
            // 
            // FormPreferences
            // 
            AcceptButton = dropDownButtonOK;
            CancelButton = simpleButtonCancel;
            ClientSize = new Size(600, 455);
            Controls.Add(PanelBack);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "FormPreferences";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Настройки";
            FormClosed += FormPreferences_FormClosed;
            PanelBack.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
