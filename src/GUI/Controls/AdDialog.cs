/*
 * A DevExpress form that draws its border through AdDialogPainter and re-raises caption button
 * presses as events. When the framework asks for a border painter, the form builds one and wires
 * it to its BarManager and to the hover handlers. While the pointer is over a custom caption
 * button, a tooltip shows below it. ProcessSystemCaptionButton and ProcessCustomCaptionButton are
 * the public entry points that raise OnFormCaptionSystemButton and FormCaptionButtonPressed.
 */
using GUI.Controls;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GUI.Controls
{
    public class AdDialog : DevExpress.XtraEditors.XtraForm
    {

        public AdDialog()
            : base()
        {
            InitializeComponent();
            // The same 5000 ms is also passed as the show duration in
            // painter_FormCaptionButtonEnter.
            toolTip.AutoPopDelay = 5000;
        }

        public string Caption { get; set; }

        protected override DevExpress.Skins.XtraForm.FormPainter CreateFormBorderPainter()
        {
            var painter = new AdDialogPainter(this, DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel);
            painter.Manager = barManager;
            painter.FormCaptionButtonEnter += new FormCaptionButtonHandler(painter_FormCaptionButtonEnter);
            painter.FormCaptionButtonLeave += new FormCaptionButtonHandler(painter_FormCaptionButtonLeave);
            return painter;
        }

        public event FormCaptionButtonHandler FormCaptionButtonPressed;
        public event FormCaptionSystemButtonHandler OnFormCaptionSystemButton;

        private readonly ToolTip toolTip = new ToolTip();

        public List<ToolBarActionAndData> CustomButtons = new List<ToolBarActionAndData>();

        void painter_FormCaptionButtonLeave(ADCaptionButton button)
        {
            toolTip.Hide(this);
        }

        /// <summary>
        /// Shows the action's caption 10 pixels below the button's rectangle, in form coordinates;
        /// painter_FormCaptionButtonLeave hides it again.
        /// </summary>
        void painter_FormCaptionButtonEnter(ADCaptionButton button)
        {
            toolTip.Show(button.Action.ToolbarCaption, this, new System.Drawing.Point(button.ButtonRectangle.Left, button.ButtonRectangle.Bottom + 10), toolTip.AutoPopDelay);
        }

        /// <summary>
        /// Hands the actions to the painter, which holds them; the form does not keep its own copy.
        /// </summary>
        protected virtual void InitCustomButtons(List<ToolBarActionAndData> actions)
        {
            (FormPainter as AdDialogPainter).InitCustomButtons(actions);
        }

        /// <summary>
        /// Does nothing when the current painter is not an AdDialogPainter.
        /// </summary>
        public void RedrawButtons()
        {
            if (FormPainter is AdDialogPainter)
                ((AdDialogPainter)FormPainter).RedrawButtonsPublic();
        }

        /// <summary>
        /// Raises the event only when someone has subscribed; otherwise the press is dropped.
        /// </summary>
        public void ProcessSystemCaptionButton(ADCaptionButtonSystem button)
        {
            if (OnFormCaptionSystemButton != null)
                OnFormCaptionSystemButton(button);
        }

        /// <summary>
        /// Raises the event only when someone has subscribed; otherwise the press is dropped.
        /// </summary>
        public void ProcessCustomCaptionButton(ADCaptionButton button)
        {
            if (FormCaptionButtonPressed != null)
                FormCaptionButtonPressed(button);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.BarManager barManager;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.Form = this;
            this.barManager.MaxItemId = 0;
            // 
            // AdDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(585, 370);
            this.Name = "AdDialog";
            this.Text = "AdDialog";
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
