/*
 * Shows a non-modal list of an item provider's entries, each stored as a key–caption pair with the
 * caption displayed, and passes the key of a double-clicked or Enter-pressed entry to the
 * provider. While open, it listens to the provider's added and removed events to keep the list in
 * step, matching entries by key. On close it detaches from those events and calls DialogClosed.
 */
namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    /// <summary>
    /// Picker of the items a preferences page may add (e.g. grid columns): lists the provider's
    /// items and hands a double-clicked (or Enter-ed) item to the provider; the list follows the
    /// provider's ItemAdded / ItemRemoved. The provider is told when the picker closes.
    /// </summary>
    public class ItemListForm : XtraForm
    {
        public interface IItemProvider
        {
            IEnumerable<KeyValuePair<object, string>> GetItems();

            void ItemActivated(object item);

            void DialogClosed();

            event Action<object, string> ItemAdded;

            event Action<object> ItemRemoved;
        }

        private readonly IItemProvider _provider;
        private readonly ListBox _list;

        private ItemListForm(IItemProvider provider)
        {
            _provider = provider;
            Text = "Добавить";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(220, 320);
            // DisplayMember Value shows the caption of each KeyValuePair entry.
            _list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Value", IntegralHeight = false };
            Controls.Add(_list);
            foreach (var item in provider.GetItems())
                _list.Items.Add(item);
            _list.DoubleClick += (s, e) => Activate(_list.SelectedItem);
            _list.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    Activate(_list.SelectedItem);
            };
            provider.ItemAdded += Provider_ItemAdded;
            provider.ItemRemoved += Provider_ItemRemoved;
        }

        /// <summary>
        /// Opens the picker next to the owner's window.
        /// </summary>
        public static void Show(IItemProvider provider, Form owner)
        {
            var form = new ItemListForm(provider);
            if (owner != null)
            {
                form.Owner = owner;
                // Placed against the owner's right edge, level with its top.
                form.Location = new Point(owner.Right, owner.Top);
            }
            // Show returns at once; the form stays open until closed and reports back only through
            // the provider.
            form.Show();
        }

        private void Activate(object selected)
        {
            // Nothing selected gives null, which fails the type test, so no call is made.
            if (selected is KeyValuePair<object, string>)
                _provider.ItemActivated(((KeyValuePair<object, string>)selected).Key);
        }

        private void Provider_ItemAdded(object item, string caption)
        {
            // A key already listed is not added twice.
            if (!FindIndex(item).HasValue)
                _list.Items.Add(new KeyValuePair<object, string>(item, caption));
        }

        private void Provider_ItemRemoved(object item)
        {
            int? index = FindIndex(item);
            if (index.HasValue)
                _list.Items.RemoveAt(index.Value);
        }

        private int? FindIndex(object item)
        {
            for (int i = 0; i < _list.Items.Count; i++)
                if (Equals(((KeyValuePair<object, string>)_list.Items[i]).Key, item))
                    return i;
            return null;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Detaching first stops later provider events from reaching this closed form's list
            // and keeps the provider from holding a reference to the form.
            _provider.ItemAdded -= Provider_ItemAdded;
            _provider.ItemRemoved -= Provider_ItemRemoved;
            _provider.DialogClosed();
            base.OnFormClosed(e);
        }
    }
}
