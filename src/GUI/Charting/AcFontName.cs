namespace GUI.Charting
{
    /// <summary>A font family name as the chart's font-name editor hands it on.</summary>
    public class AcFontName
    {
        public AcFontName(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
