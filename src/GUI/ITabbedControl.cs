/*
 * Describes a DevExpress tab control whose pages are built from tab headers through a disposable
 * updater returned by CreateUpdater. An ITabHeader supplies a caption, a settable count and
 * whether it has a page. The updater adds or inserts headers, reports captions and tab count, and
 * turns a header into text.
 */
namespace GUI
{
    using System;
    using System.Collections.Generic;

    using DevExpress.XtraTab;

    public interface ITabHeader
    {
        string Caption { get; }

        int Count { get; set; }

        bool HasPage { get; }
    }

    public interface ITabbedControl : IDisposable
    {
        ITabbedControlUpdater CreateUpdater(IEnumerable<ITabHeader> headers, bool append = false);

        string Name { get; }

        XtraTabControl TabControl { get; }

        bool Updating { get; set; }
    }

    public interface ITabbedControlUpdater : IDisposable
    {
        IEnumerable<string> Captions { get; }

        void Add(ITabHeader header);

        void Insert(int index, ITabHeader header);

        string GetText(TabPageHeader header);

        int TabCount { get; }
    }
}
