namespace GUI
{
    /// <summary>
    /// Element of Config tree
    /// </summary>
    public interface IConfigElement
    {
        /// <summary>
        /// Serialize must produce text that Deserialize can read back into the same state.
        /// </summary>
        string Serialize();

        void Deserialize(string value);
    }
}
