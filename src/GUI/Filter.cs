namespace GUI
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The instruments a window works on (ids of financial instruments, FI). The first one is the
    /// window's main instrument. Saved in the layout as the ids separated by ';'.
    /// </summary>
    public class Filter
    {
        public List<int> PapersList { get; private set; }

        public Filter()
        {
            PapersList = new List<int>();
        }

        public Filter(int securityId)
            : this()
        {
            PapersList.Add(securityId);
        }

        /// <summary>
        /// From the text Serialize wrote; parts that are not numbers are skipped.
        /// </summary>
        public Filter(string serialized)
            : this()
        {
            foreach (var part in (serialized ?? "").Split(';'))
            {
                int id;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    Subscribe(id);
            }
        }

        /// <summary>
        /// The main instrument; 0 when there is none.
        /// </summary>
        public int SecurityID
        {
            get { return PapersList.Count > 0 ? PapersList[0] : 0; }
        }

        /// <summary>
        /// Adds the instrument once.
        /// </summary>
        public void Subscribe(int securityId)
        {
            if (!PapersList.Contains(securityId))
                PapersList.Add(securityId);
        }

        public Filter Copy()
        {
            var copy = new Filter();
            copy.PapersList.AddRange(PapersList);
            return copy;
        }

        public string Serialize()
        {
            return string.Join(";", PapersList.Select(id => id.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
