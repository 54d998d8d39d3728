namespace GUI
{
    using System.Collections.Generic;

    /// <summary>
    /// An item of a caption combo box (ComboBoxItem).
    /// </summary>
    public interface ICaptionComboItem
    {
    }

    /// <summary>
    /// A combo box in a window caption; a FillItemsHandler fills it on demand.
    /// </summary>
    public interface ICaptionCombo
    {
        void DoFilling(IList<ICaptionComboItem> items, int selected);
    }
}
