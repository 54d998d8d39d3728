/*
 * Lets the user pick which toolbar actions are visible, shown as a checkbox list in a grid grouped
 * by submenu. LoadSettings asks the control for its menu structure and refills a private DataTable
 * whose rows hold the checked flag, group name, display name and action. A left click on the check
 * column flips the flag and raises OnButtonVisibilityChanged. ApplySettings passes every checked
 * action back to the control, and the base class reaches loading and applying through
 * FillParamsInternal and Apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

namespace GUI
{
    public partial class ToolBarSettings : PreferencesBase
    {
        public ToolBarSettings()
        {
            InitializeComponent();
            // Column order matters: the rest of the class reads rows by index (0 flag, 1 group, 2
            // name, 3 action), and the designer columns bind by these field names.
            dt.Columns.Add("IsChecked", typeof(bool));
            dt.Columns.Add("GroupName", typeof(string));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Value", typeof(ToolBarActionAndData));
            adGridControl1.DataSource = dt;

        }

        /// <summary>
        /// The view is set to non-editable, so the check column is toggled here by hand instead of
        /// through the check editor.
        /// </summary>
        private void adGridView1_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
               {
                BandedGridHitInfo hi = adGridView1.CalcHitInfo(e.Location);
                if (hi.Column == cChecked)
                {
                    DataRow dr = adGridView1.GetDataRow(e.RowHandle);
                    if (dr != null)
                    {
                        // The event below receives the flag after this flip, so a row that was
                        // false reports true.
                        dr[0] = !(bool)dr[0];
                    }
                    if (dr != null && OnButtonVisibilityChanged != null)
                        OnButtonVisibilityChanged((ToolBarActionAndData)dr[3], (bool)dr[0]);
                }
            }
        }
        protected override void  Apply(bool preApply)
        {
            ApplySettings(Control);
        }

        public void ApplySettings(ADControl control)
        {
            // Only rows whose flag is true are sent; unchecked actions are left out of the list
            // rather than passed as hidden.
            List<ToolBarActionAndData> selectedActions = new List<ToolBarActionAndData>();
            foreach (DataRow dr in dt.Rows)
            {
                if (((bool)dr[0]))
                    selectedActions.Add((ToolBarActionAndData)dr[3]);
            }
            control.SetVisibleActions(selectedActions);
        }

        protected override void FillParamsInternal()
        {
            LoadSettings(Control);
        }

        public bool LoadSettings(ADControl control)
        {
            Dictionary<AdSubMenus, List<ToolBarActionAndData>> actions;
            List<ToolBarActionAndData> selectedActions;
            // If the control reports failure, the method returns false before clearing, so the
            // grid keeps its previous rows.
            bool result = control.GetMenuStructure(out actions, out selectedActions);
            if (!result)
                return result;
            dt.Rows.Clear();
            int i = 0;
            foreach (KeyValuePair<AdSubMenus, List<ToolBarActionAndData>> kvp in actions)
            {
                string groupName = ADSubMenusProperties.GroupNames[kvp.Key];
                // A null group name falls back to a fixed placeholder caption.
                if (groupName == null)
                    groupName = "Неизвестно";
                foreach (ToolBarActionAndData d in kvp.Value)
                {
                    i++;
                    bool isChecked = selectedActions.Contains(d);
                    string actionName = null;
                    // Actions that carry Data keep a null display name.
                    if (d.Data == null)
                    {
                        ToolbarActionAttribute attr =
                            Charting.GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(d.Action);
                        if (attr != null)
                        {
                            actionName = attr.FullName;
                            // Only actions with no Data and a ToolbarActionAttribute get a name.
                            // All others are added with no name.
                            isChecked = selectedActions.Contains(d);
                        }
                    }
                    DataRow dr = dt.NewRow();
                    dr[0] = isChecked;
                    dr[1] = groupName;
                    dr[2] = actionName;
                    dr[3] = d;
                    dt.Rows.Add(dr);
                }
            }
            // Counts rows added; with no actions the rows are already cleared but the method
            // reports false and leaves the grouping untouched.
            if (i == 0) return false;
            // Grouping by submenu only helps with two or more groups; with one, the group column
            // is ungrouped and hidden.
            if (actions.Count > 1)
                cGroupName.Group();
            else
            {
                cGroupName.UnGroup();
                cGroupName.Visible = false;
            }
            return result;
        }

        public event ButtonVisibilityChangedHandler OnButtonVisibilityChanged;

        private DataTable dt = new DataTable();

    }

}
