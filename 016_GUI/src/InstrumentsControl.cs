using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Core;

namespace GUI
{
    /// <summary>
    /// Выбор инструмента: the instrument picker, one tab per group of instruments (indexes, ...),
    /// and the user's current symbol list (SymbolLists) that its tabs fill. As a window, a chosen
    /// instrument goes to the linked windows; as a dialog (SelectSingleSymbol) it is the result.
    /// </summary>
    public class InstrumentsControl : ADControl
    {
        private readonly XtraTabControl _tabs = new XtraTabControl { Dock = DockStyle.Fill };
        private Form _dialog;
        private string _currentListName;

        public InstrumentsControl(BaseForm parent)
            : base(parent)
        {
            Type = FormType.Instruments;
            Size = new Size(760, 520);
            var page = new XtraTabPage { Text = "Индексы" };
            page.Controls.Add(new IndexSymbolListControl(this, SymbolLists) { Dock = DockStyle.Fill });
            _tabs.TabPages.Add(page);
            Controls.Add(_tabs);
        }

        public SymbolLists SymbolLists
        {
            get { return SubscriptionManager.Instance.SymbolLists; }
        }

        /// <summary>
        /// The list the tabs put instruments into: the first of the user's lists, made when there
        /// is none.
        /// </summary>
        public string CurrentListName
        {
            get
            {
                if (_currentListName == null || !SymbolLists.Contains(_currentListName))
                {
                    _currentListName = SymbolLists.GetListNames().FirstOrDefault();
                    if (_currentListName == null)
                    {
                        _currentListName = SymbolLists.GetNewlyAddingListName();
                        SymbolLists.AddList(_currentListName);
                    }
                }
                return _currentListName;
            }
        }

        /// <summary>
        /// The instruments chosen (null until a choice).
        /// </summary>
        public Filter Selected { get; private set; }

        internal void Choose(IEnumerable<int> ids)
        {
            var filter = new Filter();
            foreach (int id in ids)
                filter.Subscribe(id);
            if (filter.PapersList.Count == 0)
                return;
            Selected = filter;
            SubscriptionManager.Instance.MostRecentUsedSymbols.Add(filter.SecurityID);
            if (_dialog != null)
            {
                _dialog.DialogResult = DialogResult.OK;
                _dialog.Close();
            }
            else if (BaseForm != null)
                BaseForm.InstrumentSelected(filter.SecurityID);
        }

        /// <summary>
        /// Shows the picker as a dialog; the instruments chosen, or null when it was closed
        /// without a choice.
        /// </summary>
        public static Filter SelectSingleSymbol(IWin32Window owner, Filter current = null)
        {
            using (var form = new XtraForm { Text = "Выбор инструмента", StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
            {
                var control = new InstrumentsControl(null) { Dock = DockStyle.Fill };
                control._dialog = form;
                form.ClientSize = control.Size;
                form.Controls.Add(control);
                return form.ShowDialog(owner) == DialogResult.OK ? control.Selected : null;
            }
        }
    }
}
