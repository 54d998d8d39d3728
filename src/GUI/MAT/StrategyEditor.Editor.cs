/*
 * Drives a wizard that turns a strategy into script source and builds it. LoadItem reads
 * ActiveItem's source into the editors: inputs and parameters through the compiler's initializer,
 * rules by parsing OnUpdate, and chart commands by scanning AddChartIndicator lines. In
 * constructor mode, GenerateSource writes the whole script from those lists; otherwise
 * CurrentSource patches the typed text with the name, description and algorithm. Build compiles
 * that source into a TorlafenScriptStrategy, and Save writes it through ScriptLibrary. The loading
 * flag mutes tab and wizard events while controls are refilled, and the page-changing handler lets
 * a page be left only after validation or a successful build.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using DevExpress.XtraWizard;
using GUI.Charting;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA;
using TA.Script;

namespace GUI.MAT
{
    /// <summary>
    /// The strategy wizard: a new strategy (from the template or from an existing strategy's
    /// file), its name and description, its algorithm (rules of conditions and actions, inputs
    /// and parameters in the constructor, or the source code itself), the indicators its robots
    /// draw on the chart, then build and save. ActiveItem is the strategy edited.
    /// </summary>
    public partial class StrategyEditor
    {
        #region designer fields
        private LordaRex.AdScriptEditor tecScript;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarButtonItem bbiRenameCondition;
        private DevExpress.XtraBars.BarButtonItem bbiKillCondition;
        private DevExpress.XtraBars.BarButtonItem bbiCopy;
        private DevExpress.XtraBars.BarButtonItem bbiInsert;
        private DevExpress.XtraBars.BarButtonItem bbiSaveTemplate;
        private DevExpress.XtraBars.BarButtonItem bbiLoadFromTemplate;
        private DevExpress.XtraEditors.ListBoxControl lbxMessages;
        private System.Windows.Forms.ImageList ilTreeNodes;
        private System.Windows.Forms.ImageList ilGrids;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraBars.PopupMenu pmConditions;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.SplitContainerControl sccRight;
        private DevExpress.XtraEditors.SimpleButton sbAddSeries;
        private DevExpress.XtraEditors.SimpleButton sbAddParameter;
        private DevExpress.XtraEditors.ComboBoxEdit cbxGroup;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit chkOnCloseBar;
        private DevExpress.XtraEditors.TextEdit teMTSName;
        private DevExpress.XtraEditors.MemoEdit memDescription;
        private DevExpress.XtraEditors.LabelControl lcDefinition;
        private DevExpress.XtraTab.XtraTabControl tcConditions;
        private DevExpress.XtraTab.XtraTabPage tpEnterLong;
        private DevExpress.XtraEditors.PanelControl pcConditions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel13;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private DevExpress.XtraGrid.GridControl gridLookFor;
        private DevExpress.XtraGrid.Views.Grid.GridView gvLookFor;
        private DevExpress.XtraGrid.Columns.GridColumn colCondition;
        private DevExpress.XtraGrid.Columns.GridColumn colConditionEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beChangeCondition;
        private DevExpress.XtraGrid.Columns.GridColumn colRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beRemove;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.SimpleButton sbAddCondition;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private DevExpress.XtraGrid.GridControl gridWhatToDo;
        private DevExpress.XtraGrid.Views.Grid.GridView gvWhatToDo;
        private DevExpress.XtraGrid.Columns.GridColumn colAction;
        private DevExpress.XtraGrid.Columns.GridColumn colActionEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beChangeAction;
        private DevExpress.XtraGrid.Columns.GridColumn colRemoveAction;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beRemoveAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel12;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.SimpleButton sbAddAction;
        private DevExpress.XtraTab.XtraTabPage tpNew;
        private DevExpress.XtraGrid.GridControl gridParameters;
        private DevExpress.XtraGrid.Views.Grid.GridView gvParameters;
        private DevExpress.XtraGrid.Columns.GridColumn colParamName;
        private DevExpress.XtraGrid.Columns.GridColumn colParamType;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox icmbxParamType;
        private DevExpress.XtraGrid.Columns.GridColumn colParamEqual;
        private DevExpress.XtraGrid.Columns.GridColumn colParamValue;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit paramValueItemTextEdit;
        private DevExpress.XtraGrid.Columns.GridColumn colParamDescription;
        private DevExpress.XtraGrid.Columns.GridColumn colParamRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beParamRemove;
        private DevExpress.XtraGrid.GridControl gridSeries;
        private DevExpress.XtraGrid.Views.Grid.GridView gvSeries;
        private DevExpress.XtraGrid.Columns.GridColumn colSeriesName;
        private DevExpress.XtraGrid.Columns.GridColumn colSeriesType;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox icmbxInputType;
        private DevExpress.XtraGrid.Columns.GridColumn colSeriesTimeframe;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beTimeframe;
        private DevExpress.XtraGrid.Columns.GridColumn colSeriesValue;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beSeries;
        private DevExpress.XtraGrid.Columns.GridColumn colSeriesRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit beSeriesRemove;
        private DevExpress.XtraGrid.Columns.GridColumn colForTrading;
        private GUI.Charting.AdTimeFramePopup TimeFramePopup;
        private DevExpress.XtraEditors.SimpleButton sbSave;
        private DevExpress.XtraEditors.SimpleButton sbBuild;
        private DevExpress.XtraBars.PopupMenu ppmTemplates;
        private DevExpress.XtraWizard.WizardControl strategyWizardControl;
        private DevExpress.XtraWizard.WelcomeWizardPage _strategyWelcomeWizardPage;
        private DevExpress.XtraEditors.ComboBoxEdit _existingStrategyPath;
        private DevExpress.XtraEditors.CheckEdit _useExistingStrategyCheck;
        private DevExpress.XtraWizard.WizardPage _strategyDescriptionWizardPage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl lcName;
        private DevExpress.XtraWizard.CompletionWizardPage _strategyCompletionWizardPage;
        private DevExpress.XtraWizard.WizardPage _strategyAlgorithmWizardPage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel15;
        private DevExpress.XtraTab.XtraTabControl _editorTabControl;
        private DevExpress.XtraTab.XtraTabPage _editorSourceCodeTabPage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel17;
        private DevExpress.XtraTab.XtraTabPage _editorConstructorTabPage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel14;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel16;
        private DevExpress.XtraEditors.SimpleButton _editingModeChangeButton2;
        private DevExpress.XtraEditors.SimpleButton _unblockCodeButton;
        private DevExpress.XtraWizard.WizardPage _strategyAddChartWizardPage;
        private DevExpress.XtraEditors.SimpleButton sbAddIndicator;
        private DevExpress.XtraGrid.GridControl gcCommands;
        private DevExpress.XtraGrid.Views.Grid.GridView gvCommands;
        private DevExpress.XtraGrid.Columns.GridColumn gcCommandName;
        private DevExpress.XtraGrid.Columns.GridColumn gcDelete;
        #endregion

        /// <summary>
        /// The prefix that marks a chart command, both when LoadItem scans source lines and when
        /// sbAddIndicator_Click accepts a typed command.
        /// </summary>
        private const string ChartIndicatorCommand = "AddChartIndicator(";

        /// <summary>
        /// These binding lists feed the grids directly. The add and remove handlers change them and
        /// ActiveItem together, while LoadItem refills them from the source.
        /// </summary>
        private readonly BindingList<AdsInput> inputs = new BindingList<AdsInput>();
        private readonly BindingList<AdsFuncParameter> parameters = new BindingList<AdsFuncParameter>();
        private readonly BindingList<ChartCommand> commands = new BindingList<ChartCommand>();
        /// <summary>
        /// The if-then blocks of OnUpdate. After LoadItem, and after a rule is closed, the list is
        /// never empty, because an empty AdsIfThenAction is added back.
        /// </summary>
        private readonly List<AdsIfThenAction> rules = new List<AdsIfThenAction>();
        /// <summary>
        /// True for a new strategy. It decides the first wizard page and the duplicate-name check,
        /// and it forces constructor mode in LoadItem.
        /// </summary>
        private bool isNew;
        /// <summary>
        /// True while the constructor owns the code: CurrentSource then regenerates the script from
        /// the lists and ignores the text editor.
        /// </summary>
        private bool constructorMode;
        /// <summary>
        /// Set while controls are refilled, so tab and wizard events don't mistake those changes
        /// for user actions.
        /// </summary>
        private bool loading;
        /// <summary>
        /// The last copied condition (AdsIF) or action (AdsAction); Insert is enabled only in the
        /// grid of the matching kind.
        /// </summary>
        private object copied;

        /// <summary>
        /// Binds the three grids to their lists once. The parameter type combo gets one item per
        /// enumAllowedTypes value, with no image.
        /// </summary>
        public StrategyEditor()
        {
            InitializeComponent();
            gridSeries.DataSource = inputs;
            gridParameters.DataSource = parameters;
            gcCommands.DataSource = commands;
            foreach (enumAllowedTypes type in Enum.GetValues(typeof(enumAllowedTypes)))
                icmbxParamType.Items.Add(new ImageComboBoxItem(type.ToString(), type, -1));
            TimeFramePopup.OnTimeFrameSelected += TimeFramePopup_OnTimeFrameSelected;
        }

        /// <summary>
        /// The strategy edited; after OK it holds the built strategy.
        /// </summary>
        public MTSItem ActiveItem { get; private set; }

        /// <summary>
        /// Opens the wizard on the strategy (a new one from the template when item is null or
        /// isNew is set; a new strategy starts at the welcome page, an existing one at its
        /// description). OK means it was built and saved.
        /// </summary>
        public DialogResult Run(Form owner, MTSItem item, bool isNew)
        {
            // A null item also counts as new, because a strategy is then generated from the
            // template.
            this.isNew = isNew || item == null;
            if (item == null)
            {
                string name;
                // GenerateMTS returns the template source and passes the generated name out
                // through name.
                string source = ScriptLibrary.GenerateMTS(out name);
                item = CreateItem(name, source);
            }
            ActiveItem = item;
            LoadItem();
            lbxMessages.Items.Clear();
            // The copy-from-existing option starts unchecked on every run, whatever the previous
            // run left.
            _useExistingStrategyCheck.Checked = false;
            _existingStrategyPath.Properties.Items.Clear();
            // The list offers loaded strategies by name; a file path may be typed or picked
            // instead, as LoadExistingStrategy accepts both.
            foreach (var strategy in ScriptLibrary.GetStrategiesList())
                _existingStrategyPath.Properties.Items.Add(strategy.Name);
            // The cast gives both branches of the conditional a common type.
            strategyWizardControl.SelectedPage = this.isNew ? (BaseWizardPage)_strategyWelcomeWizardPage : _strategyDescriptionWizardPage;
            return ShowDialog(owner);
        }

        /// <summary>
        /// Wraps the source in a fresh TorlafenScriptStrategy and parses it, so the item's fields
        /// reflect that source. LoadExistingStrategy relies on this to read a source's blocked
        /// state.
        /// </summary>
        private static MTSItem CreateItem(string name, string source)
        {
            var item = new MTSItem(new TorlafenScriptStrategy(name, source, null), ChartManager.Instance.GetValueEditor,
                                   ChartManager.Instance.GetValueEditorValue, ScriptsManager.Instance);
            item.ParseFromString(source);
            return item;
        }

        #region model <-> view

        /// <summary>
        /// Shows the strategy: description page, source, inputs, parameters, rules and chart
        /// commands. A strategy made in the constructor (blocked) opens in the constructor.
        /// </summary>
        private void LoadItem()
        {
            // Every assignment to a control below would otherwise raise its change events as if
            // the user had edited it.
            loading = true;
            try
            {
                var item = ActiveItem;
                string source = item.Source ?? string.Empty;
                teMTSName.Text = item.Name;
                memDescription.Text = item.Description;
                cbxGroup.Properties.Items.Clear();
                foreach (var group in ScriptsManager.Instance.GetGroups(false).Values)
                    cbxGroup.Properties.Items.Add(group);
                cbxGroup.Text = item.Group;
                chkOnCloseBar.Checked = item.UseClosedBar;
                tecScript.Text = source;

                var errors = new List<CompilerError>();
                var code = ScriptCompiler.BuildInitializer(ScriptedCodeType.Strategy, source, errors);
                inputs.Clear();
                parameters.Clear();
                // When the code yields no ScriptInitializer, for example because it doesn't
                // compile, the item's own stored inputs and parameters are shown instead.
                var initializer = code as ScriptInitializer;
                var codeInputs = initializer != null ? initializer.AllInputs : item.Inputs;
                var codeParameters = initializer != null ? initializer.Parameters : item.GetParameters();
                foreach (var input in codeInputs)
                    inputs.Add(input);
                foreach (var parameter in codeParameters)
                    parameters.Add(parameter);

                rules.Clear();
                // Rules come only from OnUpdate. A script without that function, or one the parser
                // rejects, ends up with the single empty rule added below. A parse error is listed
                // under the code rather than thrown.
                string onUpdate = GetMethodBody(source, "OnUpdate");
                if (onUpdate != null)
                {
                    try
                    {
                        rules.AddRange(IfThenParser.ExtractIfThenBlocks(onUpdate, parameters.ToList(), inputs.ToList()));
                    }
                    catch (Exception ex)
                    {
                        lbxMessages.Items.Add(ex.Message);
                    }
                }
                if (rules.Count == 0)
                    rules.Add(new AdsIfThenAction());

                commands.Clear();
                // Lines are trimmed before the prefix test, so indented commands count; the whole
                // trimmed line, including anything after the semicolon, becomes the command.
                foreach (var line in source.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(ChartIndicatorCommand)))
                    commands.Add(new ChartCommand { Value = line });

                // LoadExistingStrategy and the mode button may change this afterwards.
                constructorMode = isNew || item.IsBlocked;
                ShowRules(0);
                ShowEditingMode();
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Constructor or source code tab; the source can be unblocked only from the constructor.
        /// </summary>
        private void ShowEditingMode()
        {
            _editorTabControl.SelectedTabPage = constructorMode ? _editorConstructorTabPage : _editorSourceCodeTabPage;
            _editingModeChangeButton2.Text = constructorMode ? "Исходный код" : "Конструктор";
            // Hidden for new strategies even in constructor mode.
            _unblockCodeButton.Visible = constructorMode && !isNew && ActiveItem.IsBlocked;
        }

        /// <summary>
        /// One tab per rule (the "+" tab adds one); the conditions and actions of the selected rule
        /// are shown in the grids.
        /// </summary>
        private void ShowRules(int selected)
        {
            loading = true;
            try
            {
                // Clearing also detaches tpEnterLong and tpNew, and both are reused, so the first
                // rule always sits on tpEnterLong and the "+" tab always comes last.
                tcConditions.TabPages.Clear();
                for (int i = 0; i < rules.Count; i++)
                {
                    var page = i == 0 ? tpEnterLong : new XtraTabPage();
                    // A rule without a comment is numbered from 1: the third rule shows as ПРАВИЛО
                    // 3.
                    page.Text = string.IsNullOrWhiteSpace(rules[i].Comment) ? string.Format("ПРАВИЛО {0}", i + 1) : rules[i].Comment.Trim();
                    page.Tag = rules[i];
                    tcConditions.TabPages.Add(page);
                }
                tcConditions.TabPages.Add(tpNew);
                // Clamped to the rule range so that tpNew is never selected: with 3 rules, 5 gives
                // index 2 and -1 gives 0. The tab events are muted by loading, hence the explicit
                // ShowRule below.
                tcConditions.SelectedTabPage = tcConditions.TabPages[Math.Max(0, Math.Min(selected, rules.Count - 1))];
                ShowRule(tcConditions.SelectedTabPage);
            }
            finally
            {
                loading = false;
            }
        }

        private void ShowRule(XtraTabPage page)
        {
            var rule = page != null ? page.Tag as AdsIfThenAction : null;
            // tpNew carries no rule in Tag, so showing it changes nothing.
            if (rule == null)
                return;
            // One panel with the condition and action grids serves every rule tab; adding it to
            // this page moves it from the page it was on.
            if (pcConditions.Parent != page)
                page.Controls.Add(pcConditions);
            gridLookFor.DataSource = rule.Conditions;
            gridWhatToDo.DataSource = rule.Actions;
        }

        /// <summary>
        /// Null while no tab is selected or the "+" tab is.
        /// </summary>
        private AdsIfThenAction CurrentRule
        {
            get { return tcConditions.SelectedTabPage != null ? tcConditions.SelectedTabPage.Tag as AdsIfThenAction : null; }
        }

        /// <summary>
        /// The source the constructor describes: the description block, Initialize (name,
        /// inputs, parameters, limits, bar mode, chart indicators) and OnUpdate (one if-block per
        /// rule). The checksum line marks it as made in the constructor.
        /// </summary>
        private string GenerateSource()
        {
            // Initialize and OnUpdate are written first, and the checksum is computed over that
            // code alone. The description block, with the checksum line, is then put in front of
            // it.
            var item = ActiveItem;
            var code = new StringBuilder();
            code.AppendLine("function Initialize()");
            code.AppendLine("{");
            // The name comes from the description page, not from ActiveItem, so an unsaved rename
            // is included.
            code.AppendFormat("\tStrategyName = \"{0}\";\r\n", teMTSName.Text.Trim());
            foreach (var input in inputs)
                code.AppendFormat("\tAddInput({0});\r\n", input.ToExtendedString());
            foreach (var parameter in parameters)
                code.AppendFormat(CultureInfo.InvariantCulture, "\tAddParameter(\"{0}\", {1}, {2});\r\n", parameter._Name, parameter.Value, parameter.multiplier);
            // The limits come from ActiveItem; no control on these pages sets them.
            code.AppendFormat("\tLongLimit = {0};\r\n", item.LongLimit);
            code.AppendFormat("\tShortLimit = {0};\r\n", item.ShortLimit);
            code.AppendFormat("\tUseClosedBar = {0};\r\n", chkOnCloseBar.Checked ? "true" : "false");
            foreach (var command in commands)
                code.AppendFormat("\t{0}\r\n", command.Value);
            code.AppendLine("}");
            code.AppendLine("function OnUpdate()");
            code.AppendLine("{");
            // Rules with neither conditions nor actions, such as the empty placeholder rule, are
            // left out of the code.
            foreach (var rule in rules.Where(r => r.HasConditions || r.HasActions))
                code.Append(rule.ToString().Replace("\n", "\r\n").Replace("\r\r\n", "\r\n"));
            code.AppendLine("}");

            var checksum = new StringBuilder();
            // Computed from the finished code, so any later change to the code text would no
            // longer match the checksum written below.
            ScriptsManager.GenerateCodeChecksum(code, checksum);
            var source = new StringBuilder();
            source.AppendLine("/**");
            source.AppendLine(memDescription.Text.Trim());
            source.AppendFormat("Algorithm = {0};\r\n", cbxGroup.Text.Trim());
            source.AppendFormat("{0}{1}\r\n", ScriptAnalyzer.GetHashCodeString(), checksum);
            source.AppendLine("**/");
            source.Append(code);
            return source.ToString();
        }

        /// <summary>
        /// The source to build: generated in the constructor, otherwise the edited text with the
        /// description page's values (name, description, algorithm) written into it.
        /// </summary>
        private string CurrentSource()
        {
            // In constructor mode, the text editor's contents are ignored and rebuilt from the
            // lists.
            if (constructorMode)
                return GenerateSource();
            string source = tecScript.Text;
            // The name, description and algorithm typed on the description page override whatever
            // the code text says about them.
            source = SetInitializationValue(source, "StrategyName", "\"" + teMTSName.Text.Trim() + "\"");
            source = SetDescription(source, memDescription.Text.Trim());
            return SetAlgorithm(source, cbxGroup.Text.Trim());
        }

        /// <summary>
        /// Replaces the description the library reads from the description block (the text up to
        /// "Algorithm = ", the checksum or the block's end), or adds the block; an unchanged
        /// description leaves the source as it is.
        /// </summary>
        private static string SetDescription(string source, string value)
        {
            int open = source.IndexOf("/**", StringComparison.Ordinal);
            // old is what the library reads as the description now. Comparing it first leaves an
            // unchanged source exactly as it was.
            string old = open >= 0 ? ScriptAnalyzer.ExtractDescriptionBlock(ScriptAnalyzer.ExtractBlock(source, "/**", "**/")) : string.Empty;
            if (old == value)
                return source;
            // With no block at all, a new block holding just the description goes before the
            // source.
            if (open < 0)
                return "/**\r\n" + value + "\r\n**/\r\n" + source;
            int at = old.Length > 0 ? source.IndexOf(old, open, StringComparison.Ordinal) : open + 3;
            return source.Remove(at, old.Length).Insert(at, old.Length > 0 ? value : "\r\n" + value);
        }

        /// <summary>
        /// Replaces "Algorithm = value;" in the description block, where the library reads the
        /// strategy's algorithm, or adds it at the block's end (and the block when there is none).
        /// </summary>
        private static string SetAlgorithm(string source, string value)
        {
            // Only a semicolon inside the block ends the old value: "Algorithm = Trend;" becomes
            // "Algorithm = Breakout;".
            string line = string.Format("Algorithm = {0};", value);
            int open = source.IndexOf("/**", StringComparison.Ordinal);
            int close = open >= 0 ? source.IndexOf("**/", open, StringComparison.Ordinal) : -1;
            int at = close >= 0 ? source.IndexOf("Algorithm = ", open, close - open, StringComparison.Ordinal) : -1;
            int end = at >= 0 ? source.IndexOf(';', at, close - at) : -1;
            if (end >= 0)
                return source.Remove(at, end + 1 - at).Insert(at, line);
            // An empty value still replaces an existing line, leaving "Algorithm = ;", but never
            // adds a new one.
            if (string.IsNullOrEmpty(value))
                return source;
            return close >= 0 ? source.Insert(close, line + "\r\n") : "/**\r\n" + line + "\r\n**/\r\n" + source;
        }

        /// <summary>
        /// Replaces "name = value;" in the source, or adds it at the start of Initialize.
        /// </summary>
        private static string SetInitializationValue(string source, string name, string value)
        {
            // old receives the assignment as the analyzer extracts it; when found, every
            // occurrence of it followed by a semicolon is replaced.
            string old;
            ScriptAnalyzer.ExtractInitializationValue(source, name + " ", out old);
            if (!string.IsNullOrEmpty(old))
                return source.Replace(old + ";", string.Format("{0} = {1};", name, value));
            // Without an existing assignment, the line goes right after Initialize's opening
            // brace; a source without Initialize is returned unchanged.
            int init = source.IndexOf("function Initialize", StringComparison.Ordinal);
            int brace = init >= 0 ? source.IndexOf('{', init) : -1;
            if (brace < 0)
                return source;
            return source.Insert(brace + 1, string.Format("\r\n\t{0} = {1};", name, value));
        }

        /// <summary>
        /// The text between the braces of the script function, or null when there is none.
        /// </summary>
        private static string GetMethodBody(string source, string name)
        {
            // The result starts at "function " plus the name, header included, and ends with the
            // brace that CloseBracket matches. InsertInInitialize relies on that last character
            // being the closing brace.
            int start = source.IndexOf("function " + name, StringComparison.Ordinal);
            int open = start >= 0 ? source.IndexOf('{', start) : -1;
            int close = open >= 0 ? ScriptAnalyzer.CloseBracket(source, open) : -1;
            if (close < 0)
                return null;
            return source.Substring(start, close - start + 1);
        }

        #endregion

        #region build and save

        /// <summary>
        /// Builds the current source into the strategy; the compiler's messages are listed under
        /// the code. True when it built.
        /// </summary>
        private bool Build()
        {
            // Cleared first, so messages from earlier builds don't remain.
            lbxMessages.Items.Clear();
            string source = CurrentSource();
            // The editor is overwritten with what is built, so in constructor mode it shows the
            // generated code.
            tecScript.Text = source;
            var item = ActiveItem;
            string name = teMTSName.Text.Trim();
            var binary = item.Binary as TorlafenScriptStrategy;
            // The binary is created with the name, so a rename needs a new binary and a new item;
            // Copy carries the old item's settings into it.
            if (binary == null || binary.Name != name)
            {
                binary = new TorlafenScriptStrategy(name, source, null);
                var rebuilt = new MTSItem(binary, ChartManager.Instance.GetValueEditor, ChartManager.Instance.GetValueEditorValue, ScriptsManager.Instance);
                rebuilt.Copy(item);
                item = rebuilt;
            }
            binary.Source = source;
            item.Source = source;
            item.ParseFromString(source);
            ActiveItem = item;

            IList<CompilerError> errors = null;
            // The callback receives the compiler errors, but success is judged by whether the
            // binary got an assembly.
            ScriptCompiler.BuildAndSave(binary, null, e => errors = e);
            if (binary.Assembly == null)
            {
                if (errors != null)
                    foreach (var error in errors)
                        lbxMessages.Items.Add(string.Format("({0}) {1}", error.Line, error.ErrorText));
                // A failure that reports no errors still gets a message, so the list never stays
                // empty.
                if (lbxMessages.Items.Count == 0)
                    lbxMessages.Items.Add("Стратегия не скомпилирована");
                return false;
            }
            // A failed refresh is listed, but Build still reports success because the code
            // compiled.
            var refresh = ScriptCompiler.RefreshMTS(item);
            if (!refresh.RefreshResult && refresh.Error != null)
                lbxMessages.Items.Add(refresh.Error);
            lbxMessages.Items.Add("Стратегия скомпилирована");
            return true;
        }

        /// <summary>
        /// Writes the current source to the strategy's file.
        /// </summary>
        private bool Save()
        {
            // The name is checked on every save, from the Save button as well as from Finish.
            string name = teMTSName.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                XtraMessageBox.Show(this, "Задайте имя стратегии.", Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            string source = CurrentSource();
            tecScript.Text = source;
            ActiveItem.Source = source;
            // Save returns ScriptLibrary.SaveScript's result, so Finish stops when the library
            // refuses.
            return ScriptLibrary.SaveScript(ScriptedCodeType.Strategy, name, source, ActiveItem);
        }

        private void sbBuild_Click(object sender, EventArgs e)
        {
            Build();
        }

        private void sbSave_Click(object sender, EventArgs e)
        {
            if (Save())
                lbxMessages.Items.Add("Стратегия сохранена");
        }

        #endregion

        #region wizard

        private void strategyWizardControl_SelectedPageChanging(object sender, WizardPageChangingEventArgs e)
        {
            // Only forward moves are checked; going back, and page changes made while loading,
            // always pass.
            if (loading || e.Direction != Direction.Forward)
                return;
            if (e.PrevPage == _strategyWelcomeWizardPage && _useExistingStrategyCheck.Checked)
            {
                // The wizard stays on the welcome page when the chosen strategy can't be loaded.
                e.Cancel = !LoadExistingStrategy(_existingStrategyPath.Text);
            }
            else if (e.PrevPage == _strategyDescriptionWizardPage)
            {
                string name = teMTSName.Text.Trim();
                string error = null;
                // An empty name is always refused; a name already taken by a loaded strategy is
                // refused only for new strategies.
                if (string.IsNullOrEmpty(name))
                    error = "Задайте имя стратегии.";
                else if (isNew && ScriptLibrary.GetLoadedStrategy(name) != null)
                    error = string.Format("Стратегия с именем {0} уже есть.", name);
                if (error != null)
                {
                    XtraMessageBox.Show(this, error, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                }
            }
            else if (e.PrevPage == _strategyAlgorithmWizardPage || e.PrevPage == _strategyAddChartWizardPage)
            {
                // A failed build switches to the source tab, where the messages are. Leaving the
                // algorithm page is then blocked, but leaving the chart page is not.
                if (!Build())
                {
                    _editorTabControl.SelectedTabPage = _editorSourceCodeTabPage;
                    e.Cancel = e.PrevPage == _strategyAlgorithmWizardPage;
                }
            }
        }

        /// <summary>
        /// Saving drops the old binary, so the strategy is saved first and then built.
        /// </summary>
        private void strategyWizardControl_FinishClick(object sender, CancelEventArgs e)
        {
            // The check short-circuits: a failed save skips the build, and either failure keeps
            // the wizard open.
            if (!Save() || !Build())
            {
                e.Cancel = true;
                return;
            }
            // Setting DialogResult on a modal form closes it, so Run returns OK.
            DialogResult = DialogResult.OK;
        }

        private void strategyWizardControl_CancelClick(object sender, CancelEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void _useExistingStrategyCheck_CheckedChanged(object sender, EventArgs e)
        {
            _existingStrategyPath.Enabled = _useExistingStrategyCheck.Checked;
        }

        /// <summary>
        /// The ellipsis picks a strategy source file instead of a loaded strategy.
        /// </summary>
        private void _existingStrategyPath_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The file filter and the starting folder come from the strategy source extension and
            // folder in ScriptPaths.
            using (var dialog = new OpenFileDialog
            {
                Filter = string.Format("Стратегии (*{0})|*{0}", ScriptPaths.StrategySourceExtension),
                InitialDirectory = ScriptPaths.Instance.GetSourcePath(ScriptedCodeType.Strategy)
            })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _existingStrategyPath.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// The new strategy starts from a copy of a loaded strategy (by name) or of a source file;
        /// it keeps the new name.
        /// </summary>
        private bool LoadExistingStrategy(string nameOrPath)
        {
            // A loaded strategy with that name wins over a file at that path; an empty result from
            // either counts as no choice.
            string source = null;
            var loaded = ScriptLibrary.GetLoadedStrategy(nameOrPath);
            if (loaded != null)
                source = loaded.Source;
            else if (File.Exists(nameOrPath))
                source = ScriptLibrary.LoadScript(nameOrPath);
            if (string.IsNullOrEmpty(source))
            {
                XtraMessageBox.Show(this, "Выберите стратегию.", Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            string name = ActiveItem.Name;
            // The blocked state is read from the source as it was, before the name line is
            // rewritten.
            bool blocked = CreateItem(name, source).IsBlocked;
            // The copy takes the new strategy's name, so it doesn't carry the original's name into
            // the new file.
            source = SetInitializationValue(source, "StrategyName", "\"" + name + "\"");
            ActiveItem = CreateItem(name, source);
            LoadItem();
            // The copy of a strategy written as code opens in source mode, as editing it does.
            constructorMode = blocked;
            ShowEditingMode();
            return true;
        }

        #endregion

        #region editing mode

        private void _editingModeChangeButton_Click(object sender, EventArgs e)
        {
            // Leaving the constructor: the text becomes the generated code, so rules edited there
            // carry over into the source.
            if (constructorMode)
            {
                tecScript.Text = GenerateSource();
                constructorMode = false;
            }
            else
            {
                // The source is read back into the constructor (rules, inputs, parameters).
                ActiveItem.Source = CurrentSource();
                ActiveItem.ParseFromString(ActiveItem.Source);
                // isNew is forced on so that LoadItem sets constructorMode to true, then restored
                // so the name check and the unblock button follow the real state.
                bool wasNew = isNew;
                isNew = true;
                LoadItem();
                isNew = wasNew;
            }
            ShowEditingMode();
        }

        /// <summary>
        /// The constructor's strategy becomes free code: the checksum line goes and the source is
        /// edited by hand from now on.
        /// </summary>
        private void _unblockCodeButton_Click(object sender, EventArgs e)
        {
            // Only Yes goes on; No leaves the code and the mode as they were.
            if (XtraMessageBox.Show(this, "После разблокировки код стратегии можно будет изменять только в редакторе исходного кода. Продолжить?",
                    Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // The source is regenerated before unblocking, so the freed code matches the
            // constructor's last state.
            ActiveItem.Source = GenerateSource();
            ActiveItem.IsBlocked = false;
            tecScript.Text = ActiveItem.Source;
            constructorMode = false;
            ShowEditingMode();
        }

        private void tecScript_PopupMenuShowing(object sender, DevExpress.XtraRichEdit.PopupMenuShowingEventArgs e)
        {
            // The code editor offers no menu while the constructor owns the code.
            if (constructorMode)
                e.Menu = null;
        }

        #endregion

        #region rules

        private void tcConditions_SelectedPageChanging(object sender, TabPageChangingEventArgs e)
        {
            // Tab changes made by ShowRules are ignored.
            if (loading)
                return;
            if (e.Page == tpNew)
            {
                // Selecting "+" is cancelled, and a new rule is added instead; ShowRules then
                // selects that rule.
                e.Cancel = true;
                AddRule();
            }
        }

        private void tcConditions_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // With loading set, ShowRules has already shown the rule itself.
            if (!loading)
                ShowRule(e.Page);
        }

        private void tcConditions_CustomHeaderButtonClick(object sender, DevExpress.XtraTab.ViewInfo.CustomHeaderButtonEventArgs e)
        {
            // The header button does the same as the "+" tab.
            AddRule();
        }

        private void AddRule()
        {
            rules.Add(new AdsIfThenAction());
            // rules.Count - 1 is the index of the rule just added, so its tab is selected.
            ShowRules(rules.Count - 1);
        }

        /// <summary>
        /// The closed rule is removed; one empty rule always stays.
        /// </summary>
        private void tcConditions_CloseButtonClick(object sender, EventArgs e)
        {
            var args = e as DevExpress.XtraTab.ViewInfo.ClosePageButtonEventArgs;
            // The page comes from the close-button arguments, or from the selected tab when the
            // arguments are of another type.
            var page = (args != null ? args.Page as XtraTabPage : null) ?? tcConditions.SelectedTabPage;
            var rule = page != null ? page.Tag as AdsIfThenAction : null;
            if (rule == null)
                return;
            int index = rules.IndexOf(rule);
            rules.Remove(rule);
            if (rules.Count == 0)
                rules.Add(new AdsIfThenAction());
            // Selects the tab before the removed one: removing index 2 selects index 1, and
            // removing the first rule selects the new first.
            ShowRules(Math.Max(0, index - 1));
        }

        /// <summary>
        /// A double click renames the rule (its comment in the code).
        /// </summary>
        private void tcConditions_DoubleClick(object sender, EventArgs e)
        {
            var rule = CurrentRule;
            if (rule == null)
                return;
            // Cancel returns null and changes nothing. An empty name is stored, and the next
            // ShowRules then shows the numbered title again.
            string name = AskText("Имя правила", tcConditions.SelectedTabPage.Text);
            if (name == null)
                return;
            rule.Comment = name;
            tcConditions.SelectedTabPage.Text = name;
        }

        private void sbAddCondition_Click(object sender, EventArgs e)
        {
            var rule = CurrentRule;
            if (rule == null)
                return;
            var condition = AskCondition(null);
            // AddCondition returns false for a duplicate, and the new condition is then dropped
            // with a notice.
            if (condition != null && !rule.AddCondition(condition))
                XtraMessageBox.Show(this, "Такое условие уже есть в правиле.", Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void beChangeCondition_Click(object sender, EventArgs e)
        {
            var rule = CurrentRule;
            // The focused row handle serves as the index into the rule's conditions, so the grid's
            // row order must match the rule's.
            int index = gvLookFor.FocusedRowHandle;
            if (rule == null || index < 0)
                return;
            var condition = AskCondition(rule.GetCondition(index));
            if (condition != null)
                rule.SetCondition(index, condition);
        }

        private void beRemove_Click(object sender, EventArgs e)
        {
            var rule = CurrentRule;
            if (rule != null && gvLookFor.FocusedRowHandle >= 0)
                rule.RemoveCondition(gvLookFor.FocusedRowHandle);
        }

        private void sbAddAction_Click(object sender, EventArgs e)
        {
            var rule = CurrentRule;
            if (rule == null)
                return;
            var action = AskAction(null);
            if (action != null && !rule.AddAction(action))
                XtraMessageBox.Show(this, "Такое действие уже есть в правиле.", Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void beChangeAction_Click(object sender, EventArgs e)
        {
            var rule = CurrentRule;
            int index = gvWhatToDo.FocusedRowHandle;
            if (rule == null || index < 0)
                return;
            var action = AskAction(rule.GetAction(index));
            if (action != null)
                rule.SetAction(index, action);
        }

        private void beRemoveAction_Click(object sender, EventArgs e)
        {
            var rule = CurrentRule;
            if (rule != null && gvWhatToDo.FocusedRowHandle >= 0)
                rule.RemoveAction(gvWhatToDo.FocusedRowHandle);
        }

        /// <summary>
        /// A condition as the script writes it (e.g. "Input1.Close &gt; P1"), read with the
        /// strategy's inputs and parameters; null when cancelled or not understood.
        /// </summary>
        private AdsIF AskCondition(AdsIF current)
        {
            string text = AskText("Условие", current != null ? current.ToString() : string.Empty);
            if (string.IsNullOrWhiteSpace(text))
                return null;
            // The typed text is wrapped in an empty if-block so that the script parser can read
            // it: "Input1.Close > P1" becomes "if (Input1.Close > P1) { }". Only the first
            // condition the parser returns is kept.
            var blocks = IfThenParser.ExtractIfBlocks(string.Format("if ({0})\r\n{{\r\n}}\r\n", text));
            var conditions = blocks.Count > 0 ? IfThenParser.ParseIfBlock(blocks[0], parameters.ToList(), inputs.ToList()) : new List<AdsIF>();
            if (conditions.Count == 0)
            {
                XtraMessageBox.Show(this, string.Format("Условие не распознано: {0}", text), Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            return conditions[0];
        }

        /// <summary>
        /// An action as the script writes it (e.g. "EnterLong()"); null when cancelled or not
        /// understood.
        /// </summary>
        private AdsAction AskAction(AdsAction current)
        {
            string text = AskText("Действие", current != null ? current.ToString() : string.Empty);
            if (string.IsNullOrWhiteSpace(text))
                return null;
            // A trailing semicolon is trimmed and one added back, so "EnterLong()" and
            // "EnterLong();" both become one statement inside an if (true) block.
            var blocks = IfThenParser.ExtractIfBlocks(string.Format("if (true)\r\n{{\r\n{0};\r\n}}\r\n", text.TrimEnd(';')));
            var actions = blocks.Count > 0 ? IfThenParser.ParseThenBlock(blocks[0], parameters.ToList(), inputs.ToList()) : new List<AdsAction>();
            if (actions.Count == 0)
            {
                XtraMessageBox.Show(this, string.Format("Действие не распознано: {0}", text), Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            return actions[0];
        }

        private void gvLookFor_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            ShowCopyMenu(e, gvLookFor);
        }

        private void gvWhatToDo_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            ShowCopyMenu(e, gvWhatToDo);
        }

        /// <summary>
        /// Conditions and actions are copied and inserted between rules, and the rule is saved to
        /// and read from a file, with the grids' menu.
        /// </summary>
        private void ShowCopyMenu(PopupMenuShowingEventArgs e, GridView view)
        {
            // The grid's own menu is suppressed and the shared popup shown instead; Tag records
            // which grid opened it.
            e.Allow = false;
            bbiCopy.Tag = view;
            bbiInsert.Tag = view;
            bbiCopy.Enabled = view.FocusedRowHandle >= 0;
            // Insert is offered only when the copied item fits this grid: a condition for the
            // conditions grid, an action for the actions grid.
            bbiInsert.Enabled = view == gvLookFor ? copied is AdsIF : copied is AdsAction;
            ppmTemplates.ShowPopup(Control.MousePosition);
        }

        private void bbiCopy_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var rule = CurrentRule;
            var view = bbiCopy.Tag as GridView;
            if (rule == null || view == null || view.FocusedRowHandle < 0)
                return;
            // Copy only remembers the item; nothing changes in any rule until Insert.
            copied = view == gvLookFor ? (object)rule.GetCondition(view.FocusedRowHandle) : rule.GetAction(view.FocusedRowHandle);
        }

        private void bbiInsert_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var rule = CurrentRule;
            if (rule == null)
                return;
            // Both the item's type and the grid are checked again, because the popup's Tag follows
            // whichever grid opened it last.
            if (copied is AdsIF && bbiInsert.Tag == gvLookFor)
                rule.AddCondition((AdsIF)copied);
            else if (copied is AdsAction && bbiInsert.Tag == gvWhatToDo)
                rule.AddAction((AdsAction)copied);
        }

        /// <summary>
        /// The rule shown is saved as a template file (its code) ...
        /// </summary>
        private void bbiSaveTemplate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var rule = CurrentRule;
            if (rule == null)
                return;
            // The template file holds the rule's script text, written as UTF-8.
            using (var dialog = new SaveFileDialog { Filter = "Шаблон правила (*.rule)|*.rule", InitialDirectory = ApplicationPaths.Scripts })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    File.WriteAllText(dialog.FileName, rule.ToString(), Encoding.UTF8);
            }
        }

        /// <summary>
        /// ... and read back as a new rule.
        /// </summary>
        private void bbiLoadFromTemplate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Шаблон правила (*.rule)|*.rule", InitialDirectory = ApplicationPaths.Scripts })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // A file may hold several if-blocks. All of them become new rules, read with the
                // current parameters and inputs, and the last one is selected.
                var loaded = IfThenParser.ExtractIfThenBlocks(File.ReadAllText(dialog.FileName), parameters.ToList(), inputs.ToList());
                if (loaded.Count == 0)
                    return;
                rules.AddRange(loaded);
                ShowRules(rules.Count - 1);
            }
        }

        #endregion

        #region inputs and parameters

        private void sbAddSeries_Click(object sender, EventArgs e)
        {
            // A new input is of the first kind the editor offers (bars, "OHLC").
            int type = Convert.ToInt32(((ImageComboBoxItem)icmbxInputType.Items[0]).Value);
            // Only the first input added becomes the trading one. The instrument starts empty,
            // which the grid shows as <любой>.
            var input = new AdsInput(ActiveItem.GetNewName4Input(), type, 1, string.Empty) { IsForTrading = inputs.Count == 0 };
            ActiveItem.AddInput(input);
            inputs.Add(input);
        }

        private void beSeriesRemove_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var input = gvSeries.GetFocusedRow() as AdsInput;
            if (input == null)
                return;
            // The input is removed from both the item and the grid's list.
            ActiveItem.RemoveInput(input);
            inputs.Remove(input);
        }

        /// <summary>
        /// The timeframe of the input is chosen in the timeframe popup.
        /// </summary>
        private void beTimeframe_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var input = gvSeries.GetFocusedRow() as AdsInput;
            if (input == null)
                return;
            // The popup keeps its input in Tag for TimeFramePopup_OnTimeFrameSelected.
            TimeFramePopup.Tag = input;
            TimeFramePopup.TimeFrame = input.Timeframe;
            TimeFramePopup.ShowPopup(Control.MousePosition);
        }

        private void TimeFramePopup_OnTimeFrameSelected(int timeframe)
        {
            var input = TimeFramePopup.Tag as AdsInput;
            // int.MinValue is ignored and leaves the popup open.
            if (input == null || timeframe == int.MinValue)
                return;
            input.Timeframe = timeframe;
            TimeFramePopup.HidePopup();
            gvSeries.RefreshData();
        }

        /// <summary>
        /// The instrument of the input, by its code.
        /// </summary>
        private void beSeries_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var input = gvSeries.GetFocusedRow() as AdsInput;
            if (input == null)
                return;
            // Cancel keeps the instrument, and an empty answer clears it.
            string code = AskText("Инструмент", input.VirtualSecurity);
            if (code == null)
                return;
            input.VirtualSecurity = code.Trim();
            gvSeries.RefreshData();
        }

        private void sbAddParameter_Click(object sender, EventArgs e)
        {
            // A new parameter is a Double with value 0, under a name the item generates.
            var parameter = new AdsFuncParameter(ActiveItem.GetNewName4Parameter(), enumAllowedTypes.Double, 0);
            ActiveItem.AddParameter(parameter);
            parameters.Add(parameter);
        }

        private void beParamRemove_Click(object sender, EventArgs e)
        {
            var parameter = gvParameters.GetFocusedRow() as AdsFuncParameter;
            if (parameter == null)
                return;
            Type type;
            // Removal is refused when the item reports the parameter in use, or when any rule's
            // condition or action contains it.
            if (ActiveItem.IsVariableInUse(parameter, out type) || rules.Any(r => ParameterInRule(r, parameter)))
            {
                XtraMessageBox.Show(this, string.Format("Параметр {0} используется в правилах.", parameter._Name), Caption,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ActiveItem.RemoveParameter(parameter);
            parameters.Remove(parameter);
        }

        private static bool ParameterInRule(AdsIfThenAction rule, AdsFuncParameter parameter)
        {
            Type type;
            // A rule keeps its conditions and actions as DataTable rows whose Condition and Action
            // columns hold the objects.
            foreach (DataRow row in rule.Conditions.Rows)
            {
                var condition = row["Condition"] as AdsIF;
                if (condition != null && (condition.LeftPart.ContainsVariable(parameter, out type) || condition.RightPart.ContainsVariable(parameter, out type)))
                    return true;
            }
            foreach (DataRow row in rule.Actions.Rows)
            {
                var action = row["Action"] as AdsAction;
                if (action != null && action.ContainsParameter(parameter))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Values typed in the inputs' and parameters' grids go to the strategy at once (a
        /// parameter's value is checked against its type).
        /// </summary>
        private void inputsOrParameters_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (sender == gvParameters)
            {
                var parameter = gvParameters.GetRow(e.RowHandle) as AdsFuncParameter;
                if (parameter == null)
                    return;
                if (e.Column == colParamValue)
                {
                    object value;
                    // The value is taken only when it parses for the parameter's type and comes
                    // out as a double; other text leaves the value as it was.
                    if (ScriptAnalyzer.ParseValue4Type(parameter.parType, Convert.ToString(e.Value), out value) && value is double)
                        parameter.Value = (double)value;
                }
                else if (e.Column == colParamType && e.Value is enumAllowedTypes)
                    parameter.parType = (enumAllowedTypes)e.Value;
                else if (e.Column == colParamDescription)
                    parameter.Description = Convert.ToString(e.Value);
                else if (e.Column == colParamName)
                    parameter.Set_Name(Convert.ToString(e.Value));
            }
            else if (sender == gvSeries)
            {
                var input = gvSeries.GetRow(e.RowHandle) as AdsInput;
                if (input == null)
                    return;
                if (e.Column == colForTrading)
                {
                    // Checking an input makes it the only trading one; unchecking changes no flag
                    // here.
                    bool trading = Convert.ToBoolean(e.Value);
                    // One input is the trading one.
                    foreach (var other in inputs)
                        other.IsForTrading = trading ? other == input : other.IsForTrading;
                    gvSeries.RefreshData();
                }
                else if (e.Column == colSeriesTimeframe)
                {
                    int timeframe;
                    if (int.TryParse(Convert.ToString(e.Value), out timeframe))
                        input.Timeframe = timeframe;
                }
            }
        }

        /// <summary>
        /// Rows are parameter objects, so every shown text is built from their members; the "="
        /// column has no data of its own.
        /// </summary>
        private void gvParameters_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            var parameter = gvParameters.GetRow(e.RowHandle) as AdsFuncParameter;
            if (parameter == null)
                return;
            if (e.Column == colParamName)
                e.DisplayText = parameter._Name;
            else if (e.Column == colParamType)
                e.DisplayText = parameter.parType.ToString();
            else if (e.Column == colParamEqual)
                e.DisplayText = "=";
            else if (e.Column == colParamValue)
                e.DisplayText = parameter.ToString();
        }

        /// <summary>
        /// The timeframe's name comes from ChartManager, and the input type's text from
        /// AcInputType.
        /// </summary>
        private void gvSeries_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            var input = gvSeries.GetRow(e.RowHandle) as AdsInput;
            if (input == null)
                return;
            if (e.Column == colSeriesTimeframe)
                e.DisplayText = ChartManager.Instance.GetTimeFrameName(input.Timeframe);
            else if (e.Column == colSeriesValue)
                e.DisplayText = string.IsNullOrEmpty(input.VirtualSecurity) ? "<любой>" : input.VirtualSecurity;
            else if (e.Column == colSeriesType)
                e.DisplayText = new AcInputType(input.Type).ToString();
        }

        /// <summary>
        /// The remove buttons show a cross, the others nothing of the cell value.
        /// </summary>
        private void gridParameters_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (e.Column == colParamRemove)
                e.DisplayText = "✕";
        }

        private void gridSeries_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (e.Column == colSeriesRemove)
                e.DisplayText = "✕";
        }

        #endregion

        #region chart indicators

        /// <summary>
        /// Adds a command that draws an indicator on the robots' chart, e.g.
        /// AddChartIndicator("SMA", new Dictionary&lt;string, double&gt; { { "Period", 14 } });
        /// </summary>
        private void sbAddIndicator_Click(object sender, EventArgs e)
        {
            // The default text is a sample command for the user to edit.
            string command = AskText("Команда отрисовки индикатора",
                                     "AddChartIndicator(\"SMA\", new Dictionary<string, double> { { \"Period\", 14 } });");
            if (string.IsNullOrWhiteSpace(command))
                return;
            command = command.Trim();
            // Anything that doesn't start with the AddChartIndicator( prefix is dropped without a
            // message.
            if (!command.StartsWith(ChartIndicatorCommand))
                return;
            if (!command.EndsWith(";"))
                command += ";";
            commands.Add(new ChartCommand { Value = command });
            // In source mode the command is also written into Initialize; in constructor mode,
            // GenerateSource writes it from the list.
            if (!constructorMode)
                tecScript.Text = InsertInInitialize(tecScript.Text, command);
        }

        private void gvCommands_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (e.Column != gcDelete || e.RowHandle < 0)
                return;
            var command = gvCommands.GetRow(e.RowHandle) as ChartCommand;
            if (command == null)
                return;
            commands.Remove(command);
            // In source mode, every occurrence of the command text is removed from the code.
            if (!constructorMode)
                tecScript.Text = tecScript.Text.Replace(command.Value, string.Empty);
        }

        private void gvCommands_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column == gcDelete)
                e.DisplayText = "Удалить";
        }

        /// <summary>
        /// Inserts the line just before Initialize's closing brace, which is the last character of
        /// the text GetMethodBody returns: "{\r\n\tA;\r\n}" gets "\tB;\r\n" before its "}". A
        /// source without Initialize is returned unchanged.
        /// </summary>
        private static string InsertInInitialize(string source, string line)
        {
            string body = GetMethodBody(source, "Initialize");
            if (body == null)
                return source;
            int start = source.IndexOf(body, StringComparison.Ordinal);
            int close = start + body.Length - 1;
            return source.Insert(close, "\t" + line + "\r\n");
        }

        /// <summary>
        /// A row of the chart commands grid.
        /// </summary>
        private class ChartCommand
        {
            public string Value { get; set; }
        }

        #endregion

        /// <summary>
        /// A one-line text from the user; null when cancelled.
        /// </summary>
        private string AskText(string caption, string text)
        {
            // Only the OK button returns text, and Enter presses it through AcceptButton. Closing
            // the window gives Cancel and so null.
            using (var form = new XtraForm { Text = caption, StartPosition = FormStartPosition.CenterParent, Size = new Size(520, 110),
                                             FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false })
            {
                var edit = new TextEdit { Text = text, Dock = DockStyle.Top };
                var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(ok);
                form.Controls.Add(edit);
                form.AcceptButton = ok;
                return form.ShowDialog(this) == DialogResult.OK ? edit.Text : null;
            }
        }
    }
}
