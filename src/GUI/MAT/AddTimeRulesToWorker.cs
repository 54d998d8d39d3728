/*
 * Holds the robot's intervals and the templates as two in-memory lists, each shown in a list box.
 * A box's item positions match list indexes because ShowLists rebuilds both boxes in order after
 * every change. The buttons between the boxes edit and delete intervals and copy rules into or out
 * of the templates. Intervals stay inside the control until GetTimeIntervalsList is read, while
 * every template change is sent at once through OnSaveTemplateList as a new list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using GUI.MAT.TimeManagementControls;
using MTS;

namespace GUI.MAT
{
    /// <summary>
    /// Временные интервалы работы робота: the robot's intervals on the left, the saved templates on
    /// the right. Intervals are made and changed in TimeRuleEditor, taken from a template, or kept
    /// as a template (OnSaveTemplateList hands on the new template list).
    /// </summary>
    public class AddTimeRulesToWorker : ADControl
    {
        private readonly ListBoxControl lbRules = new ListBoxControl { Location = new Point(8, 24), Size = new Size(250, 200) };
        private readonly ListBoxControl lbTemplates = new ListBoxControl { Location = new Point(364, 24), Size = new Size(250, 200) };
        private readonly List<ITimeManagementRule> rules;
        private readonly List<ITimeManagementRule> templates;

        public event Action<List<ITimeManagementRule>> OnSaveTemplateList;

        public AddTimeRulesToWorker(TimeManagementRulesList timeIntervalList, TemplatesTimeManagementRulesList templateList)
        {
            // Intervals are cloned, so editing here leaves the caller's list untouched. Templates
            // are kept as given, and clones are made only when a rule moves between the two lists.
            rules = timeIntervalList == null ? new List<ITimeManagementRule>() : timeIntervalList.GetTimeManagements().Select(r => r.Clone()).ToList();
            templates = templateList == null ? new List<ITimeManagementRule>() : templateList.GetTimeManagementWorkPeriods().ToList();
            Controls.AddRange(new Control[]
            {
                new LabelControl { Text = "Интервалы робота", Location = new Point(8, 6) }, lbRules,
                new LabelControl { Text = "Шаблоны", Location = new Point(364, 6) }, lbTemplates,
                Button("Добавить", 30, (s, e) => EditRule(-1)),
                Button("Изменить", 58, (s, e) => EditRule(lbRules.SelectedIndex)),
                Button("Удалить", 86, (s, e) => RemoveRule()),
                Button("<< Из шаблона", 124, (s, e) => AddFromTemplate()),
                Button("В шаблоны >>", 152, (s, e) => SaveAsTemplate()),
                Button("Удалить шаблон", 180, (s, e) => RemoveTemplate())
            });
            // A double-click with nothing selected passes -1, which EditRule treats as a new
            // interval, the same as Изменить with no selection.
            lbRules.DoubleClick += (s, e) => EditRule(lbRules.SelectedIndex);
            Size = new Size(622, 232);
            ShowLists();
        }

        /// <summary>
        /// The robot's intervals as edited.
        /// </summary>
        public TimeManagementRulesList GetTimeIntervalsList()
        {
            // A new list, but it holds the same rule objects this control holds.
            return new TimeManagementRulesList(rules.ToList());
        }

        private SimpleButton Button(string text, int top, EventHandler click)
        {
            // All buttons share the column at x 264 between the two boxes; only the top differs.
            var button = new SimpleButton { Text = text, Location = new Point(264, top), Size = new Size(94, 23) };
            button.Click += click;
            return button;
        }

        private void ShowLists()
        {
            lbRules.Items.Clear();
            foreach (var rule in rules)
                lbRules.Items.Add(rule.TimeManagementRuleName + " " + rule.TimeManagementRulePeriod);
            lbTemplates.Items.Clear();
            foreach (var template in templates)
                lbTemplates.Items.Add(template.TimeManagementRuleName + " " + template.TimeManagementRulePeriod);
        }

        /// <summary>
        /// Makes a new interval (index -1) or changes the one at index in TimeRuleEditor.
        /// </summary>
        private void EditRule(int index)
        {
            // An index past the end, or a rule that isn't a TimeManagementWorkPeriod, is left
            // alone with no message. TimeRuleEditor here is given only a TimeManagementWorkPeriod.
            if (index >= rules.Count || (index >= 0 && !(rules[index] is TimeManagementWorkPeriod)))
                return;
            var period = index >= 0 ? (TimeManagementWorkPeriod)rules[index] : null;
            using (var editor = period == null ? new TimeRuleEditor() : new TimeRuleEditor(period))
            using (var dialog = new BaseDialogForm(editor, "Интервал работы", null, true, true, "Сохранить"))
            {
                // The dialog's Save button follows the validity the editor reports.
                editor.OkEnableChanged += enabled => dialog.SetButtonOkEnabled(enabled);
                dialog.StartPosition = FormStartPosition.CenterParent;
                // Cancel leaves the rules and both list boxes unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // A new interval goes to the end, and a changed one replaces the old object at the
                // same index.
                if (period == null)
                    rules.Add(editor.GetWorkPeriod());
                else
                    rules[index] = editor.GetWorkPeriod();
            }
            ShowLists();
        }

        private void RemoveRule()
        {
            if (lbRules.SelectedIndex < 0)
                return;
            rules.RemoveAt(lbRules.SelectedIndex);
            ShowLists();
        }

        private void AddFromTemplate()
        {
            if (lbTemplates.SelectedIndex < 0)
                return;
            // The template is cloned, so later edits to the interval don't alter the template.
            rules.Add(templates[lbTemplates.SelectedIndex].Clone());
            ShowLists();
        }

        private void SaveAsTemplate()
        {
            if (lbRules.SelectedIndex < 0)
                return;
            templates.Add(rules[lbRules.SelectedIndex].Clone());
            // Handlers get a copy of the templates, so changing that copy doesn't touch this
            // control's list.
            OnSaveTemplateList?.Invoke(templates.ToList());
            ShowLists();
        }

        private void RemoveTemplate()
        {
            if (lbTemplates.SelectedIndex < 0)
                return;
            templates.RemoveAt(lbTemplates.SelectedIndex);
            OnSaveTemplateList?.Invoke(templates.ToList());
            ShowLists();
        }
    }
}
