using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Extensions;
using TA.Script;

namespace GUI.MAT
{
    /// <summary>
    /// Dialog that builds a robot's script action (AdsAction): one of the allowed actions is picked
    /// from the list and its parameters (the action's [DisplayName] properties) are set in the
    /// property grid. OK hands the action built in Action.
    /// </summary>
    public class ActionBuilder : DevExpress.XtraEditors.XtraForm
    {
        private readonly bool _allowEmpty;
        private readonly ListBox _actions = new ListBox { Dock = DockStyle.Left, Width = 180 };
        private readonly PropertyGrid _parameters = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };

        /// <summary>
        /// allowEmpty: the list offers "Нет" too, and picking it gives a null Action.
        /// </summary>
        public ActionBuilder(bool allowEmpty)
        {
            _allowEmpty = allowEmpty;
            Text = "Действие";
            Width = 480;
            Height = 300;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            var ok = new Button { Text = "ОК", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(_parameters);
            Controls.Add(_actions);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            _actions.SelectedIndexChanged += (s, e) =>
            {
                var item = _actions.SelectedItem as Item;
                if (item != null && (Action == null || Action.Action != item.Value))
                    Action = item.Value.HasValue ? AdsAction.CreateNew(item.Value.Value, null) : null;
                _parameters.SelectedObject = Action;
            };
        }

        /// <summary>
        /// The action built (on OK); null when none was chosen.
        /// </summary>
        public AdsAction Action { get; private set; }

        /// <summary>
        /// Shows the dialog over owner with the allowed actions, starting from action (may be null).
        /// </summary>
        public DialogResult Run(AdsAction action, IEnumerable<AvailableActions> allowed, IWin32Window owner)
        {
            Action = action;
            _actions.Items.Clear();
            if (_allowEmpty)
                _actions.Items.Add(new Item(null));
            foreach (var a in allowed.Distinct())
                _actions.Items.Add(new Item(a));
            _actions.SelectedItem = _actions.Items.Cast<Item>().FirstOrDefault(i => action != null && i.Value == action.Action)
                ?? _actions.Items.Cast<Item>().FirstOrDefault();
            return ShowDialog(owner);
        }

        private class Item
        {
            public readonly AvailableActions? Value;

            public Item(AvailableActions? value)
            {
                Value = value;
            }

            public override string ToString()
            {
                if (!Value.HasValue)
                    return "Нет";
                var att = Value.Value.GetEnumDescriptionAttribute();
                return att != null ? att.Text : Value.Value.ToString();
            }
        }
    }
}
