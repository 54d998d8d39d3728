/*
 * Wraps an integer colour index in an object whose ToString returns just the number's text.
 */
namespace ChartEngines
{
    public class AcColorIndex
    {
        public int ColorIndex;

        public AcColorIndex(int colorIndex)
        {
            ColorIndex = colorIndex;
        }
        public override string ToString()
        {
            return ColorIndex.ToString();
        }
    }
}
