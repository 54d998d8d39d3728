using System.Windows.Forms;

namespace GUI
{
    /// <summary>
    /// Window MainForm owns while a connection to the trading servers is being made. The update
    /// window cancels it (CancelIt) before it shows: it closes with DialogResult.Cancel, which tells
    /// whoever showed it that the connection was given up.
    /// </summary>
    public class ConnectionProcessForm : DevExpress.XtraEditors.XtraForm
    {
        public void CancelIt()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
