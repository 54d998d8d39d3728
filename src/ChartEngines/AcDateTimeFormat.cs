/*
 * Holds one date or time label setting: whether it shows, its format string and its DateOrTime
 * kind. The preset format strings for each kind come from a static table.
 */
using System.Collections.Generic;

namespace ChartEngines
{
    public class AcDateTimeFormat
    {
        public DateOrTime Type;
        public bool Show { get; set; }
        public string Format { get; set; }

        static Dictionary<DateOrTime, List<string>> ListOfFormats = new Dictionary<DateOrTime, List<string>>
        {
            { DateOrTime.dotTime, new List<string> { "HH:mm:ss", "HH:mm", "HH" } },
            { DateOrTime.dotDate, new List<string> { "dd.MM.yy", "MMM.yyyy", "yyyy" } },
            { DateOrTime.dotDateTime, new List<string> { "dd.MM.yy HH:mm" } },
        };

        public AcDateTimeFormat() { }

        public AcDateTimeFormat(bool show, string format, DateOrTime type)
        {
            Show = show; Format = format; Type = type;
        }

        /// <summary>
        /// Returns the shared list itself, so changes reach every instance. A Type missing from the
        /// table throws KeyNotFoundException.
        /// </summary>
        public List<string> GetFormats()
        {
            return ListOfFormats[Type];
        }
    }
}
