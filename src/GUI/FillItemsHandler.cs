/*
 * Fills the items of a caption combo, given some context object.
 */
namespace GUI
{
    using Core;

    public delegate void FillItemsHandler(ICaptionCombo combo, object obj);
}
