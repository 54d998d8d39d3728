/*
 * Lists a chart's series, indicators and drawn primitives in a popup tree and lets the user
 * filter, delete and edit them. ShowPopup stores the chart and opens the container; its Popup
 * event rebuilds the tree through FillObjects, which gathers items per panel into a sorted list
 * and appends one node per item. Each node holds the values {checked flag, object, panel key}, and
 * handlers read the object back from column 1 or Tag. Choosing a row fills a side properties
 * control through FillPropertiesPanel, and Apply writes its edits back to the chart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace GUI.Charting
{
    public partial class ObjectPropertiesPopup : DevExpress.XtraEditors.XtraUserControl
    {
        public ChartingControl Chart;

        public ObjectPropertiesPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chart must be set before ShowPopup, because the Popup handler reads it while filling the
        /// tree.
        /// </summary>
        public void ShowPopup(ChartingControl chart, Point position)
        {
            Chart = chart;
            pccObjectsList.ShowPopup(position);
        }

        /// <summary>
        /// Sets each node's visibility from the object type in column 1. Nodes whose object matches
        /// none of the three types keep their current visibility.
        /// </summary>
        public static void HideObjects(TreeList tree, bool bSecurities, bool bIndicators, bool bObjects)
        {
            foreach (TreeListNode node in tree.Nodes)
            {
                object obj = node.GetValue(1);
                if (obj is ChartEngines.AcPrimitive)
                    node.Visible = bObjects;
                if (obj is AdSeries)
                    node.Visible = bSecurities;
                if (obj is ComplexIndicator)
                    node.Visible = bIndicators;

            }
        }

        /// <summary>
        /// Adds AdSeries aggregates that have no parent to the list keyed by panel.PanelIndex,
        /// skipping ones already present. That key must already exist in listOfAll, or the
        /// SortedList indexer throws.
        /// </summary>
        public static bool FillObjectsSecurities(ChartEngines.Interfaces.IAcPanel panel, ChartingControl chart, SortedList<int, List<object>> listOfAll)
        {
            foreach (ChartEngines.Interfaces.IAcSeries ser in panel.Series)
            {
                ChartEngines.AcSeries s = ser as ChartEngines.AcSeries;
                // `s` comes from an `as` cast, so each series in panel.Series is expected to be an
                // AcSeries here.
                if (s.Aggregate is AdSeries && !listOfAll[panel.PanelIndex].Contains(s.Aggregate)
                    && (s.Aggregate as AdSeries).parent == null)
                {
                    listOfAll[panel.PanelIndex].Add(s.Aggregate);
                }
            }
            return true;
        }

        public static bool FillObjectsIndicators(ChartEngines.Interfaces.IAcPanel panel, ChartingControl chart, SortedList<int, List<object>> listOfAll)
        {
            foreach (ChartEngines.Interfaces.IAcSeries ser in panel.Series)
            {
                if (ser.Aggregate is ComplexIndicator && !listOfAll[panel.PanelIndex].Contains(ser.Aggregate))
                {
                    listOfAll[panel.PanelIndex].Add(ser.Aggregate);
                }
            }
            return true;
        }

        /// <summary>
        /// Vertical lines are skipped in the primitive loop and added afterwards from the engine's
        /// own collection, all under the panel returned by ChartPanels[0]. Horizontal lines are
        /// kept only when they have no Owner. Unlike the two series fillers, this adds without
        /// checking for duplicates.
        /// </summary>
        public static bool FillObjectsObjects(ChartingControl chart, SortedList<int, List<object>> listOfAll)
        {
            foreach (ChartEngines.AcPrimitive primitive in chart.GetAllPrimitives(null))
            {
                if (primitive is ChartEngines.AcVerticalLine)
                    continue;

                int indexPanel = primitive.Axis.Panel.PanelIndex;
                if (primitive is ChartEngines.AcHorizontalLine)
                {
                    if (((ChartEngines.AcHorizontalLine)primitive).Owner == null)
                        listOfAll[indexPanel].Add(primitive);
                }
                else
                    listOfAll[indexPanel].Add(primitive);
            }

            foreach (ChartEngines.AcVerticalLine vline in chart._chartEngine.VerticalLines)
            {
                int indexPanel = chart._chartEngine.ChartPanels[0].PanelIndex;
                listOfAll[indexPanel].Add(vline);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the tree from scratch. The SortedList orders nodes by panel key, so panels 2
        /// and 0 come out as panel 0's items first, then panel 2's. Within a panel, items come in
        /// the order securities, indicators, then primitives. Errors are logged and rethrown to the
        /// caller.
        /// </summary>
        public static bool FillObjects(ChartingControl chart, TreeList tree, bool bSecurities, bool bIndicators, bool bObjects, object active, bool expand)
        {
            bool result = true;

            try
            {
                TreeListNode tnActive = null;

                tree.ClearNodes();

                SortedList<int, List<object>> listOfAll = new SortedList<int, List<object>>();
                foreach (KeyValuePair<int, ChartEngines.Interfaces.IAcPanel> kvp in chart._chartEngine.ChartPanels)
                {
                    listOfAll.Add(kvp.Key, new List<object>());
                    if (bSecurities)
                        FillObjectsSecurities(kvp.Value, chart, listOfAll);
                    if (bIndicators)
                        FillObjectsIndicators(kvp.Value, chart, listOfAll);
                }
                if (bObjects)
                {
                    FillObjectsObjects(chart, listOfAll);
                }

                foreach (KeyValuePair<int, List<object>> kvp in listOfAll)
                {
                    foreach (object obj in kvp.Value)
                    {
                        string s = obj.ToString();
                        // The values array follows the column order IsSelected, ObjectType,
                        // AreaIndex. Column 1 therefore carries the object itself, and column 2
                        // carries the panel key.
                        TreeListNode tn = tree.AppendNode(new object[] { false, obj, kvp.Key }, null);
                        tn.Tag = obj;
                        if (obj == active)
                            tnActive = tn;

                    }
                }
                if (expand)
                    tree.ExpandAll();

            }
            catch (Exception Ex)
            {
                LogFileManager.AddError("FillObjects", Ex, "error");
                result = false;
                throw;
            }
            return result;
        }

       
        /// <summary>
        /// Selects obj in the chart engine and swaps in a properties control for it, hiding the
        /// previous control. The return value and sbApply.Enabled both mean a control was found. A
        /// null obj, or a type with no control, returns false and disables Apply.
        /// </summary>
        private bool FillPropertiesPanel(object obj)
        {
            bool result = true;

            if (obj != null)
            {
                try
                {
                    Chart._chartEngine.SelectedObject = obj;
                }
                catch (Exception ex)
                {
                    string sdf = ex.Message;
                }

                Chart._chartEngine.Invalidate();

                GUIObjectPropertiesControl pc = ChartFormPreferences.Instance.GetPropertiesControl(obj, pnlObjectProperties);
                if (pc != null)
                {
                    if (ObjectProperties != null)
                        ObjectProperties.Visible = false;

                    ObjectProperties = pc;
                    int rowscount = ObjectProperties.Fill(Chart, obj);
                    ObjectProperties.Visible = true;
                    sbApply.Enabled = true;
                }
                else
                    sbApply.Enabled = false;
            }
            else
                sbApply.Enabled = false;

            result = sbApply.Enabled;

            return result;
        }

        /// <summary>
        /// Visibility is inferred from the width of the properties column, which SetShowProperties
        /// sets to 0 when hidden.
        /// </summary>
        public bool ShowProperties
        {
            get { return pnlControls.Width > 0; }
            set { SetShowProperties(value); }
        }

        private void SetShowProperties(bool value)
        {
            pccObjectsList.AutoSizeMode = AutoSizeMode.GrowOnly;
            pccObjectsList.AutoSize = true;
            pccObjectsList.SuspendLayout();

            // Showing properties widens the middle panel from 280 to 560 and gives the properties
            // column 280. Hiding it sets that column to 0, so the getter reads false.
            pnlMiddle.Width = value ? 560 : 280;
            pnlControls.Width = value ? 280 : 0;

            pccObjectsList.ResumeLayout(true);
            pccObjectsList.Refresh();

        }

        /// <summary>
        /// Refills the tree with all three filters as currently checked and collapses the
        /// properties column. It then takes the close button image from the current skin and
        /// selects the first node, if there is one.
        /// </summary>
        private void pccObjectsList_Popup(object sender, EventArgs e)
        {
            FillObjects(Chart, tlObjectsList, chbSecurities.Checked, chbIndicators.Checked, chbObjects.Checked, null, true);

            ShowProperties = false;

            SkinElement el = FormSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default)[FormSkins.SkinFormButtonClose];
            ImageCollection imgs = (el.Glyph as SkinImage).GetImages();

            sbCloseList.Image = imgs.Images[0];

            if (tlObjectsList.Nodes.Count > 0)
                tlObjectsList.Selection.Add(tlObjectsList.Nodes[0]);
        }

        private void sbCloseList_Click(object sender, EventArgs e)
        {
            pccObjectsList.HidePopup();
        }

        /// <summary>
        /// All three filter check boxes share this handler, so any toggle reapplies all three
        /// flags.
        /// </summary>
        private void chbSecurities_CheckedChanged(object sender, EventArgs e)
        {
            HideObjects(tlObjectsList, chbSecurities.Checked, chbIndicators.Checked, chbObjects.Checked);
        }

        /// <summary>
        /// Checked rows take precedence over the selection: the selected rows are used only when no
        /// checkbox is ticked. Targets are collected first so the Nodes collection is not changed
        /// while it is being enumerated. A node is removed only when the engine reports that it
        /// deleted the object.
        /// </summary>
        private void sbDelete_Click(object sender, EventArgs e)
        {
            List<object[]> delnodes = new List<object[]>();

            foreach (TreeListNode node in tlObjectsList.Nodes)
            {
                if ((bool)node.GetValue(0))
                    delnodes.Add(new object[] { node.Tag, node });
            }

            if (delnodes.Count == 0)
            {
                foreach (TreeListNode node in tlObjectsList.Selection)
                    delnodes.Add(new object[] { node.Tag, node });
            }

            foreach (object[] objs in delnodes)
            {
                if (Chart._chartEngine.DeleteObject(objs[0], true))
                    tlObjectsList.DeleteNode((TreeListNode)objs[1]);
            }
        }

        /// <summary>
        /// Acts as a toggle. The panel is filled from the first selected row only when it is being
        /// opened.
        /// </summary>
        private void sbProperties_Click(object sender, EventArgs e)
        {
            if (tlObjectsList.Selection.Count > 0)
            {
                if (!ShowProperties)
                    FillPropertiesPanel(tlObjectsList.Selection[0].GetValue(1));
                ShowProperties = !ShowProperties;
            }
            else
                ShowProperties = false;
        }

        /// <summary>
        /// Hit-tests the current mouse position, so focus that moves while the cursor is not over a
        /// row closes the properties column instead of filling it.
        /// </summary>
        private void tlObjectsList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            try
            {
                TreeListHitInfo hInfo = tlObjectsList.CalcHitInfo(tlObjectsList.PointToClient(Control.MousePosition));
                if (hInfo.Node == null)
                {
                    ShowProperties = false;
                    return;
                } 
                if (e.Node != null)
                {
                    bool sdf = FillPropertiesPanel(e.Node.GetValue(1));
                    if (!sdf)
                        ShowProperties = false;
                }
                else
                    ShowProperties = false;
            }
            catch (Exception ex)
            {
                string fgd = ex.Message;
            }
        }

        /// <summary>
        /// Applies the edits held by the most recently filled properties control. FocusedNode is
        /// only checked for null. The chart is repainted only when ApplyChanges returns true, and
        /// when a rebuild is requested it is rebuilt before the changed fields are corrected.
        /// </summary>
        private void sbApply_Click(object sender, EventArgs e)
        {
            TreeListNode tn = tlObjectsList.FocusedNode;
            if (tn != null)
            {
                bool simple;
                bool callOnPropertyChanged;
                bool needrebuild;
                List<AcPropertyDefinition> listOfFields = new List<AcPropertyDefinition>();

                simple = ObjectProperties.ApplyChanges(out callOnPropertyChanged, out needrebuild, listOfFields);
                if (simple)
                {
                    if (needrebuild)
                    {
                        Chart.ReBuild(275, true);
                        Chart.CorrectChangedFields(listOfFields);
                    }
                    Chart.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Double-clicking a row always opens the properties column, even if the object has no
        /// properties control.
        /// </summary>
        private void tlObjectsList_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                TreeListHitInfo hInfo = tlObjectsList.CalcHitInfo(tlObjectsList.PointToClient(Control.MousePosition));
                if (hInfo.Node != null)
                {
                    FillPropertiesPanel(hInfo.Node.GetValue(1));
                    this.ShowProperties = true;
                }
            }
            catch (Exception ex)
            {
                string dfg = ex.Message;
            }
        }
    }
}
