/*
 * Describes a grid view that can be exported as text. It can give column captions or titles joined
 * by a separator, one row's values, or the whole table as a sequence of strings. Columns come
 * either from an explicit list or from ExportColumns, whose onlyVisible flag defaults to true.
 * Events report dataset changes and list changes, with separate before and after notifications.
 */
namespace GUI
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;

    using DevExpress.XtraGrid.Views.BandedGrid;

    #endregion

    public interface IExportableView
    {
        event EventHandler DatasetChanged;

        event ListChangedEventHandler BeforeListChanged;

        event ListChangedEventHandler AfterListChanged;

        #region Public Properties

        int RowCount { get; }

        #endregion

        #region Public Methods

        string ColumnCaptions(string separator, bool onlyVisible = true);

        string ColumnCaptions(string separator, IEnumerable<BandedGridColumn> columns);

        string ColumnTitles(string separator, bool onlyVisible = true);

        string ColumnTitles(string separator, IEnumerable<BandedGridColumn> columns);

        /// <summary>
        /// notExportingColumns defaults to null; callers can pass data columns to leave out of the
        /// result.
        /// </summary>
        IEnumerable<BandedGridColumn> ExportColumns(
            bool onlyVisible = true,
            IEnumerable<DataColumn> notExportingColumns = null);

        int GetVisibleIndex(int rowHandle);

        string RowValues(string separator, int rowHandle, IEnumerable<BandedGridColumn> columns);

        IEnumerable<string> TableValues(string separator, bool onlyVisible = true);

        IEnumerable<string> TableValues(string separator, IEnumerable<BandedGridColumn> columns);

        #endregion
    }
}
