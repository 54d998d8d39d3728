/*
 * Holds two helper classes nested in QuotesControl: one ties the shared two-row styling helper to
 * this control's grid view, and one is a zero-size combo box used as a pop-up pick list that tells
 * listeners when it starts to close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using GUI.Services;


namespace GUI
{
    public partial class QuotesControl : ADControl, IQuoteControl, IControlWithPriceChangeIndicator, IBandedGridColumnSetControl, ITwoRowsControl, IHotkeyReceiver, IGroupOutsideSelection, IIssuerInfoSettings
    {
        #region TwoRowControlHelper

        public class TwoRowsControlHelper:GUI.TwoRowsControlHelper
        {
            private QuotesControl _control;

            public TwoRowsControlHelper(QuotesControl control)
            {
                // Set before the Apply calls so that the GridView property, which reads it, can be
                // used by them.
                _control = control;
                ApplyFirstRowDefaultColor(true);
                ApplyFirstRowDefaultFont(true);
                ApplySecondRowDefaultColor(true);
                ApplySecondRowDefaultFont(true);
            }

            public override ADGridView GridView { get { return _control.gridView; } }
        }

        #endregion

        #region Help classes

        class MarketPopup : ComboBoxEdit
        {
            public event EventHandler OnClosing;

            /// <summary>
            /// Moves the control to point, replaces its items, selects current by text and opens
            /// the list; items keep the given order because sorting is off.
            /// </summary>
            public void Show(Point point, string[] items, string current)
            {

                Location = point;
                Properties.Items.Clear();
                Properties.Items.AddRange(items);
                Text = current;
                this.ShowPopup();
            }

            public MarketPopup(BaseForm parent)
            {
                Properties.Sorted = false;
                Properties.CaseSensitiveSearch = false;
                // Creates the handle and joins the parent form at empty size, so only the dropped
                // list shows.
                CreateControl();
                parent.Controls.Add(this);
                Size = Size.Empty;
            }

            protected override void OnPopupClosing(CloseUpEventArgs e)
            {
                OnClosing?.Invoke(this, EventArgs.Empty);
            }

        }

        #endregion
    }
}
