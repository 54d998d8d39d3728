namespace GUI
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Engine's colour palette: the user's own colours, saved with the layout (Config).
    /// </summary>
    public partial class Engine
    {
        public ColorPalette ColorPalette { get; } = new ColorPalette();
    }

    /// <summary>
    /// The user's own colours (ARGB), saved in the layout as &lt;Color&gt; elements.
    /// </summary>
    public class ColorPalette
    {
        public List<Color> Colors { get; } = new List<Color>();

        public string Serialize()
        {
            return string.Concat(Colors.Select(c => "<Color>" + c.ToArgb() + "</Color>"));
        }

        public void Deserialize(string xml)
        {
            Colors.Clear();
            foreach (var element in XElement.Parse("<Palette>" + xml + "</Palette>").Elements("Color"))
            {
                int argb;
                if (int.TryParse(element.Value, out argb))
                    Colors.Add(Color.FromArgb(argb));
            }
        }
    }
}
