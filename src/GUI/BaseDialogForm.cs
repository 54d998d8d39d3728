/*
 * Hosts an ADControl in a fixed-border dialog sized from that control, and can add a bottom panel
 * with OK and Cancel buttons that close the form with the matching DialogResult. A TemporalState
 * object marks the form as busy while activation handling runs, so activation cannot start again
 * inside itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
    public class BaseDialogForm : XtraForm
    {
        private SimpleButton buttonCancel;
        private SimpleButton buttonOk;
        
        public BaseDialogForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The dialog takes its size from the control, so set the control's Height and Width before
        /// passing it in; the caption is kept only when it is not blank.
        /// </summary>
        public BaseDialogForm(ADControl control, string formCaption = null,
            FormClosingEventHandler formClosingEventHandler = null,
            bool showOk = true, bool showCancel = true, string okText = null )
            : this()
        {
            SuspendLayout();
            if (!string.IsNullOrWhiteSpace(formCaption))
            {
                Text = formCaption;
            }
            Height = control.Height;
            Width = control.Width;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            if (showOk || showCancel)
            {
                // The form grows by the 26-pixel panel height so that adding the panel does not
                // reduce the space left for the control.
                Height += 26;
                var panelBottom = new XtraPanel {Height = 26, Width = control.Width, Dock = DockStyle.Bottom};
                Controls.Add(panelBottom);
                const int widthButton = 70;
                if (showOk)
                {
                    buttonOk = new SimpleButton()
                    {
                        Text = @"Добавить",
                        Height = 22,
                        Width = widthButton,
                        DialogResult = DialogResult.OK,
                    };
                    if (!string.IsNullOrWhiteSpace(okText))
                    {
                        buttonOk.Text = okText;
                    }
                    // OK sits to the left of where Cancel goes; for a 300-pixel panel, OK is at x
                    // = 300-12-70-5-70 = 143 and Cancel at 218, with a 5-pixel gap and a 12-pixel
                    // right margin.
                    buttonOk.Location = new Point(panelBottom.Width - 12 - widthButton - 5 - widthButton, 2);
                    AcceptButton = buttonOk;
                    buttonOk.AllowFocus = true;
                    panelBottom.Controls.Add(buttonOk);
                }

                if (showCancel)
                {
                    buttonCancel = new SimpleButton()
                    {
                        Text = @"Отмена",
                        Height = 22,
                        Width = widthButton,
                        DialogResult = DialogResult.Cancel,
                    };
                    // Enter triggers AcceptButton (OK) and Escape triggers CancelButton, and each
                    // closes the dialog with its DialogResult.
                    buttonCancel.Location = new Point(panelBottom.Width - 12 - widthButton, 2);
                    CancelButton = buttonCancel;
                    buttonCancel.AllowFocus = true;
                    panelBottom.Controls.Add(buttonCancel);
                }
            }
            if (formClosingEventHandler != null)
            {
                FormClosing += formClosingEventHandler;
            }
            ResumeLayout(false);
            // Cancel gets the initial focus; if only OK is shown, buttonCancel is null and no
            // focus is set.
            buttonCancel?.Focus();
        }

        /// <summary>
        /// Does nothing when the dialog was built without an OK button.
        /// </summary>
        public void SetButtonOkEnabled(bool enabled)
        {
            if(buttonOk != null)
            {
                buttonOk.Enabled = enabled;
            }
        }

        /// <summary>
        /// Sets the owner's busy marker when created and clears it when disposed, so a using block
        /// marks the code it wraps.
        /// </summary>
        internal class TemporalState : IDisposable
        {
            private BaseDialogForm _owner;
            public TemporalState(BaseDialogForm owner)
            {
                _owner = owner;
                _owner._tempState = this;
            }

            public void Dispose()
            {
                _owner._tempState = null;
            }
        }

        private TemporalState _tempState;

        public bool IsActivated
        {
            get { return _tempState != null; }
        }

        /// <summary>
        /// If Activated fires again while the forms are being brought to the front, it returns at
        /// once instead of running this method again.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            if (IsActivated)
            {
                return;
            }
            using (new TemporalState(this))
            {
                MainForm.BringAllToFront(null);
                BringToFront();
                base.OnActivated(e);
            }
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "BaseDialogForm";
            ShowIcon = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(284, 262);
            ResumeLayout(false);
        }
    }
}
