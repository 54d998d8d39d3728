/*
 * Shows the parameters of one trading-system instance as a two-column tree whose seven top-level
 * group rows, built in InitializeComponent, are reached by position through NodeIdx. SetMTS
 * subscribes to the worker report's state changes and, when the instance changes, clears and
 * refills each group's child rows. While drawing, the left cell of each editable group row gets a
 * framed edit button whose rectangle is stored in the row's Tag. A click inside that rectangle
 * opens one of the static Edit* dialogs, which writes the result back to the instance and then
 * runs a callback that rebuilds that group's rows. Every edit path depends on CanEdit, which is
 * true only while the report's state is Stopped.
 */
using MTS;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using SELRABEX.Common.Helpers;
using Core;
using Core.Extensions;
using GUI.MAT.StopRuleControls;
using TA.Script;

namespace GUI.MAT
{
    public partial class MTSParameters : XtraUserControl
    {
        /// <summary>
        /// Raised only after the report-type dialog has been saved and its group rows rebuilt, so
        /// listeners can recalculate whatever report they show.
        /// </summary>
        public event Action QueryUpdateReportEvent;

        /// <summary>
        /// Instance currently shown; SetMTS compares against it by reference to decide whether to
        /// rebuild.
        /// </summary>
        private IParametersOfMTS _MTS;
        public IParametersOfMTS MTS { get { return _MTS; } }

        /// <summary>
        /// Report whose StateChanged event this control handles; it drives CanEdit, test-mode
        /// layout and the bottom panel height.
        /// </summary>
        public IWorkerReport workerReport;
        public IWorkerReport WorkerReport { get { return workerReport; } }

        /// <summary>
        /// Brushes and pens keyed by skin colour names; GetBrush and GetPen look up exactly the two
        /// keys added in the constructor.
        /// </summary>
        private Dictionary<string, SolidBrush> brushes = new Dictionary<string, SolidBrush>();
        private Dictionary<string, Pen> pens = new Dictionary<string, Pen>();

        public MTSParameters()
        {
            InitializeComponent();

            // Colours come from the default skin as it is at construction; the tools are created
            // once and reused for every painted cell.
            Skin currentSkin = CommonSkins.GetSkin(UserLookAndFeel.Default);
            brushes.Add(CommonColors.WindowText, new SolidBrush(currentSkin.Colors[CommonColors.WindowText]));
            brushes.Add(CommonColors.DisabledText, new SolidBrush(currentSkin.Colors[CommonColors.DisabledText]));
            pens.Add(CommonColors.WindowText, new Pen(currentSkin.Colors[CommonColors.WindowText]));
            pens.Add(CommonColors.DisabledText, new Pen(currentSkin.Colors[CommonColors.DisabledText]));
        }

        /// <summary>
        /// Detaches from the report first so the report no longer calls back into a disposed
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (workerReport != null)
            {
                workerReport.StateChanged -= workerReport_StateChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The event can arrive on a worker thread; Invoke runs the repaint and panel resize
        /// synchronously on the UI thread, otherwise they run directly.
        /// </summary>
        private void workerReport_StateChanged(IWorkerReport workerReport)
        {
            Action action = () =>
            {
                Refresh();
                SetPanelHeight();
            };
            if (InvokeRequired)
            {
                Invoke(action);
                return;
            }
            action();
        }

        /// <summary>
        /// Always re-binds the StateChanged handler and resizes the panel, even when the instance
        /// is unchanged. The tree is rebuilt only when force is set or a different instance
        /// reference is passed, which lets callers refresh the same instance with force.
        /// </summary>
        public void SetMTS(IParametersOfMTS parametersOfMTSParam, IWorkerReport workerReportParam, bool force = false)
        {
            if (workerReport != null)
            {
                workerReport.StateChanged -= workerReport_StateChanged;
            }
            workerReport = workerReportParam;
            if (workerReport != null)
            {
                workerReport.StateChanged += workerReport_StateChanged;
            }
            SetPanelHeight();
            // All seven groups are emptied before refilling, so rows from the previous instance
            // never remain; with a null instance the groups stay empty but keep their visibility.
            if (force || _MTS != parametersOfMTSParam)
            {
                _MTS = parametersOfMTSParam;
                GetNode(NodeIdx.Inputs).Nodes.Clear();
                GetNode(NodeIdx.Parameters).Nodes.Clear();
                GetNode(NodeIdx.LimitParameters).Nodes.Clear();
                GetNode(NodeIdx.TestFillType).Nodes.Clear();
                GetNode(NodeIdx.StopRules).Nodes.Clear();
                GetNode(NodeIdx.TimeInterval).Nodes.Clear();
                GetNode(NodeIdx.ReportType).Nodes.Clear();
                
                // Test runs show the signal-execution group and hide stop rules; live runs and a
                // null report do the opposite.
                if (workerReportParam != null && workerReportParam.IsTest)
                {
                    GetNode(NodeIdx.TestFillType).Visible = true;
                    GetNode(NodeIdx.StopRules).Visible = false;
                }
                else
                {
                    GetNode(NodeIdx.TestFillType).Visible = false;
                    GetNode(NodeIdx.StopRules).Visible = true;
                }
                

                if (parametersOfMTSParam != null)
                {
                    var inputs = _MTS.GetInputs();
                    // Each input becomes a name row marked with " (T)" when it is the trading
                    // input or the only input, so a single input is always marked; the second
                    // column holds the security and its timeframe name.
                    FillNode(NodeIdx.Inputs, inputs.Select(x => new[] {  String.Format("{0}{1}", x.Name, (x.IsForTrading || inputs.Count == 1) ? " (T)" : ""), String.Format("{0} ({1})", x.VirtualSecurity, x.Timeframe.ToTimeframeName()) }).ToList());

                    FillParametersNode();
                    FillPositionNode(parametersOfMTSParam, workerReportParam);
                    FillNode(NodeIdx.TestFillType, new List<string[]>() { new[] { "Исполнение сигнала", _MTS.FillMarketType.GetDescription() } });
                    FillStopRulesNode();
                    FillTimeIntervalNode();
                    FillReportType();
                }
                tlParameters.ExpandAll();
            }
        }

        /// <summary>
        /// Without a report there is no report type to show, so the group stays empty.
        /// </summary>
        private void FillReportType()
        {
            if (workerReport == null)
            {
                return;
            }
            FillNode(NodeIdx.ReportType, new List<string[]>() { new[] { "Метод расчета отчета и учетной цены", workerReport.ReportType.GetDescription() } });
        }

        /// <summary>
        /// Nothing is added when the instance returns null strings; the getter is called twice,
        /// once to check and once to fill.
        /// </summary>
        private void FillStopRulesNode()
        {
            if (_MTS.GetStopRulesStrings() != null)
            FillNode(NodeIdx.StopRules, _MTS.GetStopRulesStrings());
        }

        private void FillTimeIntervalNode()
        {
            if (_MTS.GetTimeManagementListStrings() != null)
            FillNode(NodeIdx.TimeInterval, _MTS.GetTimeManagementListStrings());
        }

        /// <summary>
        /// Builds the launch-parameter group: limits use N0, giving whole numbers with group
        /// separators (1500 becomes "1,500" under an English culture), and both commissions use two
        /// decimals. The chat-notification row is appended only for adviser reports.
        /// </summary>
        private void FillPositionNode(IParametersOfMTS parametersOfMTSParam, IWorkerReport workerReportParam)
        {
            List<string[]> lst = new List<string[]>()
            {
                new[] {"Режим работы", parametersOfMTSParam.WorkingMode.GetDescriptionAttribute().Description},
                new[] {"Тип", parametersOfMTSParam.LimitType.GetDescriptionAttribute().Description},
                new[] {"Максимальное количество", parametersOfMTSParam.MaxLong.ToString("N0")},
                new[] {"Минимальное количество", parametersOfMTSParam.MinShort.ToString("N0")},
                new[] {"Проскальзывание в ордерах", parametersOfMTSParam.GetSlippageString()},
                new[] {"Название робота", parametersOfMTSParam.StrategyPseudonym},
                new[] {"Комиссия", parametersOfMTSParam.Commission.ToString("F2")},
                new[] {"Комиссия РЕПО", parametersOfMTSParam.RepoCommission.ToString("F2")},
            };
            if (workerReportParam != null && workerReportParam.IsAdviser)
            {
                lst.Add(new[] { "Отправка сигнала в чат", parametersOfMTSParam.NotifyChat ? "Да" : "Нет" });
            }
            FillNode(NodeIdx.LimitParameters, lst);
        }

        /// <summary>
        /// The cast throws if the instance returns a parameter of another type. G8 keeps up to
        /// eight significant digits, so 3.14159265 is shown as 3.1415927.
        /// </summary>
        private void FillParametersNode()
        {
            FillNode(NodeIdx.Parameters, MTS.GetParameters().Cast<AdsFuncParameter>().Select(x => new[] { x._Name, x.parValue.ToString("G8"), x._Description }).ToList());
        }

        /// <summary>
        /// Each string array becomes one child row of the chosen group, its values filling the
        /// columns in order; the group is expanded afterwards.
        /// </summary>
        private void FillNode(NodeIdx index, List<string[]> list)
        {
            var node = GetNode(index);
            foreach (var param in list)
            {
                node.Nodes.Add(param);
            }
            node.ExpandAll();
        }

        /// <summary>
        /// Indexes the root node collection directly, so this only works while NodeIdx matches the
        /// top-level node order built in InitializeComponent.
        /// </summary>
        private TreeListNode GetNode(NodeIdx index)
        {
            return tlParameters.Nodes[(int)index];
        }

        private bool _ReadOnly;
        /// <summary>
        /// The value is only stored; drawing and click handling go by CanEdit, not by this flag.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                SetReadOnly(value);
            }
        }

        void SetReadOnly(bool value)
        {
            _ReadOnly = value;
        }

        /// <summary>
        /// Height 0 hides the bottom info panel. It is shown at 30 pixels only for a live
        /// (non-test) report that is not stopped, the case where editing is blocked.
        /// </summary>
        private void SetPanelHeight()
        {
            if (workerReport == null || workerReport.IsTest)
            {
                panelControl1.Height = 0;
            }
            else
            {
                panelControl1.Height = CanEdit ? 0 : 30;
            }
        }

        /// <summary>
        /// Editing is allowed only when a report exists and its state is exactly Stopped; any other
        /// state, including running, returns false.
        /// </summary>
        private bool CanEdit
        {
            get
            {
                if (workerReport == null)
                {
                    return false;
                }
                if (workerReport.StateOfWork == WorkingStates.Stopped)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Custom painting applies only to the left column of the five editable group rows; other
        /// cells and a missing report keep default drawing.
        /// </summary>
        private void tlParameters_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Column != tlcolLeft)
            {
                return;
            }
            if (workerReport == null)
            {
                return;
            }
            List<TreeListNode> editableNodes = new List<TreeListNode>()
            {
                GetNode(NodeIdx.Parameters),
                GetNode(NodeIdx.LimitParameters),
                GetNode(NodeIdx.StopRules),
                GetNode(NodeIdx.TimeInterval),
                GetNode(NodeIdx.ReportType)
            };
            if (editableNodes.Contains(e.Node))
            {
                // The text is drawn manually and Handled is set, so the default painter does not
                // draw over the button.
                e.Graphics.DrawString(e.CellText, e.Appearance.Font, e.Appearance.GetForeBrush(e.Cache), e.Bounds, e.Appearance.GetStringFormat());
                e.Handled = true;

                // Test reports get the caption but no edit button and no new rectangle in Tag.
                if (workerReport.IsTest)
                {
                    return;
                }

                SizeF stringSize = e.Graphics.MeasureString("Редактировать", e.Appearance.Font);
                // The button starts 100 pixels left of the cell's right edge, is the caption width
                // plus 5 wide and one pixel shorter than the row. For a cell spanning x 0..250 it
                // starts at x 150.
                Rectangle bound = new Rectangle(e.Bounds.X + e.Bounds.Width - 100, e.Bounds.Y, (int)stringSize.Width + 5, e.Bounds.Height - 1);
                
                // The caption is drawn in the button rectangle narrowed by 5 pixels on each side.
                Rectangle boundWithOffset = Rectangle.Inflate(bound, -5, 0);
                // The click handler reads this rectangle back to decide whether the click hit the
                // button.
                e.Node.Tag = bound;
                
                // The current cursor position decides whether the outline is drawn thicker as a
                // hover effect.
                TreeListHitInfo hitInfo = tlParameters.CalcHitInfo(tlParameters.PointToClient(Cursor.Position));
                e.Graphics.DrawRectangle(GetPen(workerReport.StateOfWork, bound.Contains(hitInfo.MousePoint)), bound);
                e.Graphics.DrawString("Редактировать", e.Appearance.Font, GetBrush(workerReport.StateOfWork), boundWithOffset, e.Appearance.GetStringFormat());
            }
        }

        /// <summary>
        /// Editable state gives the normal text colour, otherwise the disabled text colour.
        /// </summary>
        private SolidBrush GetBrush(WorkingStates states)
        {
            if (CanEdit)
            {
                return brushes[CommonColors.WindowText];
            }
            return brushes[CommonColors.DisabledText];
        }

        /// <summary>
        /// The same Pen objects are shared, so their width is reset on every call: 2 only when
        /// hovered and editable, 1 otherwise.
        /// </summary>
        private Pen GetPen(WorkingStates states, bool insideRect)
        {
            var pen = pens[CommonColors.DisabledText];
            if (CanEdit)
            {
                pen = pens[CommonColors.WindowText];
            }
            if (insideRect && CanEdit)
            {
                pen.Width = 2;
            }
            else
            {
                pen.Width = 1;
            }
            return pen;
        }

        /// <summary>
        /// Every mouse move repaints the whole control so the hover outline follows the cursor.
        /// </summary>
        private void tlParameters_MouseMove(object sender, MouseEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Ignores clicks unless editing is allowed, the clicked row carries a button rectangle in
        /// Tag, and the click point falls inside it. The row is then matched by reference against
        /// the group nodes, and the matching Edit* dialog gets a callback that clears that group
        /// and refills it from the instance.
        /// </summary>
        private void tlParameters_MouseClick(object sender, MouseEventArgs e)
        {
            if (workerReport == null)
            {
                return;
            }
            if (!CanEdit)
            {
                return;
            }
                TreeListNode nodeParams = GetNode(NodeIdx.Parameters);
                TreeListNode nodeLimit = GetNode(NodeIdx.LimitParameters);
                TreeListNode nodeStopRules = GetNode(NodeIdx.StopRules);
                TreeListNode nodeTimeInterval = GetNode(NodeIdx.TimeInterval);
                TreeListNode nodeReportType = GetNode(NodeIdx.ReportType);
                TreeListHitTest hitTest = tlParameters.ViewInfo.GetHitTest(e.Location);
                if (hitTest.Node != null)
                {
                    Rectangle bounds;
                    if (hitTest.Node.Tag is Rectangle)
                    {
                        bounds = (Rectangle)hitTest.Node.Tag;
                        if (!bounds.Contains(e.Location))
                        {
                            return;
                        }
                        if (hitTest.Node == nodeParams)
                        {
                            Action action = () =>
                            {
                                GetNode(NodeIdx.Parameters).Nodes.Clear();
                                FillParametersNode();
                            };
                            EditParameters(BaseForm, workerReport, MTS, action);
                        }
                        if (hitTest.Node == nodeLimit)
                        {
                            Action action = () =>
                            {
                                GetNode(NodeIdx.LimitParameters).Nodes.Clear();
                                FillPositionNode(MTS, workerReport);
                            };
                            EditLimitParameters(BaseForm, workerReport, MTS, action);
                        }
                        if (hitTest.Node == nodeStopRules)
                        {
                            Action action = () =>
                            {
                                GetNode(NodeIdx.StopRules).Nodes.Clear();
                                FillStopRulesNode();
                            };
                            EditStopRules(BaseForm, workerReport, MTS, action);
                        }
                        if (hitTest.Node == nodeTimeInterval)
                        {
                            Action action = () =>
                            {
                                GetNode(NodeIdx.TimeInterval).Nodes.Clear();
                                FillTimeIntervalNode();
                            };
                            EditTimeIntervals(BaseForm, workerReport, MTS, action);
                        }
                        if (hitTest.Node == nodeReportType)
                        {
                            Action action = () =>
                            {
                                GetNode(NodeIdx.ReportType).Nodes.Clear();
                                FillReportType();
                                if (QueryUpdateReportEvent != null)
                                {
                                    // The report-type change also notifies listeners after the
                                    // rows are refilled.
                                    QueryUpdateReportEvent();
                                }
                        };
                            EditReportType(BaseForm, workerReport, MTS, action);
                        }
                    }
                }
            
        }

        /// <summary>
        /// If the serialized time rules fail to deserialize, the error is logged and no dialog
        /// opens.
        /// </summary>
        internal static void EditTimeIntervals(BaseForm baseForm, IWorkerReport workerReport, IParametersOfMTS mts, Action afterAction = null)
        {
            TimeManagementRulesList timeIntervalList = null;
            try
            {
                timeIntervalList = TimeManagementRulesList.CreateByDeserialize(mts.GetTimeManagementListSerialized());
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Error at EditStopRules: ", ex, "charting");
                return;
            }
            // Saving templates inside the editor replaces the stored template list immediately,
            // independent of whether the dialog is later confirmed.
            var templateTimeManagementList = TemplatesTimeManagementRulesList.Load();
            using (AddTimeRulesToWorker controlForEdit = new AddTimeRulesToWorker(timeIntervalList, templateTimeManagementList))
            {
                controlForEdit.OnSaveTemplateList += (List<ITimeManagementRule> list) =>
                {
                    templateTimeManagementList.SetList(list);
                };
                using (BaseDialogForm dialog = new BaseDialogForm(controlForEdit, String.Format("Редактирование интервалов работы {0}", workerReport.StrategyName), null, true, true, "Сохранить"))
                {
                    dialog.StartPosition = FormStartPosition.CenterParent;
                    // Rules are written back and the callback run only when the dialog returns OK;
                    // cancel leaves the instance unchanged.
                    if (dialog.ShowDialog(baseForm) == DialogResult.OK)
                    {
                        mts.SetTimeManagementList(controlForEdit.GetTimeIntervalsList(), false);
                        if (afterAction != null)
                        {
                            afterAction();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The editor is initialised from the report and instance; on OK the new report type is
        /// applied with a recalculation before the callback runs.
        /// </summary>
        internal static void EditReportType(BaseForm baseForm, IWorkerReport workerReport, IParametersOfMTS mts, Action afterAction = null)
        {
            using (StrategyReportTypeEdit controlForEdit = new StrategyReportTypeEdit())
            {
                controlForEdit.InitPositions(workerReport, mts);
                using (BaseDialogForm dialog = new BaseDialogForm(controlForEdit, String.Format("Редактирование {0}", workerReport.StrategyName), null, true, true, "Сохранить"))
                {
                    dialog.StartPosition = FormStartPosition.CenterParent;
                    if (dialog.ShowDialog(baseForm) == DialogResult.OK)
                    {
                        mts.ChangeReportTypeAndRecalc(controlForEdit.NewReportType);
                        if (afterAction != null)
                        {
                            afterAction();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null serialized value opens the editor with an empty rule list; a deserialization
        /// error is logged and no dialog opens.
        /// </summary>
        internal static void EditStopRules(BaseForm baseForm, IWorkerReport workerReport, IParametersOfMTS mts, Action afterAction = null)
        {
            StopRulesList stopRulesList = null;
            try
            {
                string serialized = mts.GetStopRulesSerialized();
                if (serialized != null)
                {
                    stopRulesList = StopRulesList.CreateByDeserialize(serialized);
                }
                else
                {
                    stopRulesList = new StopRulesList(new List<IStopRule>());
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Error at EditStopRules: ", ex, "charting");
                return;
            }
            using (AllRuleControls controlForEdit = new AllRuleControls(0, workerReport, mts, stopRulesList))
            {
                using (BaseDialogForm dialog = new BaseDialogForm(controlForEdit, String.Format("Редактирование {0}", workerReport.StrategyName), null, true, true, "Сохранить"))
                {
                    dialog.StartPosition = FormStartPosition.CenterParent;
                    if (dialog.ShowDialog(baseForm) == DialogResult.OK)
                    {
                        // Rules from the editor replace the instance's stop rules only on OK.
                        mts.SetStopRules(controlForEdit.GetRules());
                        if (afterAction != null)
                        {
                            afterAction();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The editor's OkEnableChanged event drives the dialog's OK button, so the dialog cannot
        /// be confirmed while the editor reports invalid input.
        /// </summary>
        internal static void EditLimitParameters(BaseForm baseForm, IWorkerReport workerReport, IParametersOfMTS mts, Action afterAction = null)
        {
            using (StrategyLimitParametersEdit controlForEdit = new StrategyLimitParametersEdit())
            {
                controlForEdit.InitPositions(workerReport, mts);
                using (BaseDialogForm dialog = new BaseDialogForm(controlForEdit, String.Format("Редактирование {0}", workerReport.StrategyName), null, true, true, "Сохранить"))
                {
                    controlForEdit.OkEnableChanged += delegate (Boolean enabled) { dialog.SetButtonOkEnabled(enabled); };
                    dialog.StartPosition = FormStartPosition.CenterParent;
                    
                    if (dialog.ShowDialog(baseForm) == DialogResult.OK)
                    {
                        // Long and short limits, slippage and the robot name are written together
                        // in one call.
                        mts.SetStartParameters(controlForEdit.LongLimit, controlForEdit.ShortLimit, controlForEdit.Slippage, controlForEdit.Pseudonym);
                        if (afterAction != null)
                        {
                            afterAction();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns without a dialog when the report has no account. The editor receives the long
        /// limit as an int and the short limit forced negative, so a MinShort of 200 or -200 both
        /// become -200.
        /// </summary>
        internal static void EditCurrentPosition(
            BaseForm baseForm, IWorkerReport workerReport, IParametersOfMTS mts, IWorker worker,
            Action afterAction = null)
        {
            if (String.IsNullOrWhiteSpace(workerReport.Account))
            {
                return;
            }

            using (StrategyCurrentPositionEdit controlForEdit = new StrategyCurrentPositionEdit())
            {
                controlForEdit.InitPositions(workerReport, (Int32)mts.MaxLong, -Math.Abs((Int32)mts.MinShort));
                using (BaseDialogForm dialog = new BaseDialogForm(controlForEdit, String.Format("Редактирование текущей позиции {0}", workerReport.StrategyName), null, true, true, "Сохранить"))
                {
                    controlForEdit.OkEnableChanged += delegate (Boolean enabled) { dialog.SetButtonOkEnabled(enabled); };
                    dialog.StartPosition = FormStartPosition.CenterParent;

                    if (dialog.ShowDialog(baseForm) == DialogResult.OK)
                    {
                        // The new position and its price are applied only on OK; afterAction is
                        // not called in this method.
                        mts.SetCurrentPosition(controlForEdit.Price, controlForEdit.NewCurrentPosition);
                    }
                }
            }
        }

        /// <summary>
        /// After the new values are stored, a robot that has indicators to draw and an owning form
        /// gets a chart message sent for one of its inputs.
        /// </summary>
        internal static void EditParameters(BaseForm baseForm, IWorkerReport workerReport, IParametersOfMTS mts, Action afterAction = null)
        {
            using (StrategyParameters controlForEdit = new StrategyParameters())
            {
                controlForEdit.InitParameters(mts.GetParameters());
                using (BaseDialogForm dialog = new BaseDialogForm(controlForEdit, String.Format("Редактирование параметров {0}", workerReport.StrategyName), null, true, true, "Сохранить"))
                {
                    dialog.StartPosition = FormStartPosition.CenterParent;
                    if (dialog.ShowDialog(baseForm) == DialogResult.OK)
                    {
                        controlForEdit.SetParametersToMts(mts);

                        if (mts.IndicatorsToDraw != null && mts.IndicatorsToDraw.Count > 0 && baseForm != null)
                        {
                            var inputs = mts.GetInputs();
                            if (inputs == null || inputs.Count == 0)
                            {
                                // Returning here also skips afterAction, so the tree rows are not
                                // refreshed in this case.
                                return;
                            }

                            // A single input is used as is; with several, the first trading input
                            // is chosen, and if none is marked no message is sent.
                            AdsInput selectedInput = inputs[0];
                            if (inputs.Count > 1)
                            {
                                selectedInput = inputs.FirstOrDefault(i => i.IsForTrading);
                            }

                            if (selectedInput != null)
                            {
                                // The as-cast passes null when the instance is not an MTSWorker.
                                SelectedRobotMessage selectedRobotMessage = new SelectedRobotMessage(selectedInput.IdFI, selectedInput.Timeframe, mts as MTSWorker, false);
                                selectedRobotMessage.AddIndicatorsToDraw(mts.IndicatorsToDraw);
                                baseForm.SendMessage(selectedRobotMessage, true);
                            }
                        }

                        if (afterAction != null)
                        {
                            afterAction();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Owner form for every dialog opened from clicks and the target of chart messages from
        /// EditParameters.
        /// </summary>
        public BaseForm BaseForm { get; set; }

        /// <summary>
        /// Positions of the top-level rows in the tree; the order must match the order in which
        /// InitializeComponent appends them.
        /// </summary>
        private enum NodeIdx
        {
            Inputs = 0,
            Parameters = 1,
            LimitParameters = 2,
            TestFillType = 3,
            StopRules = 4,
            TimeInterval = 5,
            ReportType = 6
        }
    }
}
