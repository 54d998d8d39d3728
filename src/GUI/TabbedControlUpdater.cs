namespace GUI
{
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.XtraTab;

    /// <summary>
    /// A tab of a tabbed window (positions by account): its key (Tag), caption and item count,
    /// and the page made for it.
    /// </summary>
    public class TabPageHeader : ITabHeader
    {
        public TabPageHeader(int tag, string caption, int count)
        {
            Tag = tag;
            Caption = caption;
            Count = count;
        }

        public int Tag { get; private set; }

        public string Caption { get; set; }

        public int Count { get; set; }

        public XtraTabPage Page { get; private set; }

        public bool HasPage
        {
            get { return Page != null; }
        }

        /// <summary>
        /// Makes the tab page of this header (its Tag is the header's key).
        /// </summary>
        public XtraTabPage CreateNewPage()
        {
            Page = new XtraTabPage { Text = ToString(), Tag = Tag };
            return Page;
        }

        /// <summary>
        /// The caption with the count, e.g. "A-123 (5)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", Caption, Count);
        }
    }

    /// <summary>
    /// Rebuilds the tabs of a tabbed window from headers: unless appending, the old tabs go
    /// first. While it is open the window is Updating; disposing it refreshes the tab texts.
    /// </summary>
    public class TabbedControlUpdater : TabPagesUpdateHelper
    {
        private readonly ITabbedControl _control;
        private readonly IDictionary<int, TabPageHeader> _names;
        private readonly IEnumerable<ITabHeader> _headers;

        public TabbedControlUpdater(ITabbedControl control, IEnumerable<ITabHeader> headers, bool append, IDictionary<int, TabPageHeader> names)
            : base(headers)
        {
            _control = control;
            _headers = headers;
            _names = names;
            _control.Updating = true;
            if (!append)
                while (_control.TabControl.TabPages.Count > 0)
                    _control.TabControl.TabPages.RemoveAt(0);
        }

        public override IDictionary<int, TabPageHeader> Names
        {
            get { return _names; }
        }

        public override XtraTabControl TabControl
        {
            get { return _control.TabControl; }
        }

        public override IEnumerable<string> Captions
        {
            get { return _headers.Select(h => h.Caption); }
        }

        public override string GetText(TabPageHeader header)
        {
            return header.ToString();
        }

        public override void Dispose()
        {
            base.Dispose();
            _control.Updating = false;
        }
    }
}
