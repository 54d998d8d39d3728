namespace GUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The desktop pages of the terminal: each page holds its tool windows (BaseForm); only the
    /// windows of the selected page and of the floating page (pop-up windows) are shown. The
    /// pages and their windows are saved in the layout (Config).
    /// </summary>
    public class PageControl
    {
        private static readonly PageControl instance = new PageControl();
        private int _selectedPageIndex = -1;
        private PageInfo _shownPage;

        public static PageControl Instance
        {
            get { return instance; }
        }

        private PageControl()
        {
            Pages = new PageCollection();
            FloatingPage = new PageInfo("Floating");
        }

        public PageCollection Pages { get; private set; }

        /// <summary>
        /// Holds the windows shown on every page.
        /// </summary>
        public PageInfo FloatingPage { get; private set; }

        /// <summary>
        /// Raised after another page was selected.
        /// </summary>
        public event PageCahngedHandler SelectedPageChanged;

        /// <summary>
        /// The selected page; the first page is made when there is none yet.
        /// </summary>
        public PageInfo SelectedPage
        {
            get
            {
                if (Pages.Count == 0)
                    Pages.AddPage(ProjectResources.NewTabPage);
                if (_selectedPageIndex < 0 || _selectedPageIndex >= Pages.Count)
                    _selectedPageIndex = 0;
                return Pages[_selectedPageIndex];
            }
        }

        /// <summary>
        /// Selecting another page hides the windows of the page left and shows those of the page
        /// selected, then activates the window focused last on it.
        /// </summary>
        public int SelectedPageIndex
        {
            get { return Pages.Count == 0 ? 0 : Math.Max(0, Math.Min(_selectedPageIndex, Pages.Count - 1)); }
            set
            {
                if (value < 0 || (Pages.Count > 0 && value >= Pages.Count))
                    return;
                PageInfo old = _shownPage;
                _selectedPageIndex = value;
                if (Pages.Count == 0)
                    return;
                PageInfo page = Pages[value];
                if (old == page)
                    return;
                _shownPage = page;
                if (old != null)
                    foreach (var form in old.Forms.ToList())
                        form.HideEx();
                foreach (var form in page.Forms.ToList())
                    form.ShowEx();
                var focused = page.Forms.FirstOrDefault(f => f.FormName == page.LastFocusedForm);
                if (focused != null && focused.Visible)
                    focused.Activate();
                if (SelectedPageChanged != null)
                    SelectedPageChanged(page);
            }
        }

        /// <summary>
        /// Raises the windows of the selected and the floating page above other windows, the
        /// given one excepted.
        /// </summary>
        public void ShowAllForms(BaseForm except)
        {
            foreach (var form in SelectedPage.Forms.Concat(FloatingPage.Forms).ToList())
                if (form != except && form.Visible)
                    form.BringToFrontEx();
        }

        /// <summary>
        /// Hides a window that stays on its page (its closing was refused).
        /// </summary>
        public void Hide(BaseForm form)
        {
            form.HideEx();
        }

        /// <summary>
        /// Puts a window on the selected page.
        /// </summary>
        public static void AddFormToActivePage(BaseForm form)
        {
            if (form == null)
                return;
            var page = Instance.SelectedPage;
            page.AddForm(form);
            form.ParentPage = page;
        }
    }

    /// <summary>
    /// The pages in their order.
    /// </summary>
    public class PageCollection : IEnumerable<PageInfo>
    {
        private readonly List<PageInfo> _pages = new List<PageInfo>();

        /// <summary>
        /// Raised when pages or their windows changed.
        /// </summary>
        public event EventHandler OnChange;

        public event FormRenamedEvent FormRenamed;

        public int Count
        {
            get { return _pages.Count; }
        }

        public PageInfo this[int index]
        {
            get { return _pages[index]; }
        }

        public PageInfo AddPage(string name)
        {
            var page = new PageInfo(name);
            _pages.Add(page);
            GenerateOnChangeEvent();
            return page;
        }

        public int IndexOf(PageInfo page)
        {
            return _pages.IndexOf(page);
        }

        /// <summary>
        /// Closes the pages' windows and drops the pages.
        /// </summary>
        public void Clear()
        {
            foreach (var form in _pages.SelectMany(p => p.Forms).ToList())
                form.Close();
            _pages.Clear();
            GenerateOnChangeEvent();
        }

        public void GenerateOnChangeEvent()
        {
            if (OnChange != null)
                OnChange(this, EventArgs.Empty);
        }

        public void RaiseFormRenamedEvent(BaseForm form)
        {
            if (FormRenamed != null)
                FormRenamed(form);
        }

        public IEnumerator<PageInfo> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A desktop page: its name and its windows.
    /// </summary>
    public class PageInfo
    {
        private readonly List<BaseForm> _forms = new List<BaseForm>();
        private readonly object _lock = new object();

        public PageInfo(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// FormName of the window focused last on this page.
        /// </summary>
        public string LastFocusedForm { get; set; }

        /// <summary>
        /// A copy of the page's windows.
        /// </summary>
        public List<BaseForm> Forms
        {
            get
            {
                lock (_lock)
                    return _forms.ToList();
            }
        }

        public void AddForm(BaseForm form)
        {
            lock (_lock)
                if (!_forms.Contains(form))
                    _forms.Add(form);
        }

        public void RemoveForm(BaseForm form)
        {
            lock (_lock)
                _forms.Remove(form);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The page's windows that pass the filter, taken when made, so that windows may be
        /// added or closed while going through them.
        /// </summary>
        public class FormSelector : IEnumerable<BaseForm>, IDisposable
        {
            private List<BaseForm> _forms;

            public FormSelector(PageInfo page, Func<BaseForm, bool> filter = null)
            {
                _forms = page == null ? new List<BaseForm>() : page.Forms.Where(f => !f.IsDisposed && (filter == null || filter(f))).ToList();
            }

            public IEnumerator<BaseForm> GetEnumerator()
            {
                return _forms.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Dispose()
            {
                _forms = new List<BaseForm>();
            }
        }
    }
}
