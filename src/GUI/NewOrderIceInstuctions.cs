/*
 * A small fixed dialog with one spin edit and OK and Cancel buttons, each closing it with its own
 * DialogResult. eQuantity is internal so the caller can read it, and with the Manual start
 * position the caller places the dialog.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
    /// <summary>
    /// Visible part of a ticket's iceberg order: how many of the order's pieces show in the book
    /// at a time.
    /// </summary>
    public class NewOrderIceInstuctions : XtraForm
    {
        private readonly NewOrderInstrumentSelection _owner;
        internal ADSpinEdit eQuantity;
        private LabelControl labelQuantity;
        private SimpleButton buttonOk;
        private SimpleButton buttonCancel;

        public NewOrderIceInstuctions(NewOrderInstrumentSelection owner)
        {
            _owner = owner;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            labelQuantity = new LabelControl { Text = "Видимое кол-во", Location = new Point(12, 15), Size = new Size(90, 13) };
            eQuantity = new ADSpinEdit { Location = new Point(110, 12), Size = new Size(100, 20), Name = "eQuantity", NeedSelectAll = true };
            buttonOk = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(54, 44), Size = new Size(75, 23) };
            buttonCancel = new SimpleButton { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(135, 44), Size = new Size(75, 23) };
            SuspendLayout();
            Controls.AddRange(new Control[] { labelQuantity, eQuantity, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(222, 78);
            Text = "Айсберг";
            ResumeLayout(false);
        }
    }
}
