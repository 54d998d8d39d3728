/*
 * Builds a panel that lets the user pick and set up stop rules for a trading system, one checkable
 * list entry per rule editor. The private constructor puts the max drawdown and
 * loss-trade-sequence editors into a TorlafenList, each disabled, and sizes the panel around them.
 * The public constructors then pass in the price range, a worker report and any existing rules,
 * checking the entries whose rule types match. Checking an entry, or clicking its header, enables
 * the linked editor, and GetRules collects a rule only from enabled editors.
 */
namespace GUI.MAT.StopRuleControls
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using DevExpress.XtraEditors;

    using MTS;

    /// <summary>
    /// Поддерживаемые правила выхода.
    /// </summary>
    public class AllRuleControls : ADControl
    {
        /// <summary>
        /// Элементы управления правил выхода из торговой системы.
        /// </summary>
        private List<XtraUserControl> rulesControlList;

        /// <summary>
        /// Holds designer components; Dispose releases them only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Максимальная просадка.
        /// </summary>
        private MaxDrawDownRuleControl maxDrawDownRuleControl = new MaxDrawDownRuleControl();

        /// <summary>
        /// Ограничение количества убыточных сделок.
        /// </summary>
        private LossTradesSequenceRuleControl lossTradesSequenceRuleControl = new LossTradesSequenceRuleControl();

        /// <summary>
        /// TORLAFEN-список, для отчображения правил остановки.
        /// </summary>
        private TorlafenList torlafenList = new TorlafenList();

        /// <summary>
        /// Конструктор.
        /// </summary>
        private AllRuleControls()
        {
            // Runs first so that the settings from resources are in place before the list controls
            // are added.
            this.InitializeComponent();

            // The order here sets the order of the list entries and of the rules returned by
            // GetRules.
            this.rulesControlList = new List<XtraUserControl>
            {
                this.maxDrawDownRuleControl,
                this.lossTradesSequenceRuleControl,
            };

            // Replaces the TorlafenList built by the field initializer with the one that is added
            // to Controls and filled with entries.
            this.CreateEmptyStopRulesList();

            // Длина определяется максимальной длиной все середина большой, ну и надо добавить до краев.
            var maxWidth = this.rulesControlList.Max(c => c.PreferredSize.Width) + 40;
            // Heights add up because the entries stack vertically. For example, widths of 300 and
            // 260 with heights of 120 and 80 give a size of 340 by 300.
            var maxSum = this.rulesControlList.Sum(c => c.PreferredSize.Height) + 100; // Прибавить в двух заголовках.
            this.Size = new Size(maxWidth, maxSum);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="currentPrice">Текущая цена.</param>
        /// <param name="minPosition">Минимальная позиция.</param>
        /// <param name="maxPosition">Максимальная позиция.</param>
        public AllRuleControls(double currentPrice, double minPosition, double maxPosition)
            : this()
        {
            // Only the max drawdown editor depends on the price and position range. The
            // loss-sequence editor gets no values here.
            this.maxDrawDownRuleControl.Init(currentPrice, minPosition, maxPosition);
        }

        /// <summary>
        /// Обновление.
        /// </summary>
        /// <param name="currentPrice">Текущая цена.</param>
        /// <param name="minPosition">Минимальная позиция.</param>
        /// <param name="maxPosition">Максимальная позиция.</param>
        public void Update(double currentPrice, double minPosition, double maxPosition)
        {
            // Re-initializes only the max drawdown editor with the new price and range; no other
            // editor and no checked state changes.
            this.maxDrawDownRuleControl.Init(currentPrice, minPosition, maxPosition);
        }

        /// <summary>
        /// Конструктор при указании текущей цены и стоп-правил.
        /// </summary>
        /// <param name="currentPrice">Текущая цена.</param>
        /// <param name="workerReport">Отчет для расчёта дневного убытка.</param>
        /// <param name="mts">Параметры МТС.</param>
        /// <param name="rules">Стоп-правила.</param>
        public AllRuleControls(double currentPrice, IWorkerReport workerReport, IParametersOfMTS mts, StopRulesList rules)
            : this(currentPrice, mts.MinShort, mts.MaxLong)
        {
            // Each editor is cast with as and used directly, so every entry in rulesControlList
            // has to implement IRulesControl here.
            foreach (var rulesControl in this.rulesControlList)
            {
                var control = rulesControl as IRulesControl;
                control.SetWorkerReport(workerReport);
            }

            // A rule is matched to an editor by RuleType. If two rules share a type, the later
            // SetRule call wins.
            foreach (var rule in rules.GetStopRules())
            {
                foreach (var rulesControl in this.rulesControlList)
                {
                    var control = rulesControl as IRulesControl;
                    if (rule.RuleType == control.RuleType)
                    {
                        control.SetRule(rule);

                        // The Tag set in CreateEmptyStopRulesList links an entry to its editor.
                        // ServiceItem_CheckedChanged is where Enabled gets set, and GetRules
                        // filters on Enabled.
                        var item = this.torlafenList.Items.FirstOrDefault(i => i.Tag == control);
                        if (item != null)
                        {
                            item.checkEdit.Checked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает список правил.
        /// </summary>
        /// <returns>Список правил.</returns>
        public StopRulesList GetRules()
        {
            // If no editor is enabled, the result is an empty StopRulesList, not null.
            List<IStopRule> rulesList = new List<IStopRule>();

            foreach (var rulesControl in this.rulesControlList)
            {
                // Enabled is true only after the entry's check box has gone through
                // ServiceItem_CheckedChanged with a true value.
                if (rulesControl.Enabled) // Только те правила описываются, которые отмеченны.
                {
                    var control = rulesControl as IRulesControl;
                    // Unlike the constructor, this skips any control that does not implement
                    // IRulesControl.
                    if (control != null)
                    {
                        rulesList.Add(control.GetRule());
                    }
                }
            }

            return new StopRulesList(rulesList);
        }

        /// <summary>
        /// Создать пустой список.
        /// </summary>
        private void CreateEmptyStopRulesList()
        {
            this.torlafenList = new TorlafenList();
            this.torlafenList.Name = "torlafenList";
            this.torlafenList.Dock = DockStyle.Fill;
            this.Controls.Add(this.torlafenList);

            foreach (var control in this.rulesControlList)
            {
                // Every editor starts disabled, so a new panel with no rules passed in returns no
                // rules.
                control.Enabled = false;

                var stopRuleControl = control as IRulesControl;

                // The entry height is the editor height plus 25 for the entry's top row. An editor
                // 80 high gives an entry of 105. The caption is null for a control without
                // IRulesControl.
                var torlafenListItem = this.torlafenList.AddItem(stopRuleControl?.Caption, 25 + control.Height);
                control.Dock = DockStyle.Fill;
                torlafenListItem.ContainerPanel.Controls.Add(control);
                // This Tag is read by the constructor lookup and by ServiceItem_CheckedChanged.
                torlafenListItem.Tag = control;
                torlafenListItem.Expanded = true;
                torlafenListItem.Expandable = false;
                torlafenListItem.CollapseDisabled = true;
                torlafenListItem.checkEdit.Visible = true;
                torlafenListItem.ShowExpandButton = false;
                torlafenListItem.ShowAddButton = false;
                torlafenListItem.RemoveAllowed = false;

                // Подписываемся на события элемента.
                torlafenListItem.TopPanelClicked += this.ServiceItem_TopPanelClicked;
                // Both handlers are removed again in Dispose.
                torlafenListItem.CheckedChanged += this.ServiceItem_CheckedChanged;
            }
        }

        /// <summary>
        /// Вкл/выкл правила.
        /// </summary>
        /// <param name="item"><see cref="TorlafenListItem"/>.</param>
        /// <param name="check">Установлена ли галочка.</param>
        private void ServiceItem_CheckedChanged(TorlafenListItem item, bool check)
        {
            // Entries whose Tag is not an XtraUserControl are ignored.
            if (item.Tag is XtraUserControl control)
            {
                control.Enabled = check;
            }
        }

        /// <summary>
        /// Нажата верхняя панель.
        /// </summary>
        /// <param name="serviceItemClicked">Клик буди служебный.</param>
        private void ServiceItem_TopPanelClicked(TorlafenListItem serviceItemClicked)
        {
            // Clicking the header flips the check box, so it acts the same as clicking the box
            // itself.
            serviceItemClicked.checkEdit.Checked = !serviceItemClicked.checkEdit.Checked;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Clearing Controls comes first, so the list and the editors are detached before the
            // event handlers are removed.
            this.Controls.Clear();

            this.rulesControlList.Clear();

            // After the first run torlafenList is null, so a second Dispose skips this block.
            if (this.torlafenList != null)
            {
                foreach (var item in this.torlafenList.Items)
                {
                    item.TopPanelClicked -= this.ServiceItem_TopPanelClicked;
                    item.CheckedChanged -= this.ServiceItem_CheckedChanged;
                }

                this.torlafenList.Clear();
                this.torlafenList = null;
            }

            // components is disposed only on an explicit Dispose call, not from a finalizer path.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads InfoPopus from the form's resources as a list of strings and sets font-based
        /// scaling.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AllRuleControls));
            this.SuspendLayout();
            //
            // AllRuleControls
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.InfoPopus = (List<string>)resources.GetObject("$this.InfoPopus");
            this.Name = "AllRuleControls";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
