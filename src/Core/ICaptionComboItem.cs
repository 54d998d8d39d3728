namespace Core
{
    /// <summary>
    /// An item that ICaptionCombo.DoFilling puts in the list (GUI ComboBoxItem); the combo shows its ToString.
    /// </summary>
    public interface ICaptionComboItem
    {
    }
}
