namespace GUI
{
    /// <summary>
    /// Transparency levels stored as bytes rising from 15 up to None at 255.
    /// </summary>
    public enum ColorTransparency : byte
    {
        Minumum = 15,
        BelowMedium = 40,
        Medium = 90,
        UpperMedium = 150,
        Maximum = 200,
        None = 0xff
    }
}
