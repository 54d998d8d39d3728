/*
 * A drop-down list component: a borderless ListBox hosted in a ToolStripDropDown, shown at a
 * screen point by ShowPopup and closed by HidePopup. A click on an item selects it and raises
 * SelectedItemChanged. Leaving the list raises MouseLeave with this component as sender. Items and
 * selection pass straight through to the inner ListBox, and Width sets the popup width each time
 * it is shown.
 */
namespace GUI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraBars;

    /// <summary>
    /// The drop-down list of a caption combo box: a borderless list shown at a screen point; a
    /// click on an item selects it and raises SelectedItemChanged.
    /// </summary>
    public class AdExtraList : Component
    {
        /// <summary>
        /// Caps the popup height in rows; a longer list keeps this height and scrolls.
        /// </summary>
        private const int MaxVisibleItems = 15;

        private readonly ListBox _list;
        private readonly ToolStripDropDown _dropDown;

        public event EventHandler SelectedItemChanged;
        public event EventHandler MouseLeave;

        public AdExtraList()
        {
            _list = new ListBox { BorderStyle = BorderStyle.None, IntegralHeight = false };
            _list.MouseClick += (s, e) =>
            {
                // A click below the last item gives a negative index and is ignored, so the
                // selection and event stay untouched.
                int index = _list.IndexFromPoint(e.Location);
                if (index < 0)
                    return;
                _list.SelectedIndex = index;
                if (SelectedItemChanged != null)
                    SelectedItemChanged(this, EventArgs.Empty);
            };
            _list.MouseLeave += (s, e) =>
            {
                if (MouseLeave != null)
                    MouseLeave(this, e);
            };
            _dropDown = new ToolStripDropDown { Padding = Padding.Empty, AutoSize = false };
            // Zero margins and padding with auto-size off let ShowPopup's size apply exactly to
            // list, host and drop-down alike.
            _dropDown.Items.Add(new ToolStripControlHost(_list) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false });
            Width = 120;
        }

        /// <summary>
        /// The bar manager of the owning form (its look).
        /// </summary>
        public BarManager Manager { get; set; }

        public bool ShowButton { get; set; }

        public int Width { get; set; }

        public Size Size
        {
            get { return _dropDown.Size; }
        }

        /// <summary>
        /// Where the list was shown last (screen coordinates).
        /// </summary>
        public Point ScreenLocation { get; private set; }

        public ListBox.ObjectCollection Items
        {
            get { return _list.Items; }
        }

        /// <summary>
        /// Setting it selects the item without raising SelectedItemChanged.
        /// </summary>
        public object SelectedItem
        {
            get { return _list.SelectedItem; }
            set
            {
                if (value == null)
                    _list.ClearSelected();
                else
                    _list.SelectedItem = value;
            }
        }

        public void ShowPopup(Point screenLocation)
        {
            ScreenLocation = screenLocation;
            // 20 items with ItemHeight 13 give min(20,15)=15 rows, so 15*13+4=199; an empty list
            // still gets one row, 1*13+4=17.
            int height = Math.Max(1, Math.Min(_list.Items.Count, MaxVisibleItems)) * _list.ItemHeight + 4;
            // The width is at least 40 even if Width is set smaller.
            var size = new Size(Math.Max(Width, 40), height);
            _list.Size = size;
            _dropDown.Items[0].Size = size;
            _dropDown.Size = size;
            _dropDown.Show(screenLocation);
        }

        public void HidePopup()
        {
            if (_dropDown.Visible)
                _dropDown.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the drop-down also releases the host that holds the list.
            if (disposing)
                _dropDown.Dispose();
            base.Dispose(disposing);
        }
    }
}
