namespace GUI
{
    using System;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    /// <summary>
    /// Base of the terminal's own top-level windows (MainForm, BaseForm, CreateTrendRobot).
    /// </summary>
    public class ADForm : XtraForm
    {
        /// <summary>
        /// Makes the web browsers the terminal's windows show pages in.
        /// </summary>
        internal static readonly GUI.Controls.Browser.IBrowserFactory BrowserFactory = new GUI.Controls.Browser.BrowserFactory();

        /// <summary>
        /// Raises the window above the others without hiding or re-showing it; a hidden window
        /// stays hidden.
        /// </summary>
        public void BringToFrontEx()
        {
            if (IsDisposed || !Visible)
                return;
            BringToFront();
        }

        /// <summary>
        /// Low and high 16-bit words of a window message parameter (e.g. the x and y of a mouse
        /// message), sign-extended as screen coordinates may be negative.
        /// </summary>
        protected static int LoWord(IntPtr value)
        {
            return unchecked((short)(long)value);
        }

        protected static int HiWord(IntPtr value)
        {
            return unchecked((short)((long)value >> 16));
        }

        /// <summary>
        /// Called with the mouse moves over the hosted controls; the default does nothing.
        /// </summary>
        public virtual void ControlMouseMove(object sender, MouseEventArgs e)
        {
        }
    }
}
