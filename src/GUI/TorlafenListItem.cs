/*
 * Implements a collapsible list item. Its header strip holds an expand button, a checkbox, a
 * caption and add and delete buttons, and the panel beneath it hosts the item's content. Expanding
 * and collapsing all go through SetExpanded, which applies the guards, raises BeforeExpand,
 * toggles the panel, switches Height between the two configured heights, swaps the expand icon,
 * and raises AfterExpand. The header buttons and checkbox forward their clicks and changes through
 * events to the owner's code.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace GUI
{
    public partial class TorlafenListItem : XtraUserControl
    {
        private readonly TorlafenList _owner;
        private bool _expanded;      
        public TorlafenList Owner { get { return _owner; } }       

        public TorlafenListItem(TorlafenList owner)
        {
            _owner = owner;

            InitializeComponent();            
            sbExpand.SetImages(ProjectResources.Restore);
           
            sbDel.SetImages(ProjectResources.ButtonClose);
            sbAdd.SetImages(ProjectResources.ButtonAdd);
            // Both are off by default, so any request to expand is ignored until Expandable is set
            // to true.
            RemoveAllowed = false;
            Expandable = false;

            TopPanel.Paint += TopPanel_Paint;
        }

        /// <summary>
        /// The header is tinted with ForeColor at alpha 80 when expanded and alpha 30 when
        /// collapsed. TopPanel.Refresh in SetExpanded triggers the repaint after a change.
        /// </summary>
        private void TopPanel_Paint(object sender, PaintEventArgs e)
        {
            if (Expanded)
            {
                using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(80, DefaultAppearance.ForeColor)))
                {
                    e.Graphics.FillRectangle(brush, e.ClipRectangle);
                }
            }
            else
            {
                using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(30, DefaultAppearance.ForeColor)))
                {
                    e.Graphics.FillRectangle(brush, e.ClipRectangle);
                }
            }
        }

        public PanelControl ContainerPanel { get { return containerPanel; } }

        /// <summary>
        /// Both heights default to 0, so they must be set before the first toggle, or the item
        /// shrinks to nothing.
        /// </summary>
        public int CollapsedHeight { get; set; }
        public int ExpandedHeight { get; set; }

        public event Action<TorlafenListItem, bool> CheckedChanged;

        public bool RemoveAllowed
        {
            get { return sbDel.Visible; }
            set { sbDel.Visible = value; }
        }


        public bool Expanded
        {
            get { return _expanded; }
            set { SetExpanded(value); }
        }

        /// <summary>
        /// A blocked request returns before any event fires. Setting the current value again does
        /// not short-circuit, so the update runs again and both events fire again. BeforeExpand
        /// receives the requested state before anything changes, and AfterExpand receives the
        /// applied state.
        /// </summary>
        private void SetExpanded(bool value)
        {
            if (!value && CollapseDisabled)
                return;
            
            if (value == true && !Expandable)
                return;

            if (BeforeExpand != null)
                BeforeExpand(this, value);

            _expanded = value;            
            containerPanel.Visible = value;
            // Height alone hides or reveals the content area.
            Height = value ? ExpandedHeight : CollapsedHeight;
            sbExpand.SetImages(value ? ProjectResources.Collapse : ProjectResources.Restore);
            TopPanel.Refresh();

            if (AfterExpand != null)
                AfterExpand(this, Expanded);
        }

        public bool ShowExpandButton
        {
            get { return sbExpand.Visible; }
            set { sbExpand.Visible = value; }
        }

        public bool ShowAddButton
        {
            get { return sbAdd.Visible; }
            set { sbAdd.Visible = value; }
        }

        public event Action<TorlafenListItem, bool> BeforeExpand;

        public event Action<TorlafenListItem, bool> AfterExpand;

        public event Action<TorlafenListItem> OnRemove;

        public event Action<TorlafenListItem> OnAdd;

        public string Caption { get { return caption.Text; } set { caption.Text = value; } }

        public bool CollapseDisabled { get; set; }

        protected void ToggleExpand()
        {
            SetExpanded(!_expanded);
        }

        /// <summary>
        /// The base method is not called, so DoubleClick subscribers are not notified.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            ToggleExpand();
        }

        private void sbExpand_Click(object sender, EventArgs e)
        {
            ToggleExpand();
        }

        /// <summary>
        /// Only sbDel is wired to this handler. The sender check keeps any other source from
        /// raising OnRemove.
        /// </summary>
        private void sb_Click(object sender, EventArgs e)
        {
            if (OnRemove != null && sender == sbDel)
                OnRemove(this);
        }

        public event Action<TorlafenListItem> TopPanelClicked;
        /// <summary>
        /// Caption clicks are routed here too. TopPanelClicked is raised even when the toggle was
        /// blocked.
        /// </summary>
        private void TopPanel_Click(object sender, EventArgs e)
        {
            ToggleExpand();
            if (TopPanelClicked != null)
                TopPanelClicked(this);
        }

        private void checkEdit_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckedChanged != null)
                CheckedChanged(this, checkEdit.Checked);
        }

        public bool Expandable { get; set; }

        private void sbAdd_Click(object sender, EventArgs e)
        {
            if (OnAdd != null)
                OnAdd(this);
        }

        public int IndexInParent { get; set; }
    }
}
