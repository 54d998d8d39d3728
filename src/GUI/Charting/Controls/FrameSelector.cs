/*
 * Turns a set of tabbed check buttons into a picker for one chart time frame, stored in each
 * button's Tag. The constructor assigns the Tags and hooks every button to ClickTimeframe and
 * CheckedChanged. Checking a button unchecks the others and makes it Selected. TimeFrame reads the
 * Tag of Selected, or checks the matching button when set. Through the IEditorForm members, a host
 * seeds the value with Init, reads it back with GetSelectedValue and is told through ReadyToClose
 * when the choice changes.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TA;

namespace GUI.Charting.Controls
{
    public partial class FrameSelector : DevExpress.XtraEditors.XtraUserControl, IEditorForm
    {
        /// <summary>
        /// Backing field for Selected. It stays null until a button is chosen, and while null
        /// TimeFrame reports Int32.MinValue.
        /// </summary>
        DevExpress.XtraEditors.CheckButton selected = null;
        /// <summary>
        /// Gathers the Tags of checked buttons, without duplicates, when MultiSelection is true. In
        /// that mode it is only touched by CheckedChanged.
        /// </summary>
        public System.Collections.Generic.List<ToolBarAction> ControlValues = null;
        bool MultiSelection = false;

        public FrameSelector()
        {
            InitializeComponent();

            // Each Tag must hold a value the constructor loop can cast to ToolBarAction and that
            // SetTimeFrame and GetTimeFrame can unbox as int.
            S1.Tag = ToolBarAction.Chart1sec;
            S2.Tag = ToolBarAction.Chart2sec;
            S3.Tag = ToolBarAction.Chart3sec;
            S4.Tag = ToolBarAction.Chart4sec;
            S5.Tag = ToolBarAction.Chart5sec;
            S6.Tag = ToolBarAction.Chart6sec;
            S10.Tag = ToolBarAction.Chart10sec;
            S12.Tag = ToolBarAction.Chart12sec;
            S15.Tag = ToolBarAction.Chart15sec;
            S20.Tag = ToolBarAction.Chart20sec;
            S30.Tag = ToolBarAction.Chart30sec;

            M1.Tag = ToolBarAction.Chart1min;
            M2.Tag = ToolBarAction.Chart2min;
            M3.Tag = ToolBarAction.Chart3min;
            M4.Tag = ToolBarAction.Chart4min;
            M5.Tag = ToolBarAction.Chart5min;
            M6.Tag = ToolBarAction.Chart6min;
            M10.Tag = ToolBarAction.Chart10min;
            M12.Tag = ToolBarAction.Chart12min;
            M15.Tag = ToolBarAction.Chart15min;
            M20.Tag = ToolBarAction.Chart20min;
            M30.Tag = ToolBarAction.Chart30min;

            H1.Tag = ToolBarAction.Chart1hour;
            H2.Tag = ToolBarAction.Chart2hour;
            H3.Tag = ToolBarAction.Chart3hour;
            H6.Tag = ToolBarAction.Chart6hour;
            H8.Tag = ToolBarAction.Chart8hour;
            H12.Tag = ToolBarAction.Chart12hour;

            Day.Tag = 1440;
            Week.Tag = 10080;
            Month.Tag = 43200;

            // Wires both handlers to every CheckButton on every page, so the buttons need no event
            // wiring of their own.
            foreach (DevExpress.XtraTab.XtraTabPage page in tcGroups.TabPages)
            {
                foreach (Control control in page.Controls)
                {
                    if (control is DevExpress.XtraEditors.CheckButton)
                    {
                        ToolBarAction tba = (ToolBarAction)(control as DevExpress.XtraEditors.CheckButton).Tag;
                        ToolbarActionAttribute attr = GUI.Charting.GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(tba);

                        (control as DevExpress.XtraEditors.CheckButton).Click += new System.EventHandler(this.ClickTimeframe);
                        (control as DevExpress.XtraEditors.CheckButton).CheckedChanged += new System.EventHandler(this.CheckedChanged);
                    }
                }
            }
        }

        public int TimeFrame
        {
            get
            {
                return GetTimeFrame();
            }
            set
            {
                SetTimeFrame(value);
            }
        }

        /// <summary>
        /// Checks the one button whose Tag equals value, unchecks the rest and brings its page to
        /// the front; a value equal to M5's Tag shows tpMinutes with M5 checked. If no Tag matches,
        /// every button ends unchecked but Selected keeps the earlier button.
        /// </summary>
        void SetTimeFrame(int value)
        {
            foreach (DevExpress.XtraTab.XtraTabPage page in tcGroups.TabPages)
            {
                foreach (Control control in page.Controls)
                {
                    if (control is DevExpress.XtraEditors.CheckButton)
                    {
                        (control as DevExpress.XtraEditors.CheckButton).Checked = (int)(control as DevExpress.XtraEditors.CheckButton).Tag == value;

                        if ((control as DevExpress.XtraEditors.CheckButton).Checked)
                        {
                            Selected = control as DevExpress.XtraEditors.CheckButton;
                            tcGroups.SelectedTabPage = page;
                        }
                    }
                }
            }
        }

        DevExpress.XtraEditors.CheckButton Selected
        {
            get
            {
                return selected;
            }
            set
            {
                SetSelected(value);
            }
        }

        void SetSelected(DevExpress.XtraEditors.CheckButton value)
        {
            // Computed before selected is overwritten, so the event fires only when an existing
            // selection is replaced by a non-null one. The first choice and clearing to null never
            // raise it.
            bool triggertoClose = selected != null && value != null;
            selected = value;
            if (triggertoClose && readyToClose != null)
                readyToClose(this, null);
        }

        /// <summary>
        /// Int32.MinValue stands for no selection, since no button Tag is expected to hold it.
        /// </summary>
        int GetTimeFrame()
        {
            if (Selected == null)
                return Int32.MinValue;
            else
                return (int)Selected.Tag;
        }

        /// <summary>
        /// args[0] must be a boxed int, or the cast throws.
        /// </summary>
        public void Init(params object[] args)
        {
            TimeFrame = (int)args[0];
        }

        public object GetSelectedValue()
        {
            return TimeFrame;
        }

        /// <summary>
        /// Always reports Cancel and shows nothing; results come through ReadyToClose and
        /// GetSelectedValue instead.
        /// </summary>
        public DialogResult DoShowDialog()
        {
            return DialogResult.Cancel;
        }

        EventHandler readyToClose = null;
        public EventHandler ReadyToClose { get { return readyToClose; } set { readyToClose = value; } }

        /// <summary>
        /// Any click, even on an already checked button, reassigns Selected and can therefore raise
        /// ReadyToClose.
        /// </summary>
        void ClickTimeframe(object sender, EventArgs e)
        {
            Selected = sender as DevExpress.XtraEditors.CheckButton;
        }

        /// <summary>
        /// In single mode this makes the buttons act as one radio group across all pages. Any
        /// re-entry caused by the unchecks lands in the else branch, which does nothing unless
        /// MultiSelection is set.
        /// </summary>
        void CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as DevExpress.XtraEditors.CheckButton).Checked)
            {
                if (!MultiSelection)
                {

                    foreach (DevExpress.XtraTab.XtraTabPage page in tcGroups.TabPages)
                    {
                        foreach (Control control in page.Controls)
                        {
                            if (control is DevExpress.XtraEditors.CheckButton)
                            {
                                if (control != sender)
                                    (control as DevExpress.XtraEditors.CheckButton).Checked = false;
                            }
                        }
                    }

                    Selected = sender as DevExpress.XtraEditors.CheckButton;
                }
                else
                {
                    // The Contains test keeps each Tag in ControlValues at most once when a button
                    // is checked again.
                    if (!ControlValues.Contains((ToolBarAction)((sender as DevExpress.XtraEditors.CheckButton).Tag)))
                        ControlValues.Add((ToolBarAction)((sender as DevExpress.XtraEditors.CheckButton).Tag));
                }
            }
            else
            {
                if ((MultiSelection) && (ControlValues.Contains((ToolBarAction)((sender as DevExpress.XtraEditors.CheckButton).Tag))))
                    ControlValues.Remove((ToolBarAction)((sender as DevExpress.XtraEditors.CheckButton).Tag));
            }
        }




    }
}
