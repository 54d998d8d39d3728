using System.Drawing;
using System.Globalization;

namespace GUI
{
    /// <summary>
    /// Фильтр по объему: trades whose volume is greater than, less than or equal to Volume are
    /// shown in Color. Kept in a window's template as "operation|volume|argb" (Templates joins the
    /// filters of a list with "||").
    /// </summary>
    public class VolumeFilter
    {
        public VolumeFilterOperation Operation { get; set; }
        public long Volume { get; set; }
        public Color Color { get; set; }

        public string Serialize()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", (int)Operation, Volume, Color.ToArgb());
        }

        public static VolumeFilter Deserialize(string text)
        {
            var parts = text.Split('|');
            return new VolumeFilter
            {
                Operation = (VolumeFilterOperation)int.Parse(parts[0], CultureInfo.InvariantCulture),
                Volume = long.Parse(parts[1], CultureInfo.InvariantCulture),
                Color = Color.FromArgb(int.Parse(parts[2], CultureInfo.InvariantCulture))
            };
        }
    }
}
