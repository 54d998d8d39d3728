namespace GUI
{
    partial class TorlafenListItem
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {            
            this.group = new DevExpress.XtraEditors.GroupControl();
            this.containerPanel = new DevExpress.XtraEditors.PanelControl();
            this.TopPanel = new DevExpress.XtraEditors.PanelControl();
            this.sbAdd = new GUI.ButtonPicture();
            this.caption = new DevExpress.XtraEditors.LabelControl();
            this.checkEdit = new DevExpress.XtraEditors.CheckEdit();
            this.sbDel = new GUI.ButtonPicture();
            this.sbExpand = new GUI.ButtonPicture();
            ((System.ComponentModel.ISupportInitialize)(this.group)).BeginInit();
            this.group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.containerPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TopPanel)).BeginInit();
            this.TopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // group
            // 
            this.group.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.group.Controls.Add(this.containerPanel);
            this.group.Controls.Add(this.TopPanel);
            this.group.Dock = System.Windows.Forms.DockStyle.Fill;
            this.group.Location = new System.Drawing.Point(0, 0);
            this.group.Name = "group";
            this.group.ShowCaption = false;
            this.group.Size = new System.Drawing.Size(268, 274);
            this.group.TabIndex = 0;
            this.group.Text = "groupControl1";
            // 
            // containerPanel
            // 
            this.containerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.containerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.containerPanel.Location = new System.Drawing.Point(0, 23);
            this.containerPanel.Name = "containerPanel";
            this.containerPanel.Size = new System.Drawing.Size(268, 251);
            this.containerPanel.TabIndex = 0;
            // 
            // TopPanel
            // 
            this.TopPanel.Controls.Add(this.sbAdd);
            this.TopPanel.Controls.Add(this.caption);
            this.TopPanel.Controls.Add(this.checkEdit);
            this.TopPanel.Controls.Add(this.sbDel);
            this.TopPanel.Controls.Add(this.sbExpand);
            this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanel.Location = new System.Drawing.Point(0, 0);
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Size = new System.Drawing.Size(268, 23);
            this.TopPanel.TabIndex = 1;
            this.TopPanel.Click += new System.EventHandler(this.TopPanel_Click);
            // 
            // sbAdd
            // 
            this.sbAdd.BackColor = System.Drawing.Color.Transparent;
            this.sbAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.sbAdd.Dock = System.Windows.Forms.DockStyle.Right;
            this.sbAdd.FlatAppearance.BorderSize = 0;
            this.sbAdd.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.sbAdd.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.sbAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sbAdd.Location = new System.Drawing.Point(216, 2);
            this.sbAdd.Margin = new System.Windows.Forms.Padding(3, 3, 30, 3);
            this.sbAdd.Name = "sbAdd";
            this.sbAdd.Size = new System.Drawing.Size(25, 19);
            this.sbAdd.TabIndex = 6;
            this.sbAdd.UseVisualStyleBackColor = false;
            this.sbAdd.Visible = false;
            this.sbAdd.Click += new System.EventHandler(this.sbAdd_Click);
            // 
            // caption
            // 
            this.caption.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.caption.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.caption.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.caption.Dock = System.Windows.Forms.DockStyle.Left;
            this.caption.Location = new System.Drawing.Point(47, 2);
            this.caption.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.caption.Name = "caption";
            this.caption.Size = new System.Drawing.Size(41, 14);
            this.caption.TabIndex = 2;
            this.caption.Text = "Caption";
            this.caption.Click += new System.EventHandler(this.TopPanel_Click);
            // 
            // checkEdit
            // 
            this.checkEdit.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkEdit.Location = new System.Drawing.Point(27, 2);
            this.checkEdit.Name = "checkEdit";
            this.checkEdit.Properties.Caption = "";
            this.checkEdit.Size = new System.Drawing.Size(20, 19);
            this.checkEdit.TabIndex = 5;
            this.checkEdit.Visible = false;
            this.checkEdit.CheckedChanged += new System.EventHandler(this.checkEdit_CheckedChanged);
            // 
            // sbDel
            // 
            this.sbDel.BackColor = System.Drawing.Color.Transparent;
            this.sbDel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.sbDel.Dock = System.Windows.Forms.DockStyle.Right;
            this.sbDel.FlatAppearance.BorderSize = 0;
            this.sbDel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.sbDel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.sbDel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sbDel.Location = new System.Drawing.Point(241, 2);
            this.sbDel.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.sbDel.Name = "sbDel";
            this.sbDel.Size = new System.Drawing.Size(25, 19);
            this.sbDel.TabIndex = 4;
            this.sbDel.UseVisualStyleBackColor = false;
            this.sbDel.Click += new System.EventHandler(this.sb_Click);
            // 
            // sbExpand
            // 
            this.sbExpand.BackColor = System.Drawing.Color.Transparent;
            this.sbExpand.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.sbExpand.Dock = System.Windows.Forms.DockStyle.Left;
            this.sbExpand.FlatAppearance.BorderSize = 0;
            this.sbExpand.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.sbExpand.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.sbExpand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sbExpand.Location = new System.Drawing.Point(2, 2);
            this.sbExpand.Name = "sbExpand";
            this.sbExpand.Size = new System.Drawing.Size(25, 19);
            this.sbExpand.TabIndex = 3;
            this.sbExpand.UseVisualStyleBackColor = false;
            this.sbExpand.Visible = false;
            this.sbExpand.Click += new System.EventHandler(this.sbExpand_Click);
            // 
            // TorlafenListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.group);
            this.Name = "TorlafenListItem";
            this.Size = new System.Drawing.Size(268, 274);
            ((System.ComponentModel.ISupportInitialize)(this.group)).EndInit();
            this.group.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.containerPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TopPanel)).EndInit();
            this.TopPanel.ResumeLayout(false);
            this.TopPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl group;
        public DevExpress.XtraEditors.PanelControl TopPanel;
        private DevExpress.XtraEditors.PanelControl containerPanel;
        private ButtonPicture sbExpand;
        private ButtonPicture sbDel;
        internal DevExpress.XtraEditors.CheckEdit checkEdit;
        internal DevExpress.XtraEditors.LabelControl caption;
        private ButtonPicture sbAdd;


    }


}
