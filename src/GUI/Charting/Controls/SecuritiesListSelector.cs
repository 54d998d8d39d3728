/*
 * Edits a list of AdsSecurity objects that is shared with the caller, showing each one as a tree
 * node tagged with its security. Init fills the tree from the caller's list and must run first,
 * because GetSelectedValue, the remove button and Add all use that list. Removing and adding
 * update the tree and the list together. GetSelectedValue builds its text from the list, not from
 * the tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using TA;
using TA.Script;

namespace GUI.Charting.Controls
{
    /// <summary>
    /// Edits a list of instruments. The result is their codes joined with ';'.
    /// </summary>
    public class SecuritiesListSelector : XtraUserControl, IEditorForm
    {
        #region Conponent Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private DevExpress.XtraTreeList.TreeList tlSecurities;
        private DevExpress.XtraTreeList.Columns.TreeListColumn cellName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn cellControl;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beRemove;
        private SimpleButton sbAdd;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecuritiesListSelector));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject23 = new DevExpress.Utils.SerializableAppearanceObject();
            this.tlSecurities = new DevExpress.XtraTreeList.TreeList();
            this.cellName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.cellControl = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.beRemove = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.sbAdd = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.tlSecurities)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beRemove)).BeginInit();
            this.SuspendLayout();
            // 
            // tlSecurities
            // 
            this.tlSecurities.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.cellName,
            this.cellControl});
            this.tlSecurities.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlSecurities.Location = new System.Drawing.Point(0, 0);
            this.tlSecurities.Name = "tlSecurities";
            this.tlSecurities.BeginUnboundLoad();
            this.tlSecurities.AppendNode(new object[] {
            "GAZP.MICEX",
            "1"}, -1);
            this.tlSecurities.AppendNode(new object[] {
            "LKOH.MICEX",
            "2"}, -1);
            this.tlSecurities.EndUnboundLoad();
            this.tlSecurities.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.tlSecurities.OptionsView.ShowColumns = false;
            this.tlSecurities.OptionsView.ShowFocusedFrame = false;
            this.tlSecurities.OptionsView.ShowHorzLines = false;
            this.tlSecurities.OptionsView.ShowRoot = false;
            this.tlSecurities.OptionsView.ShowVertLines = false;
            this.tlSecurities.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.beRemove});
            this.tlSecurities.Size = new System.Drawing.Size(268, 128);
            this.tlSecurities.TabIndex = 0;
            // 
            // cellName
            // 
            this.cellName.Caption = "Инструмент";
            this.cellName.FieldName = "Инструмент";
            this.cellName.Name = "cellName";
            this.cellName.OptionsColumn.AllowSort = false;
            this.cellName.Visible = true;
            this.cellName.VisibleIndex = 0;
            this.cellName.Width = 150;
            // 
            // cellControl
            // 
            this.cellControl.Caption = "Управление";
            this.cellControl.ColumnEdit = this.beRemove;
            this.cellControl.FieldName = "Управление";
            this.cellControl.Name = "cellControl";
            this.cellControl.OptionsColumn.AllowSize = false;
            this.cellControl.OptionsColumn.AllowSort = false;
            this.cellControl.OptionsColumn.FixedWidth = true;
            this.cellControl.Visible = true;
            this.cellControl.VisibleIndex = 1;
            this.cellControl.Width = 20;
            // 
            // beRemove
            // 
            this.beRemove.AutoHeight = false;
            this.beRemove.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("beRemove.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject23, "", null, null, true)});
            this.beRemove.Name = "beRemove";
            this.beRemove.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.beRemove.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.beRemove_ButtonClick);
            // 
            // sbAdd
            // 
            this.sbAdd.Location = new System.Drawing.Point(187, 134);
            this.sbAdd.Name = "sbAdd";
            this.sbAdd.Size = new System.Drawing.Size(75, 23);
            this.sbAdd.TabIndex = 1;
            this.sbAdd.Text = "Добавить...";
            this.sbAdd.Click += new System.EventHandler(this.sbAdd_Click);
            // 
            // SecuritiesListSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sbAdd);
            this.Controls.Add(this.tlSecurities);
            this.Name = "SecuritiesListSelector";
            this.Size = new System.Drawing.Size(268, 165);
            ((System.ComponentModel.ISupportInitialize)(this.tlSecurities)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beRemove)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The caller's list, assigned in Init; null until Init runs.
        /// </summary>
        List<AdsSecurity> securities;

        public SecuritiesListSelector()
        {
            InitializeComponent();
        }

        public void Init(params object[] args)
        {
            // args[0] must be a List<AdsSecurity>. It is kept by reference, so adds and removes
            // here change the caller's list.
            securities = args[0] as List<AdsSecurity>;
            // Clears the designer's sample rows before filling.
            tlSecurities.Nodes.Clear();
            // A null args[0], or one of another type, leaves securities null and this loop throws.
            foreach(AdsSecurity sec in securities)
            {
                // Only the code is given, so it fills the name column; the control column shows
                // beRemove's button with its text editor hidden.
                var node = tlSecurities.Nodes.Add(new object[] { sec.SecurityCode });
                // Tag links each node to its security so removal can update the list.
                node.Tag = sec;
            }
        }

        public object GetSelectedValue()
        {
            string result = "";
            // Walks the list rather than the tree, so codes come out in list order: Init's order
            // first, then Add order.
            foreach (AdsSecurity sec in securities)
            {
                // For GAZP and LKOH the result is "GAZP;LKOH". An empty list gives "".
                if (result != "") result += ";" + sec.SecurityCode; else result += sec.SecurityCode;
            }
            return result;
        }

        public DialogResult DoShowDialog()
        {
            // Never shows a dialog and always answers Cancel.
            return DialogResult.Cancel;
        }

        private EventHandler readyToClose;

        public EventHandler ReadyToClose
        {
            get { return readyToClose; }
            set { readyToClose = value; }
        }

        private void beRemove_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Removes the first selected node and its security together, keeping tree and list in
            // step.
            if (tlSecurities.Selection.Count > 0)
            {
                var node = tlSecurities.Selection[0];
                tlSecurities.Nodes.Remove(node);
                // The removed node's Tag gives the security to drop; a null Tag removes nothing
                // from the list.
                securities.Remove(node.Tag as AdsSecurity);
            }
        }

        private void sbAdd_Click(object sender, EventArgs e)
        {
            // A null result adds nothing.
            var f = InstrumentsControl.SelectSingleSymbol(null, null);
            if (f != null)
            {
                // Each chosen id becomes both a node and a list entry. Duplicates are not checked.
                foreach (var sid in f.PapersList)
                {
                    AdsSecurity sec = new AdsSecurity(sid);
                    var node = tlSecurities.Nodes.Add(new object[] { sec.SecurityCode });
                    securities.Add(sec);
                    node.Tag = sec;
                }
            }
        }

    }
}
