/*
 * Edits a banded grid's column-header look and its set of shown columns through a collapsible
 * list. The first item holds the header font, color and visibility controls, and each later item
 * stands for one column. Columns come from the grid view's own visibility, or from the
 * include/exclude set of the hosted control when it implements IBandedGridColumnSetControl.
 * Removing an item hides or excludes its column and raises ItemAdded, and ItemActivated does the
 * reverse for a chosen column. Expanding a column item makes it the selected column and moves the
 * shared alignment panel into it, and Apply writes the header settings back to the grid view.
 */
#pragma warning disable 108,1591

using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using System.Globalization;
using System.Drawing;
using System.Collections;
using SELRABEX.Common.Helpers;

namespace GUI
{
    public partial class PreferencesColumns : PreferencesBase, ItemListForm.IItemProvider, IPreferencesModule
    {
        /// <summary>
        /// When false, column items get no expand button and are not expandable, their height
        /// leaves out the alignment panel, and that panel is never moved into an item.
        /// </summary>
        private readonly bool _showAlignment;
        private readonly string _allColumnsCaption;

        /// <summary>
        /// Header-settings item, created first by FillParamsInternal; TorlafenListItemExpand
        /// ignores its expansion.
        /// </summary>
        private TorlafenListItem _allItem;
        /// <summary>
        /// Column the alignment buttons act on; it stays null until a column item is first
        /// expanded, and clicks before that do nothing.
        /// </summary>
        private BandedGridColumn _selectedColumn;

        public PreferencesColumns(bool showAlignment = true, string allColumnsCaption = "Все колонки")
        {
            InitializeComponent();
            _showAlignment = showAlignment;
            _allColumnsCaption = allColumnsCaption;
            // Each alignment icon is cloned before it is recolored to the skin's window-text
            // color, so the shared resource bitmaps keep their own pixels.
            var skin = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
            var textColor = skin.Colors[DevExpress.Skins.CommonColors.WindowText];
            var bitmap = (Bitmap)ProjectResources.align_right.Clone();
            ADUtils.OverrideColor(bitmap, textColor);
            alignRight.Image = bitmap;
            var center = (Bitmap)ProjectResources.align_center.Clone();
            ADUtils.OverrideColor(center, textColor);
            alignCenter.Image = center;
            var left = (Bitmap)ProjectResources.align_left.Clone();
            ADUtils.OverrideColor(left, textColor);
            alignLeft.Image = left;
        }

        protected override void FillParamsInternal()
        {
            // Fills the list only once: if any item exists, the method returns early, so later
            // calls (for example through LoadSettings) leave the items and the header control
            // values as they are.
            if (_settingsItems.Items.Count != 0)
            {
                return;
            }

            _allItem = AddAllItem();

            var customSetControl = Control as IBandedGridColumnSetControl;

            // Without a column-set control, the grid columns' own Visible flags decide the list,
            // and the header toggle is always shown.
            if (customSetControl == null)
            {
                foreach (BandedGridColumn column in GridView.Columns)
                {
                    if (column.OptionsColumn.ShowInCustomizationForm && column.Visible)
                    {
                        AddItem(column);
                    }
                }

                checkEditShowColumnHeaders.Visible = true;
                checkEditShowColumnHeaders.Checked = GridView.OptionsView.ShowColumnHeaders;
            }
            else
            {
                foreach (var column in customSetControl.Columns)
                {
                    if (column.OptionsColumn.ShowInCustomizationForm && !customSetControl.IsIncluded(column))
                    {
                        AddItem(column);
                    }
                }

                // The header toggle shows only when the control shows captions; otherwise its
                // Checked value is not set here, and the font row's enabled state below follows
                // whatever value it already has.
                checkEditShowColumnHeaders.Visible = customSetControl.ShowCaptions;

                if (customSetControl.ShowCaptions)
                {
                    checkEditShowColumnHeaders.Checked = GridView.OptionsView.ShowColumnHeaders;
                }
            }

            _allItem.Expanded = true;

            HeaderFontColor.Color = GridView.Appearance.HeaderPanel.ForeColor;
            // The size is cut to a whole number and formatted with the invariant culture to match
            // the combo's items, e.g. 8.25 becomes "8".
            HeaderFontSize.Text = ((int)GridView.Appearance.HeaderPanel.Font.Size).ToString(CultureInfo.InvariantCulture);
            HeaderFontUseBold.Checked = GridView.Appearance.HeaderPanel.Font.Bold;
            HeaderFontUseItalic.Checked = GridView.Appearance.HeaderPanel.Font.Italic;

            // The font row is enabled only while headers are shown; the CheckedChanged handler
            // keeps this in step after loading.
            tableLayoutPanel1.Enabled = checkEditShowColumnHeaders.Checked;
        }

        private void AddItem(BandedGridColumn column)
        {
            // Item height is 25 for the header strip plus room for the alignment panel when
            // alignment is shown, e.g. 25 + 33 = 58 with the designer's panel height.
            var height = _showAlignment? alignmentPanelControl.Height : 0;
            var item = _settingsItems.AddItem(column.Caption, height + 25, TorlafenListItemExpand, null, null, false, true);
            item.checkEdit.Visible = false;
            // The Tag carries the column; the remove handler and the expand callback cast it back
            // to BandedGridColumn.
            item.Tag = column;
            item.ShowExpandButton = _showAlignment;
            item.Expandable = _showAlignment;
            item.RemoveAllowed = true;
        }

        private TorlafenListItem AddAllItem()
        {
            // The header panel is moved into this item's container, so the height is 10 plus that
            // panel's height, e.g. 10 + 74 = 84 with the designer sizes.
            var item = _settingsItems.AddItem(_allColumnsCaption, 10 + panelControlHeaders.Height, null, null, null, false, true);
            item.checkEdit.Visible = false;
            item.ShowExpandButton = true;
            item.ShowAddButton = true;
            item.RemoveAllowed = false;

            panelControlHeaders.Parent = item.ContainerPanel;
            panelControlHeaders.Visible = true;

            // The add button opens ItemListForm with this instance as its item provider.
            item.OnAdd += s =>
                {
                    ItemListForm.Show(this, ParentForm);
                };

            return item;
        }

        /// <summary>
        /// Collapsing an item, or expanding the header item, leaves _selectedColumn unchanged.
        /// </summary>
        private void TorlafenListItemExpand(TorlafenListItem item, bool expand)
        {
            if (!expand)
            {
                return;
            }

            if (item == _allItem)
            {
                return;
            }

            _selectedColumn = (BandedGridColumn)item.Tag;

            // The buttons mirror the cell alignment; a column whose alignment is none of Near,
            // Center or Far leaves all three unchecked.
            alignLeft.Checked = _selectedColumn.AppearanceCell.TextOptions.HAlignment == DevExpress.Utils.HorzAlignment.Near;
            alignCenter.Checked = _selectedColumn.AppearanceCell.TextOptions.HAlignment == DevExpress.Utils.HorzAlignment.Center;
            alignRight.Checked = _selectedColumn.AppearanceCell.TextOptions.HAlignment == DevExpress.Utils.HorzAlignment.Far;

            // The column is still recorded, but the alignment panel stays hidden, so its buttons
            // are never shown.
            if (!_showAlignment)
            {
                return;
            }

            // One panel serves every column item; moving it to this item's container takes it out
            // of the item that held it before.
            alignmentPanelControl.Parent = item.ContainerPanel;
            alignmentPanelControl.Visible = true;
        }

        protected override void Apply(bool preApply)
        {
            GridView.Appearance.HeaderPanel.ForeColor = HeaderFontColor.Color;
            GridView.Appearance.HeaderPanel.Font = GetFont(HeaderFontSize, HeaderFontUseBold, HeaderFontUseItalic);

            GridView.OptionsView.ShowColumnHeaders = checkEditShowColumnHeaders.Checked;

            // The two-row control is looked for first on the grid control's parent, then on the
            // hosted control, and its band names are refreshed after the header changes.
            var parentControl = GridView.GridControl.Parent as ITwoRowsControl ?? Control as ITwoRowsControl;
            if (parentControl != null)
            {
                parentControl.GridView.UpdateBandNames();
            }
        }

        /// <summary>
        /// Hides the column, or excludes it from the column set, then raises ItemAdded with the
        /// column and its caption.
        /// </summary>
        private void torlafenList1_OnItemRemove(TorlafenListItem obj)
        {
            var column = (BandedGridColumn)obj.Tag;
            var customSetControl = Control as IBandedGridColumnSetControl;
            if (customSetControl == null)
            {
                column.Visible = false;
            }
            else
            {
                customSetControl.Exclude(column);
            }

            if (ItemAdded != null)
            {
                ItemAdded(column, column.Caption);
            }
        }

        public IEnumerable<KeyValuePair<object, string>> GetItems()
        {
            var columnSetControl = Control as IBandedGridColumnSetControl;
            if (columnSetControl == null)
            {
                return GridView.Columns.OfType<BandedGridColumn>().Where(col => col.OptionsColumn.ShowInCustomizationForm && !col.Visible)
                    .Select(col => new KeyValuePair<object, string>(col, col.Caption));
            }
            return GridView.Columns.OfType<BandedGridColumn>().Where(col => columnSetControl.IsIncluded(col))
                .Select(col => new KeyValuePair<object, string>(col, col.Caption));
        }

        public event Action<object, string> ItemAdded;

        public event Action<object> ItemRemoved;

        /// <summary>
        /// Reverses a removal: shows or includes the chosen column, adds its list item, then raises
        /// ItemRemoved.
        /// </summary>
        public void ItemActivated(object item)
        {
            var column = (BandedGridColumn)item;
            var customSetControl = Control as IBandedGridColumnSetControl;
            if (customSetControl == null)
            {
                column.Visible = true;
            }
            else
            {
                customSetControl.Include(column);
            }

            AddItem(column);

            if (ItemRemoved != null)
            {
                ItemRemoved(column);
            }
        }

        public void DialogClosed()
        {
            Control.RefreshControl();
        }

        /// <summary>
        /// One handler serves all three alignment buttons; the sender picks Near, Center or Far,
        /// with Center as the fallback, and both the cell and the header alignment are set.
        /// </summary>
        private void alignLeft_Click(object sender, EventArgs e)
        {
            if (_selectedColumn == null)
            {
                return;
            }
            var align = DevExpress.Utils.HorzAlignment.Center;
            if (sender == alignLeft)
            {
                align = DevExpress.Utils.HorzAlignment.Near;
            }
            else if (sender == alignCenter)
            {
                align = DevExpress.Utils.HorzAlignment.Center;
            }
            else if (sender == alignRight)
            {
                align = DevExpress.Utils.HorzAlignment.Far;
            }
            _selectedColumn.AppearanceCell.TextOptions.HAlignment = align;
            _selectedColumn.AppearanceHeader.TextOptions.HAlignment = align;
        }

        public void LoadSettings(BaseForm form)
        {
            // Because of the guard in FillParamsInternal, only the first call builds the list.
            FillParamsInternal();
        }

        public void StoreSettings(BaseForm form)
        {
            // Saving applies the settings with preApply set to true.
            Apply(true);
        }

        public global::System.Windows.Forms.Control GetControl()
        {
            return this;
        }

        private void checkEditShowColumnHeaders_Properties_CheckedChanged(object sender, EventArgs e)
        {
            tableLayoutPanel1.Enabled = checkEditShowColumnHeaders.Checked;
        }
    }
}
