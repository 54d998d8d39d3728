using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraWizard;
using Core.Events;
using GUI.Charting.Controls;
using GUI.MAT.CheckForm.InitFromReport;
using GUI.MAT.Helper;
using GUI.MAT.StopRuleControls;
using MTS;
using DevExpress.XtraVerticalGrid;
using TA;
using SELRABEX.Common;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI.MAT
{
    /// <summary>
    /// Форма окна, предназначенного для настройки параметров стратегии.
    /// </summary>
    public partial class StrategyProperties : XtraForm
    {
        /// <summary>
        /// Селектор таймфрейма.
        /// </summary>
        private readonly TFSelector _tfSelector;

        private List<InputDataSourceRow> inputDataSource = new List<InputDataSourceRow>();
        private Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> dataFromFiles = new Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>();

        /// <summary>
        /// Робот, для которого открывается данная форма настроек.
        /// </summary>
        private MTSWorker _mts;

        /// <summary>
        /// Счетчик позиций, который на данный момент прицеплен к выбранной форме стратегии.
        /// </summary>
        private StartPositionCounter positionCounter;

        private GridOptimParamsErrorChecker optimParamsErrorChecker;

        /// <summary>
        /// Тип запуска стратегии.
        /// </summary>
        private string actionKind;

        /// <summary>
        /// Тестируемые все или оптимизируемые.
        /// </summary>
        private bool testingMode;

        /// <summary>
        /// Режим в котором находится окошко: тест/оптимизация/запуск.
        /// </summary>
        private enumStrategyEditorMode _mode;

        /// <summary>
        /// Форма выполняется для подготовки файла .adrobot, значения параметров которого добавляются в таблицу ActiveStrategies.
        /// </summary>
        private bool fromFile;

        /// <summary>
        /// Количество баров для расчета индикаторов.
        /// </summary>
        private const int barsForIndicators = 200;

        /// <summary>
        /// Псевдоим параметра.
        /// </summary>
        private const string _equalSign = "=";

        /// <summary>
        /// Список контролов для правил остановки.
        /// </summary>
        private AllRuleControls allRuleControls;

        private AddTimeRulesToWorker addTimeRulesToWorker;

        private ReportInitItem initFromReport;

        /// <summary>
        /// Мастер открыт на значениях готового робота: последний шаблон стратегии их не заменяет.
        /// </summary>
        private bool keepValues;

        /// <summary>
        /// Конструктор окошка.
        /// </summary>
        /// <param name="positionCounter">Позиция.</param>
        public StrategyProperties(StartPositionCounter positionCounter)
        {
            this.InitializeComponent();

            this.positionCounter = positionCounter;

            this.ppc = new PopupContainerControl { Size = new Size(250, 250) };
            // The grid is bound to this list instance, so the list must be changed in place.
            // Assigning a new list to the field would leave the grid showing the old one.
            this._sourceGridControl.DataSource = this.inputDataSource;
            this._sourceTimeframePopupContainerEdit.PopupControl = this.ppc;

            // The spins keep DevExpress's default maximum unless it is raised. Lifting it to
            // decimal.MaxValue lets large bound values through unclamped.
            this._positionMaxSizeSpin.Properties.MaxValue =decimal.MaxValue;
            this._positionMinSizeSpin.Properties.MaxValue = decimal.MaxValue;

            // OnPropertyChanged writes the check state to the counter at once. The Enabled
            // bindings below then follow each click immediately instead of waiting for focus to
            // leave the box.
            this._setCurrentStateCheckBox.DataBindings.Add("Checked", this.positionCounter, "UseStartPositionChecked", false, DataSourceUpdateMode.OnPropertyChanged);
            this._positionAveragePriceSpin.DataBindings.Add("Enabled", this.positionCounter, "UseStartPositionChecked");
            this._positionCurrentSizeSpin.DataBindings.Add("Enabled", this.positionCounter, "UseStartPositionChecked");
            this.labelAveragePrice.DataBindings.Add("Enabled", this.positionCounter, "UseStartPositionChecked");
            this.labelCurrentPosition.DataBindings.Add("Enabled", this.positionCounter, "UseStartPositionChecked");
            this.lbDbPos.DataBindings.Add("Enabled", this.positionCounter, "UseStartPositionChecked");
            this.lbDbAvp.DataBindings.Add("Enabled", this.positionCounter, "UseStartPositionChecked");
            // The limit, position and price spins write to the counter on every change, not on
            // validation.
            this._positionMinSizeSpin.DataBindings.Add("Value", this.positionCounter, "MinShortPosition", false, DataSourceUpdateMode.OnPropertyChanged);
            this._positionMaxSizeSpin.DataBindings.Add("Value", this.positionCounter, "MaxLongPosition", false, DataSourceUpdateMode.OnPropertyChanged);
            this._positionCurrentSizeSpin.DataBindings.Add("Value", this.positionCounter, "CurrentPosition", false, DataSourceUpdateMode.OnPropertyChanged);
            this._positionAveragePriceSpin.DataBindings.Add("Value", this.positionCounter, "UchPrice", false, DataSourceUpdateMode.OnPropertyChanged);
            // This is detached again in Dispose. The two must stay paired, or the counter keeps
            // the form reachable.
            this.positionCounter.MinMaxUpdated += this.positionCounter_MinMaxUpdated;
            this.Shown += this.StrategyProperties_Shown;

            //Добавляем выпадающее окошко с селектором таймфреймов.
            this._tfSelector = new TFSelector();
            this._tfSelector.ValueChanged += this.TFSelector_ValueChanged;
            // The selector fills the 250×250 popup created in the constructor.
            this._tfSelector.Dock = DockStyle.Fill;
            this.ppc.Controls.Add(this._tfSelector);

            this.optimParamsErrorChecker = new GridOptimParamsErrorChecker(this._parameterOptimizationGridControl, this._parameterOptimizationGridView);
            this._parameterOptimizationGridControl.DataSource = optimParamsErrorChecker.DataSource;
            // The optimization grid starts with no rows.
            optimParamsErrorChecker.DataSource.Clear();

            this.ceSignalsFromReport.Visible = false;
            this.ceSignalsFromReport.Checked = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (this.allRuleControls != null)
            {
                this.allRuleControls.Dispose();
            }

            // Clearing takes the rule controls off the page without disposing them.
            // allRuleControls is disposed separately above.
            if (this._stopRulesWizardPage != null)
            {
                this._stopRulesWizardPage.Controls.Clear();
            }

            // Handlers are detached on both Dispose paths, not only when disposing is true.
            if (this.positionCounter != null)
            {
                this.positionCounter.MinMaxUpdated -= this.positionCounter_MinMaxUpdated;
            }
            this.Shown -= StrategyProperties_Shown;

            if (this._tfSelector != null)
            {
                this._tfSelector.ValueChanged -= this.TFSelector_ValueChanged;
            }
            if (this._sourceTimeframePopupContainerEdit != null)
            {
                this._sourceTimeframePopupContainerEdit.PopupControl = null;
            }

            this.UnsubscribeFinInfoExt();
            // References are dropped so a disposed form holds no robot, counter or file data.
            this._mts = null;
            this.positionCounter = null;
            this.optimParamsErrorChecker = null;
            this.dataFromFiles = null;

            // Designer components are disposed only on an explicit Dispose.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Устанавливает фокус на кнопку «Далее».
        /// </summary>
        private void FocusNext()
        {
            Control btn = this.GetNextButton();
            if (btn != null)
            {
                btn.Focus();
            }
        }

        /// <summary>
        /// Возвращает кнопку «Далее».
        /// </summary>
        /// <returns>Кнопка «Далее».</returns>
        private Control GetNextButton()
        {
            foreach (Control b in this._wizardControl.Controls)
            {
                // The button is found by comparing its text with NextText, and only among the
                // wizard's direct children. The first match wins. If nothing matches, the result
                // is null and FocusNext does nothing.
                if (b.Text == this._wizardControl.NextText)
                {
                    return b;
                }
            }

            return null;
        }

        /// <summary>
        /// Обработчик события открытия формы настроек робота.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы события.</param>
        private void StrategyProperties_Shown(object sender, EventArgs e)
        {
            // This runs once the form is visible. Focus then moves to "Next", so keyboard input
            // starts there.
            this.SetInstrumentToPositionCounter(false, null);
            this.FocusNext();
        }

        /// <summary>
        /// Обработчик события измения допустимых значений позиции.
        /// </summary>
        /// <param name="minValue">Минимальная позиция.</param>
        /// <param name="maxValue">Максимальная позиция.</param>
        private void positionCounter_MinMaxUpdated(decimal minValue, decimal maxValue)
        {
            // The range always reaches past zero on both sides: a non-negative minimum becomes
            // -0.0001 and a non-positive maximum becomes 0.0001. For example, min 0 and max 10
            // give [-0.0001, 10]. A zero current position therefore stays valid, and the range is
            // never collapsed to a single point.
            this._positionCurrentSizeSpin.Properties.MinValue = minValue < 0 ? minValue : -0.0001m;
            this._positionCurrentSizeSpin.Properties.MaxValue = maxValue > 0 ? maxValue : 0.0001m;
        }

        /// <summary>
        /// Обработчик события изменения таймфрейма в выпадающем окошке.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы события.</param>
        private void TFSelector_ValueChanged(object sender, EventArgs e)
        {
            // The popup is closed before the focused row is read. GetRow gives null when no data
            // row is focused, and the chosen timeframe is then dropped.
            this.ppc.OwnerEdit.ClosePopup();
            int handle = this._sourcesGridView.FocusedRowHandle;
            InputDataSourceRow dr = this._sourcesGridView.GetRow(handle) as InputDataSourceRow;
            if (dr == null)
            {
                return;
            }

            dr.SetTimeFrame(this._tfSelector.TimeFrame);
            // This redraws the open cell editor so it shows the new timeframe.
            this._sourcesGridView.RefreshEditor(true);
        }

        /// <summary>
        /// Запускает окно по изменению параметров стратегии.
        /// </summary>
        /// <param name="owner">Владельцк окна.</param>
        /// <param name="mts">Робот, для которого открывается окно редактирования параметров.</param>
        /// <returns>Результат диалога.</returns>
        public DialogResult RunChange(Form owner, MTSWorker mts)
        {
            List<OptimizatonParameters> optimization = null;
            // Editing writes no log event and has no optimization result.
            return this.Run(owner, mts, enumStrategyEditorMode.Change, out optimization);
        }

        /// <summary>
        /// Запускает окно настройки параметров стратегии для ее тестирования.
        /// </summary>
        /// <param name="owner">Владелец окна.</param>
        /// <param name="mts">Робот, для которого открывается окно редактирования параметров.</param>
        /// <param name="keepValues">Оставить значения робота (готового робота), не беря последний шаблон стратегии.</param>
        /// <returns>Результат диалога.</returns>
        public DialogResult RunTest(Form owner, MTSWorker mts, bool keepValues = false)
        {
            List<OptimizatonParameters> optimization = null;
            this.keepValues = keepValues;
            //Пишем в журнал событий наличие открытия окна тестирования
            EventActionEnum action = EventActionEnum.EmulateRobot;
            // The event is logged before the dialog opens, so it is recorded even if the user
            // cancels.
            EventsLoggerManager.Instance.AddEvent(new Event(action, string.Empty, EventTypeEnum.Window, ConnectionManager.Instance.GetServerTime()), 0);

            return this.Run(owner, mts, enumStrategyEditorMode.Test, out optimization);
        }

        /// <summary>
        /// Запускает окно настройки параметров стратегии для ее активации.
        /// </summary>
        /// <param name="owner">Владелец окна.</param>
        /// <param name="mts">Робот, для которого открывается окно редактирования параметров.</param>
        /// <param name="runParams">Параметры запуска.</param>
        /// <returns>Результат диалога.</returns>
        public DialogResult RunActivate(Form owner, MTSWorker mts, TestRunnerActivateMtsParams runParams = null)
        {
            List<OptimizatonParameters> optimization = null;
            //Пишем в журнал событий наличие открытия окна мастера запуска робота
            EventActionEnum action = EventActionEnum.LaunchRobot;
            // The enum is combined as flags. A trend robot logs LaunchRobot together with
            // ManageTrandRobot.
            if (runParams != null && runParams.IsTrandRobot)
                action |= EventActionEnum.ManageTrandRobot;
            EventsLoggerManager.Instance.AddEvent(new Event(action, string.Empty, EventTypeEnum.Window, ConnectionManager.Instance.GetServerTime()), 0);
            return this.Run(owner, mts, enumStrategyEditorMode.Activate, out optimization);
        }

        /// <summary>
        /// Запускает окно настройки параметров стратегии для ее оптимизации.
        /// </summary>
        /// <param name="owner">Владелец окна.</param>
        /// <param name="mts">Робот, для которого открывается окно редактирования параметров.</param>
        /// <param name="optimization">Параметры оптимизации стратегии.</param>
        /// <returns>Результат диалога.</returns>
        public DialogResult RunOptimize(Form owner, MTSWorker mts, out List<OptimizatonParameters> optimization)
        {
            //Пишем в журнал событий наличие открытия окна мастера запуска робота
            EventActionEnum action = EventActionEnum.EmulateRobot;
            // Optimization logs the same EmulateRobot action as testing.
            EventsLoggerManager.Instance.AddEvent(new Event(action, string.Empty, EventTypeEnum.Window, ConnectionManager.Instance.GetServerTime()), 0);
            return this.Run(owner, mts, enumStrategyEditorMode.Optimize, out optimization);
        }

        /// <summary>
        /// Устанавливает текст заголовка окна.
        /// </summary>
        public string FormCaption
        {
            get
            {
                // This is only valid while Run is active. _mts is set at its start and cleared at
                // its end, and reading the caption outside that window throws
                // NullReferenceException. A null actionKind shows as an empty string.
                return string.Format("Мастер {0} {1}", this.actionKind ?? string.Empty, this._mts.StrategyName);
            }
        }

        /// <summary>
        /// Запускает окно настройки параметров стратегии для оптимизации/запуска.
        /// </summary>
        /// <param name="owner">Владелец окна.</param>
        /// <param name="mts">Робот, для которого открывается окно редактирования параметров.</param>
        /// <param name="optimization">Параметры оптимизации стратегии.</param>
        /// <param name="mode">Режим вызова.</param>
        /// <returns>Результат диалога.</returns>
        private DialogResult Run(Form owner, MTSWorker mts, enumStrategyEditorMode mode, out List<OptimizatonParameters> optimization)
        {
            // The out value stays null unless the dialog ends with OK in Optimize mode.
            optimization = null;
            _wrong.Clear();
            this._mts = mts;
            this.Owner = owner;
            this.StartPosition = FormStartPosition.CenterParent;
            // Modes not listed leave actionKind as it was, and the caption then holds only the
            // strategy name.
            switch (mode)
            {
                case enumStrategyEditorMode.Optimize:
                    this.actionKind = "оптимизации стратегии";
                    this._welcomeWizardPage.IntroductionText = "Данный мастер поможет подобрать такие значения параметров стратегии, которые позволят ей торговать наиболее эффективно.";
                    // FinishText must be set before the completion text below, because that text
                    // quotes it.
                    this._wizardControl.FinishText = ProjectResources.StrategyProperties_InitProperties_Optimize;
                    this._completionWizardPage.Text = string.Format("Всё готово для оптимизации стратегии {0}.", mts.StrategyName);
                    this._completionWizardPage.FinishText = string.Format("Нажмите на кнопку \"{0}\", чтобы завершить работу данного мастера и начать оптимизацию.", this._wizardControl.FinishText);
                    break;
                case enumStrategyEditorMode.Test:
                    this.actionKind = "тестирования стратегии";
                    this._welcomeWizardPage.IntroductionText = "Данный мастер поможет проверить стратегию в действии, не рискуя при этом реальными средствами.";
                    this._wizardControl.FinishText = ProjectResources.StrategyProperties_InitProperties_Test;
                    this._completionWizardPage.Text = string.Format("Всё готово для тестирования стратегии {0}.", mts.StrategyName);
                    this._completionWizardPage.FinishText = string.Format("Нажмите на кнопку \"{0}\", чтобы завершить работу данного мастера и начать тестирование.", this._wizardControl.FinishText);
                    break;
                case enumStrategyEditorMode.Activate:
                    this.actionKind = "запуска робота";
                    this._welcomeWizardPage.IntroductionText = "С помощью данного мастера будет запущен робот, торгующий с помощью выбранной стратегии.";
                    this._completionWizardPage.Text = string.Format("Всё готово для запуска робота {0}.", mts.StrategyName);
                    this._wizardControl.FinishText = ProjectResources.StrategyProperties_InitProperties_AddToActive;
                    this._completionWizardPage.FinishText = string.Format("Нажмите на кнопку \"{0}\", чтобы завершить работу данного мастера и запустить робота.", this._wizardControl.FinishText);
                    // In Activate mode the sources grid has no data file column.
                    this._sourcesGridView.Columns.Remove(this._sourceDataFileNameGridColumn);
                    break;
                case enumStrategyEditorMode.Change:
                    this.actionKind = "редактирования робота";
                    this._welcomeWizardPage.IntroductionText = "С помощью данного мастера можно изменить параметры робота.";
                    this._completionWizardPage.Text = string.Format("Робот {0} успешно отредактирован.", mts.StrategyName);
                    this._wizardControl.FinishText = ProjectResources.StrategyProperties_InitProperties_Save;
                    this._completionWizardPage.FinishText = string.Format("Нажмите на кнопку \"{0}\", чтобы завершить работу данного мастера.", this._wizardControl.FinishText);
                    break;
                default:
                    break;
            }

            // The caption reads actionKind, so it has to come after the switch.
            this.Text = this.FormCaption;
            this._welcomeWizardPage.Text = string.Format("{0} приветствует Вас!", this.FormCaption);

            // Test and Optimize count as testing. The testing group and the launch group are never
            // visible together.
            this.testingMode = mode == enumStrategyEditorMode.Test || mode == enumStrategyEditorMode.Optimize;
            this._testingGroup.Visible = this.testingMode;
            this._launchParametersGroup.Visible = !this.testingMode;

            // Pages are arranged before InitProperties fills them.
            this.ConfigureWizardPages(mode, this.testingMode);

            this.InitProperties(mts, mode);

            // ConfigureWizardPages reset the selection to index 0, so this step opens the dialog
            // on the second page, past the welcome page.
            this._wizardControl.SetNextPage();
            // This blocks until the wizard closes.
            DialogResult result = base.ShowDialog(owner);

            if (result == DialogResult.OK && mode == enumStrategyEditorMode.Optimize)
            {
                // The parameters are read after the dialog closes, while the form still holds its
                // state.
                optimization = this.GetParametersForOptimization();
            }

            // The instrument subscription is dropped whatever the dialog result, except for the
            // live robot being edited: it goes on getting its quotes.
            if (mode != enumStrategyEditorMode.Change)
                MTSManager.Instance.UnsubscribeFi(mts, this.positionCounter.Idfi);
            this._mts = null;
            return result;
        }


        /// <summary>
        /// Настраивает страницы мастера для конкретного случая
        /// </summary>
        /// <param name="mode"> Режим мастера </param>
        /// <param name="testing"> Режим тестирования. </param>
        private void ConfigureWizardPages(enumStrategyEditorMode mode, bool testing)
        {
            WizardPageCollection pages = this._wizardControl.Pages;
            // Страница с параметрами оптимизации
            if (mode == enumStrategyEditorMode.Optimize)
            {
                // The Contains checks stop a page from being added twice when this runs again.
                if (!pages.Contains(this._optimizationParametersWizardPage))
                {
                    pages.Insert(this._completionWizardPage,
                                 this._optimizationParametersWizardPage);
                }
                // The welcome page is moved back to index 0 after the optimization page is
                // inserted, so it stays first whatever Insert did to the order.
                pages.Remove(this._welcomeWizardPage);
                pages.Insert(0, this._welcomeWizardPage);
            }
            else
            {
                if (pages.Contains(this._optimizationParametersWizardPage))
                {
                    pages.Remove(this._optimizationParametersWizardPage);
                }
            }

            //страница временных ограничений
            if (!AppConfig.Common.RobotShowTimeManagementInWizard)
            {
                // The time-limits page is shown only when the configuration enables it.
                pages.Remove(this._timeIntervalsWizardPage);
            }
           

            // Страница с правилами остановок
            if (mode == enumStrategyEditorMode.Activate)
            {
                // Stop rules appear only when launching a robot, and they go in relative to the
                // launch parameters page.
                if (!pages.Contains(this._stopRulesWizardPage))
                {
                    pages.Insert(this._launchParamsWizardPage, this._stopRulesWizardPage);
                }
            }
            else
            {
                if (pages.Contains(this._stopRulesWizardPage))
                {
                    pages.Remove(this._stopRulesWizardPage);
                }
            }

            // настройка параметров запуска
            this._launchParamsWizardPage.Text = testing ? "Тестирование" : "Запуск";

            // Run advances from here with SetNextPage.
            this._wizardControl.SelectedPageIndex = 0;
        }

        /// <summary>
        /// Изменяет состояние контейнера, связанного с элементом для сервиса.
        /// При этом содержащиеся в этом контейнере элементы управления становятся (не)доступными.
        /// </summary>
        /// <param name="item">Элемент списка для включения сервиса.</param>
        /// <param name="check">(Не)отмеченное состояние элемента.</param>
        private void ServiceItem_CheckedChanged(TorlafenListItem item, bool check)
        {
            // Items whose Tag is not an XtraUserControl are ignored.
            var brokerSettings = item.Tag as XtraUserControl;
            if (brokerSettings != null)
            {
                brokerSettings.Enabled = check;
            }
        }

        /// <summary>
        /// Нажимает на чекбокс после нажатия на текст сервиса.
        /// </summary>
        /// <param name="serviceItemClicked">Элемент списка для включения сервиса.</param>
        private void ServiceItem_TopPanelClicked(TorlafenListItem serviceItemClicked)
        {
            // Clicking the item's text flips its check box, just as clicking the box itself would.
            serviceItemClicked.checkEdit.Checked = !serviceItemClicked.checkEdit.Checked;
        }
    }
}
