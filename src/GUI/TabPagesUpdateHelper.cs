/*
 * Adds tab headers to a DevExpress tab control and, when disposed, refreshes the text of pages
 * already created. Derived classes supply the Names map, the TabControl and GetText; the base
 * versions throw NotImplementedException. Add records a header under its Tag and appends a new
 * page, while Insert places a page at a position without recording it in Names. Dispose walks the
 * headers given to the constructor and relabels their pages.
 */
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GUI
{
    public abstract class TabPagesUpdateHelper : ITabbedControlUpdater, IDisposable
    {
        public TabPagesUpdateHelper(IEnumerable<ITabHeader> headers)
        {
            _headers = headers;
        }

        public virtual IDictionary<int, TabPageHeader> Names
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual XtraTabControl TabControl
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual IEnumerable<string> Captions
        {
            get { throw new NotImplementedException(); }
        }

        public virtual string GetText(GUI.TabPageHeader header)
        {
            throw new NotImplementedException();
        }

        #region ITabbedControlUpdater members

        /// <summary>
        /// The cast makes any other ITabHeader type throw InvalidCastException. The header is
        /// registered in Names before its page is created.
        /// </summary>
        public void Add(ITabHeader header)
        {
            var upd_header = (TabPageHeader)header;
            Names.Add(upd_header.Tag, upd_header);
            TabControl.TabPages.Add(upd_header.CreateNewPage());
        }

        public void Insert(int index, ITabHeader header)
        {
            var upd_header = (TabPageHeader)header;
            TabControl.TabPages.Insert(index, upd_header.CreateNewPage());
        }

        public int TabCount
        {
            get { return TabControl.TabPages.Count; }
        }

        private IEnumerable<ITabHeader> _headers;

        #endregion

        /// <summary>
        /// Only headers that are TabPageHeader and report HasPage get their page text set from
        /// GetText.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var header in _headers
                        .Where(h => h.HasPage)
                        .OfType<TabPageHeader>())
            {
                header.Page.Text = GetText(header);
            }
        }
    }
}
