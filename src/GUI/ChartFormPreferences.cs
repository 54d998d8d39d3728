/*
 * Runs the chart preferences dialog, where a tree of pages on the left decides which chart objects
 * torlafenList shows on the right, and each expandable item there hosts a property editor for one
 * object. Show places the dialog beside the chart's form and calls SelectNode, which maps the
 * active object to a page index. FillProperties then either shows one editor for the whole page or
 * builds an item list through the Fill methods. Editors are cached per type in PropertyControls,
 * and ObjectProperties tracks the one last filled, which Apply commits back to the chart.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.Helpers;
using GUI.Charting;
using System.Linq;
using Newtonsoft.Json.Linq;
using DevExpress.Utils;

namespace GUI
{
    public class ChartFormPreferences : FormPreferences
    {
        /// <summary>
        /// Created once in the static constructor and exposed through Instance.
        /// </summary>
        private static ChartFormPreferences instance;
        /// <summary>
        /// Editors keyed by object type, or by script type for script indicators, so each type's
        /// editor is built and wired to the handlers only once.
        /// </summary>
        public Dictionary<Type, GUIObjectPropertiesControl> PropertyControls;
        /// <summary>
        /// Editor last filled by FillPropertiesPanel; Apply commits its changes, and page fills
        /// hide it first.
        /// </summary>
        GUIObjectPropertiesControl ObjectProperties;
        /// <summary>
        /// Right-hand list of items for the current page; every page fill clears it before adding.
        /// </summary>
        public TorlafenList torlafenList;

        private readonly ToolBarSettings toolBarSettings;
        private System.ComponentModel.IContainer components;

        public static ChartFormPreferences Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Statics variables
        /// </summary>
        static ChartFormPreferences()
        {
            instance = new ChartFormPreferences();
        }

        /// <summary>
        /// Docks torlafenList in the main panel and subscribes to toolbar visibility changes;
        /// ActiveControl stays null until Show sets it.
        /// </summary>
        public ChartFormPreferences()
            : base()
        {
            InitializeComponent();
            PanelBase.Dock = DockStyle.Fill;
            toolBarSettings = new ToolBarSettings();
            toolBarSettings.OnButtonVisibilityChanged += ToolBarSettings_OnButtonVisibilityChanged;

            torlafenList = new TorlafenList();
            torlafenList.Name = "torlafenList";
            torlafenList.Dock = DockStyle.Fill;

            PanelMain.Controls.Add(torlafenList);

            PropertyControls = new Dictionary<Type, GUIObjectPropertiesControl>();
            ActiveControl = null;
        }

        /// <summary>
        /// The menu controller is told about the change only when adding or deleting the custom
        /// button on the active form returns true.
        /// </summary>
        private void ToolBarSettings_OnButtonVisibilityChanged(ToolBarActionAndData button, bool visible)
        {
            if (visible)
            {
                if (ActiveControl.BaseForm.AddCustomButton(button))
                {
                    FormMenuController.Instance.MakeActionVisible(button, visible);
                }
            }
            else
            {
                if (ActiveControl.BaseForm.DelCustomButton(button))
                {
                    FormMenuController.Instance.MakeActionVisible(button, visible);
                }
            }
        }

        #region Property controls
        /// <summary>
        /// Reaches every cached editor, including ones not currently shown.
        /// </summary>
        public void ApplySkin()
        {
            foreach (var i in PropertyControls)
            {
                i.Value.ApplySkin();
            }
        }

        /// <summary>
        /// Reuses the cached editor for the type and detaches it from its previous parent, or
        /// creates one, wires its handlers and caches it. It is then docked into parentControl and
        /// left hidden, and callers make it visible after filling it.
        /// </summary>
        public GUIObjectPropertiesControl GetPropertiesControl(object obj, Control parentControl)
        {
            Type t;
            // Script indicators are keyed by their script type, so different scripts get separate
            // editors.
            if (obj is ciScriptIndicator)
                t = (obj as ciScriptIndicator).GetScriptType();
            else
                t = obj.GetType();

            GUIObjectPropertiesControl propControl;
            if (PropertyControls.TryGetValue(t, out propControl))
            {
                if (propControl.Parent != null)
                    propControl.Parent.Controls.Remove(propControl);
            }
            else
            {
                propControl = new GUIObjectPropertiesControl();

                propControl.OnComboSelectChanged += insp_OnComboSelectChanged;
                propControl.OnCheckBoxChanged += insp_OnCheckBoxChanged;
                propControl.PostFill += insp_PostFill;
                propControl.OnSeriesStyleChanged += insp_OnSeriesStyleChanged;

                propControl.SizeChanged += insp_SizeChanged;
                PropertyControls.Add(t, propControl);
            }
            parentControl.Controls.Add(propControl);

            propControl.Dock = DockStyle.Fill;
            propControl.Visible = false;
            return propControl;
        }

        void insp_SizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows or hides element groups by label for the picked style. Heikin-Ashi and median
        /// styles show line and candle groups, with "Контур" only for line Heikin-Ashi. Renko shows
        /// candles and grouping but hides "Профиль" and "Ряд", and any other style shows only
        /// "Линия" and "Ряд". Nothing happens unless the subject is a series and the item is a
        /// style description.
        /// </summary>
        private void insp_OnSeriesStyleChanged(GUIObjectPropertiesControl Control, Control SubControl)
        {
            var obj = Control.Subject;
            var cbx = SubControl as AdComboBoxEdit;
            var style = cbx.SelectedItem as SeriesStyleDescription;
            var series = obj as AdSeries;
            if (series != null && style != null)
            {
                switch (style.Style)
                {
                    case SeriesStyle.Heikin_Ashi:
                    case SeriesStyle.Line_Heikin_Ashi:
                    case SeriesStyle.Line_Median:
                        {
                            Control.UpdateElements(new[] { "Контур" }, style.Style == SeriesStyle.Line_Heikin_Ashi);
                            Control.UpdateElements(new[] { "Линия", "Бычья свеча", "Медвежья свеча" }, true);
                            Control.UpdateElements(new[] { "Группировка", "Область 70%", "Ряд" }, false);
                        }
                        break;
                    case SeriesStyle.Renko:
                        {
                            Control.UpdateElements(new[] { "Бычья свеча", "Медвежья свеча", "Линия", "Группировка", "Область 70%", "Контур" }, true);
                            Control.UpdateElements(new[] { "Профиль", "Ряд" }, false);
                        }
                        break;
                    default:
                        {
                            Control.UpdateElements(new[] { "Линия", "Ряд" }, true);
                            Control.UpdateElements(new[] { "Бычья свеча", "Медвежья свеча", "Группировка", "Область 70%", "Контур" }, false);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Ticking automatic mode disables the min and max value editors, and unticking enables
        /// them again. Toggling the right ray refreshes the object's list caption from its
        /// ToString.
        /// </summary>
        private void insp_OnCheckBoxChanged(GUIObjectPropertiesControl Control, Control SubControl)
        {
            var obj = Control.Subject;
            if (SubControl.Name == "chkAutomaticMode")
            {
                var cb = SubControl as AdCheckEdit;

                var prop = Control.GetPropertyByLabel("Мин. значение");
                if (prop != null && prop.LinkedControl != null)
                    (prop.LinkedControl as AcBoundControl).Enabled = !cb.Checked;
                prop = Control.GetPropertyByLabel("Макс. значение");
                if (prop != null && prop.LinkedControl != null)
                    (prop.LinkedControl as AcBoundControl).Enabled = !cb.Checked;
            }
            if (SubControl.Name == "chkRayRight")
            {
                var cb = SubControl as AdCheckEdit;
                // A null item leaves every caption unchanged.
                var item = torlafenList[obj];
                if (item != null)
                    item.Caption = obj.ToString();
            }
        }

        /// <summary>
        /// After an axis editor is filled, its markup combo's current selection is replayed, so the
        /// min and max editors start enabled or disabled to match it.
        /// </summary>
        void insp_PostFill(GUIObjectPropertiesControl Control)
        {
            if (Control.Subject is AcValueAxis)
            {
                var prop = Control.GetPropertyByLabel("Разметка оси");
                if (prop != null && prop.LinkedControl != null)
                    insp_OnComboSelectChanged(Control, prop.LinkedControl as ComboBoxEdit);
            }
        }

        /// <summary>
        /// For value axes, min and max are enabled only when the selected index is above 0; index
        /// 0, or -1 with no selection, disables them.
        /// </summary>
        private void insp_OnComboSelectChanged(GUIObjectPropertiesControl Control, Control SubControl)
        {
            var obj = Control.Subject;
            if (obj is AcValueAxis)
            {
                var cb = SubControl as ComboBoxEdit;

                var prop = Control.GetPropertyByLabel("Мин. значение");
                if (prop != null && prop.LinkedControl != null)
                    (prop.LinkedControl as AcBoundControl).Enabled = cb.SelectedIndex > 0;
                prop = Control.GetPropertyByLabel("Макс. значение");
                if (prop != null && prop.LinkedControl != null)
                    (prop.LinkedControl as AcBoundControl).Enabled = cb.SelectedIndex > 0;
            }
        }
        #endregion

        /// <summary>
        /// On first show it records the chart control, stores the form settings, places the dialog
        /// and opens it modally over the chart's form. When the dialog is already visible, only the
        /// node selection changes. Errors are logged, not thrown.
        /// </summary>
        public void Show(ADControl control, Point position, object active)
        {
            try
            {
                if (!Visible)
                {
                    ActiveControl = control;

                    // Node 5 is the trading area page, which is hidden for equity charts.
                    treeListObjects.Nodes[5].Visible = !(control is EquityChartingControl);

                    DevExpress.Skins.Skin skin = DevExpress.Skins.FormSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
                    DevExpress.Utils.ImageCollection images = ((DevExpress.Skins.SkinImage)skin[DevExpress.Skins.FormSkins.SkinFormButtonClose].Glyph).GetImages();

                    StoreFormSettings();

                    Rectangle screen = SystemInformation.VirtualScreen;
                    int y = screen.Bottom - (control.BaseForm.Location.Y + 30 + Height);
                    int x = screen.Right - (control.BaseForm.Location.X + 30 + Width);

                    // Example with a form at Y=100, dialog Height 500 and screen bottom 1080:
                    // 100+30+500=630 is below 1080, so y=130. With a form at Y=700, 1230 reaches
                    // past the bottom, so y=1080-500-30=550.
                    y = control.BaseForm.Location.Y + 30 + Height < screen.Bottom ? control.BaseForm.Location.Y + 30 /*дефолтные 30 пикселей отступа от окна*/
                                                                                  : screen.Bottom - Height - 30; /* отступ от основного графика*/
                    // Horizontally the fallback puts the dialog's right edge on the screen edge,
                    // with no 30 px margin.
                    x = control.BaseForm.Location.X + 30 + Width < screen.Right ? control.BaseForm.Location.X + 30 /*дефолтные 30 пикселей отступа от окна*/
                                                                                : screen.Right - Width ; /* отступ от основного графика*/

                    Location = new Point(x, y);
                    SelectNode(control as ChartingControl, active);

                    ShowDialog(control.BaseForm);
                }
                else
                    SelectNode(control as ChartingControl, active);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Show", ex, "error");
            }
        }

        /// <summary>
        /// Maps the active object's type to page index 0 to 6. A null or chart object picks page 0
        /// and makes the chart the active object. An unlisted type leaves -1 and changes nothing.
        /// </summary>
        private void SelectNode(ChartingControl chart, object active)
        {
            int index = -1;
            if (active == null || active is ChartingControl)
            {
                active = chart;
                index = 0;
            }
            else if (active is AcValueAxis)
                index = 1;
            else if (active is AdSeries)
                index = 2;
            else if (active is ComplexIndicator || active is VolumeProfileDefinition)
                index = 3;
            else if (active is AcPrimitive)
                index = 4;
            else if (active is TradingArea || active is ChartTradingObject)
                index = 5;
            else if (active is ChartInformator)
                index = 6;

            if (index > -1)
            {
                treeListObjects.FocusedNode = treeListObjects.Nodes[index];
                torlafenList.Clear();
                FillProperties(chart, index, active);
            }
        }

        /// <summary>
        /// Hides the previous editor, fills the editor for obj inside panel and returns the height
        /// Fill reports. Aggregated series supply their own property exclude list. Returns true
        /// only when obj is non-null and an editor was obtained, which is also Apply's enabled
        /// state.
        /// </summary>
        public bool FillPropertiesPanel(object obj, Control panel, out int height)
        {
            var result = true;            

            height = 0;
            if (ObjectProperties != null)
                ObjectProperties.Visible = false;

            if (obj != null)
            {
                var prop = GetPropertiesControl(obj, panel);
                if (prop != null)
                {
                    if (ObjectProperties != null)
                        ObjectProperties.Visible = false;

                    ObjectProperties = prop;

                    string[]excludeList = null;
                    if (obj is IAcAggregatedSeries)
                        excludeList = (obj as IAcAggregatedSeries).GetPropertiesToExclude();

                    height = ObjectProperties.Fill(ActiveControl, obj, excludeList);

                    ObjectProperties.Visible = true;
                    simpleButtonApply.Enabled = true;
                }
                else
                    simpleButtonApply.Enabled = false;
            }
            else
                simpleButtonApply.Enabled = false;
            result = simpleButtonApply.Enabled;

            return result;
        }

        /// <summary>
        /// Collapses the sibling items so one editor is open at a time, then fills this item's
        /// panel for its tagged object. The item is sized to its collapsed height plus the editor
        /// height plus 10, so 30 and 240 give 280.
        /// </summary>
        void TorlafenListItemBeforeExpand(TorlafenListItem item, bool expand)
        {
            if (!expand)
                return;

            if (item.Owner != null)
            {
                foreach (var i in item.Owner.Items)
                {
                    if (i != item)
                        i.Expanded = false;
                }
            }

            int height = item.ExpandedHeight;
            FillPropertiesPanel(item.Tag, item.ContainerPanel, out height);

            var series = item.Tag as AdSeries;
            if (series != null)
            {
                // The caption follows security changes, and the handler is removed on dispose so
                // the series stops updating a disposed item.
                SeriesChangesHandler captionUpdateCallback = (AdSeriesBase s) => item.Caption = s.ToString();
                series.SecurityChanged += captionUpdateCallback;
                item.Disposed += (s, e) => { try { series.SecurityChanged -= captionUpdateCallback; } catch (Exception) { } };
            }

            item.ExpandedHeight = item.CollapsedHeight + height + 10;
        }

        void TorlafenListItemAfterExpand(TorlafenListItem item, bool expand)
        {           
            if (!expand)
                return;

            ObjectProperties.Visible = false;
            ObjectProperties.Visible = true;

            // Series, primitives and aggregated series become the engine's selected object, and
            // the chart is redrawn to show it.
            if (item.Tag is AdSeries || item.Tag is AcPrimitive || item.Tag is IAcAggregatedSeries)
            {
                (ActiveControl as ChartingControl)._chartEngine.SelectedObject = item.Tag;
                (ActiveControl as ChartingControl)._chartEngine.Invalidate();
            }
        }

        /// <summary>
        /// The item leaves the list only when the engine reports that the tagged object was
        /// deleted.
        /// </summary>
        void TorlafenListItemRemove(TorlafenListItem item)
        {
            if ((ActiveControl as ChartingControl)._chartEngine.DeleteObject(item.Tag, true))
                item.Owner.RemoveItem(item);
        }

        /// <summary>
        /// Lists the time axis first, then each value axis, and expands the item for active, or the
        /// first item when active is not found.
        /// </summary>
        private void FillAxesList(ChartingControl chart, object active)
        {
            try
            {
                torlafenList.Clear();
                var index = 0;

                //Ось времени
                var torlafenListItem = torlafenList.AddItem("Ось времени", 100, TorlafenListItemBeforeExpand, TorlafenListItemAfterExpand, TorlafenListItemRemove, false);
                torlafenListItem.Tag = chart.TimeLine;
                if (chart.TimeLine == active)
                    index = torlafenListItem.IndexInParent;

                var list = chart.GetAxis(true);
                foreach (var axis in list)
                {
                    torlafenListItem = torlafenList.AddItem($"{axis}", 100, TorlafenListItemBeforeExpand, TorlafenListItemAfterExpand, TorlafenListItemRemove, false);
                    torlafenListItem.Tag = axis;
                    if (axis == active)
                        index = torlafenListItem.IndexInParent;
                }

                // The count check keeps an empty list from being indexed.
                if (torlafenList.Items.Count > index)
                    torlafenList.Items[index].Expanded = true;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("FillAxesList", ex, "error");
            }
        }

        /// <summary>
        /// Non-equity charts get a first 25 px row that has only an add button, which adds a new
        /// security. Each master series gets an item, and the last AddItem argument is true only
        /// for non-equity charts and series after the first.
        /// </summary>
        private void FillInstrumentsList(ChartingControl chart, AdSeries active)
        {
            try
            {
                torlafenList.Clear();

                if (!(chart is EquityChartingControl))
                {
                    var torlafenListItem = torlafenList.AddItem(string.Empty, 25, null, null, null, false);
                    torlafenListItem.checkEdit.Visible = false;
                    torlafenListItem.ShowExpandButton = false;
                    torlafenListItem.ShowAddButton = true;
                    torlafenListItem.RemoveAllowed = false;
                    torlafenListItem.OnAdd += delegate (TorlafenListItem item)
                    {
                        AddNewInstrument();
                    };
                }

                int index = 0;
                var list = chart.GetMasters(true, true);
                for (int i = 0; i < list.Count; i++)
                {
                    var torlafenListItem = torlafenList.AddItem(list[i].ToString(), 100, TorlafenListItemBeforeExpand, TorlafenListItemAfterExpand, TorlafenListItemRemove, !(chart is EquityChartingControl) && i > 0);
                    torlafenListItem.Tag = list[i];
                    if (list[i] == active)
                        index = torlafenListItem.IndexInParent;
                }

                // When active is not listed, index stays 0, which on non-equity charts is the
                // add-button row.
                if (torlafenList.Items.Count > index)
                    torlafenList.Items[index].Expanded = true;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("FillInstrumentsList", ex, "error");
            }
        }

        /// <summary>
        /// Builds an add-indicator row, one item for each indicator, and a "Volume Profile" item
        /// for each master series that builds a profile, then expands the item for active.
        /// </summary>
        private void FillIndicatorsList(ChartingControl chart, object active)
        {
            try
            {
                torlafenList.Clear();
                var torlafenListItem = torlafenList.AddItem(string.Empty, 25, null, null, null, false);
                torlafenListItem.checkEdit.Visible = false;
                torlafenListItem.ShowExpandButton = false;
                torlafenListItem.ShowAddButton = true;
                torlafenListItem.RemoveAllowed = false;
                torlafenListItem.OnAdd += delegate (TorlafenListItem item)
                {
                    AddNewIndicator();
                };

                int index = 0;
                var indicators = chart.AllIndicators;
                if (indicators != null)
                {
                    foreach (var indi in indicators)
                    {
                        torlafenListItem = torlafenList.AddItem($"{indi}", 100, TorlafenListItemBeforeExpand, TorlafenListItemAfterExpand, TorlafenListItemRemove);
                        torlafenListItem.Tag = indi;

                        if (indi is ciCommodityChannelIndex)
                        {
                            // On each expansion the bottom-line editor's minimum becomes minus its
                            // maximum, so negative levels can be entered; a maximum of 300 allows
                            // values down to -300.
                            torlafenListItem.BeforeExpand += (it, expand) =>
                                {
                                    if (!expand)
                                        return;

                                    var ctrls = it.ContainerPanel.Controls.Find("vcBottomLine", true);
                                    if (ctrls.Length == 1 && ctrls[0] is ValueWithColorEditor)
                                    {
                                        var control = (ValueWithColorEditor)ctrls[0];
                                        control._Value.Properties.MinValue = -control._Value.Properties.MaxValue;
                                    }
                                };
                        }
                        if (indi == active)
                            index = torlafenListItem.IndexInParent;
                    }
                }

                // Profiles belong to series, so the masters are read again to list them.
                var volumes = chart.GetMasters(true, true);
                if (volumes != null)
                    foreach (var volume in volumes)
                        if (volume.BuildProfile)
                        {
                            torlafenListItem = torlafenList.AddItem("Volume Profile", 100, TorlafenListItemBeforeExpand, TorlafenListItemAfterExpand, TorlafenListItemRemove);
                            torlafenListItem.Tag = volume.VolumeProfile;
                            if (volume.VolumeProfile == active)
                                index = torlafenListItem.IndexInParent;
                        }

                if (torlafenList.Items.Count > index)
                    torlafenList.Items[index].Expanded = true;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("FillInstrumentsList", ex, "error");
            }
        }

        /// <summary>
        /// Page names in tree order; each name's position is the index that SelectNode and
        /// FillProperties use.
        /// </summary>
        protected override List<string> GetTreeListItems()
        {
            return new List<string>() { "Основные", "Оси", "Инструменты", "Индикаторы", "Графические объекты", "Торговая область", "Сводка"};
        }

        /// <summary>
        /// Stops early when the chart lists this index in SkipPanelIndex. Pages 0, 5 and 6 show one
        /// editor for the chart, its trading area colours or its informator directly in the list.
        /// Pages 1 to 4 build item lists, and index 7 hosts the toolbar settings for the active
        /// control.
        /// </summary>
        protected void FillProperties(ChartingControl chart, int index, object active)
        {
            int height = 0;
            torlafenList.Clear();
            // the editor of the page before (Основные, Торговая область, Сводка) sits on the list itself
            if (ObjectProperties != null)
                ObjectProperties.Visible = false;
            if (chart.DisplayProperties.SkipPanelIndex.Contains(index))
                return;

            switch (index)
            {
                //chart
                case 0:
                    if (FillPropertiesPanel(chart, torlafenList, out height))
                        ObjectProperties.Visible = true;
                    break;
                //"Оси";
                case 1:
                    FillAxesList(chart, active as AcValueAxis);
                    break;
                //"Инструменты";
                case 2:
                    FillInstrumentsList(chart, active as AdSeries);
                    break;
                //"Индикаторы";
                case 3:
                    FillIndicatorsList(chart, active);
                    break;
                //"Графические объекты";
                case 4:
                    FillPrimitives(chart, active as AcPrimitive);
                    break;

                case 5:
                    if (FillPropertiesPanel(chart.TradingAreaColors, torlafenList, out height))
                        ObjectProperties.Visible = true;
                    break;
                case 6:
                    if (FillPropertiesPanel(chart.ChartInformator, torlafenList, out height))
                        ObjectProperties.Visible = true;
                    break;
                case 7://"ToolBar"
                    toolBarSettings.Dock = DockStyle.Fill;
                    toolBarSettings.LoadSettings(ActiveControl);
                    torlafenList.Controls.Add(toolBarSettings);

                    break;
            }
        }

        /// <summary>
        /// Lists only primitives without an owner, sorted by AcPrimitiveComparer, and expands the
        /// item for active or the first one.
        /// </summary>
        private void FillPrimitives(ChartingControl chart, IAcPrimitive active)
        {
            try
            {
                torlafenList.Clear();
                int index = 0;
                var primitives = chart.GetAllPrimitives(null);
                primitives.Sort((new AcPrimitiveComparer()).Compare);

                foreach (var prim in primitives)
                {
                    if (prim.Owner == null)
                    {
                        var torlafenListItem = torlafenList.AddItem(prim.ToString(), 100, TorlafenListItemBeforeExpand, TorlafenListItemAfterExpand, TorlafenListItemRemove);
                        torlafenListItem.Tag = prim;
                        if (prim == (IAcPrimitive)active)
                            index = torlafenListItem.IndexInParent;
                    }
                }

                if (torlafenList.Items.Count > index)
                    torlafenList.Items[index].Expanded = true;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("FillPrimitives", ex, "error");
            }
        }


        #region Callbacks
        public delegate bool FillGuiObjectsInForm(ChartFormPreferences inspector, object active);
        #endregion
        #region Properties
        /// <summary>
        /// Position of the focused tree node, or -1 when no node is focused.
        /// </summary>
        public int Index
        {
            get { return treeListObjects.FocusedNode == null ? -1 : treeListObjects.Nodes.IndexOf(treeListObjects.FocusedNode); }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Picking a page rebuilds the right side directly, handing the node's Tag to
        /// FillProperties as the active object.
        /// </summary>
        protected override void treeListObjects_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            if (e.Node != null)
            {
                var index = treeListObjects.Nodes.IndexOf(e.Node);
                torlafenList.Clear();
                FillProperties(ActiveControl as ChartingControl, index, e.Node.Tag);
            }
            else
                torlafenList.Clear();
        }

        protected override void treeListObjects_Click(object sender, EventArgs e)
        {
            DevExpress.XtraTreeList.TreeListHitInfo hi = treeListObjects.CalcHitInfo(treeListObjects.PointToClient(MousePosition));
        }
        protected override void treeListObjects_ColumnButtonClick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Commits the open editor's changes unless page 6 is focused, then notifies and repaints
        /// the chart if anything changed. The parent form's template is saved whenever a node is
        /// focused. The engine selection made on expand is cleared for any charting control.
        /// </summary>
        protected override void Apply()
        {
            var node = treeListObjects.FocusedNode;
            if (node != null)
            {
                if(treeListObjects.Nodes.IndexOf(node) != 6)
                {
                    bool updated = false, revalidated = false, withReset = false;
                    var autoUpdatable = new List<AcPropertyDefinition>();
                    updated = ObjectProperties.ApplyChanges(out revalidated, out withReset, autoUpdatable);
                    if (updated)
                    {
                        ActiveControl.ChangesWasMade(withReset, autoUpdatable);
                        ActiveControl.Invalidate(true);
                    }
                }
                Config.Instance.Templates.SaveTemplate(parentForm);
            }
            if (ActiveControl is ChartingControl)
                (ActiveControl as ChartingControl)._chartEngine.ClearSelectedObject();
        }
        #endregion

        /// <summary>
        /// Opens the indicator dialog at the cursor position for the active chart.
        /// </summary>
        private void AddNewIndicator()
        {
            var point = Cursor.Position;
            ChartManager.Instance.ShowIndicatorsDialog(ActiveControl as ChartingControl, out _, point, HorizontalAlignment.Left);
        }

        /// <summary>
        /// A newly added security reopens the instruments page with itself as the active object, so
        /// its item is expanded.
        /// </summary>
        private void AddNewInstrument()
        {
            var added = (ActiveControl as ChartingControl).AddNewSecurity();
            if (added != null)
                FillProperties(ActiveControl as ChartingControl, 2, added);
        }

        /// <summary>
        /// Disposes the designer container before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartFormPreferences));
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PanelBack)).BeginInit();
            this.PanelBack.SuspendLayout();
            this.SuspendLayout();
            // 
            // simpleButtonCancel
            // 
            resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
            // 
            // dropDownButtonOK
            // 
            this.dropDownButtonOK.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Show;
            this.dropDownButtonOK.DropDownControl = null;
            resources.ApplyResources(this.dropDownButtonOK, "dropDownButtonOK");
            // 
            // simpleButtonApply
            // 
            resources.ApplyResources(this.simpleButtonApply, "simpleButtonApply");
            // 
            // PanelBack
            // 
            resources.ApplyResources(this.PanelBack, "PanelBack");
            // 
            // ChartFormPreferences
            // 
            this.Appearance.Options.UseFont = true;
            resources.ApplyResources(this, "$this");
            this.Name = "ChartFormPreferences";
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PanelBack)).EndInit();
            this.PanelBack.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
