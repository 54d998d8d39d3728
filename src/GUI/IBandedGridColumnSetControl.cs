/*
 * Describes a control that holds a set of DevExpress banded grid columns, with Include, Exclude
 * and IsIncluded to add, remove and test membership, and a flag for showing captions.
 */
namespace GUI
{
    #region Using Directives

    using System.Collections.Generic;

    using DevExpress.XtraGrid.Views.BandedGrid;

    #endregion

    public interface IBandedGridColumnSetControl
    {
        #region Public Properties

        IEnumerable<BandedGridColumn> Columns { get; }

        bool ShowCaptions { get; }

        #endregion

        #region Public Methods

        void Include(BandedGridColumn column);

        bool IsIncluded(BandedGridColumn column);

        void Exclude(BandedGridColumn column);

        #endregion
    }
}
