/*
 * Attribute that attaches a display text and a list of point types to a series style. ToString
 * returns the text.
 */
using System.Diagnostics.CodeAnalysis;

namespace ChartEngines.Interfaces
{
    [SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments")]
    public class SeriesStyleDescription : System.Attribute
    {
        public string Text;

        private SeriesStyle _Style;
        public SeriesStyle Style
        {
            get
            {
                return _Style;
            }
            set
            {
                SetStyle(value);
            }
        }

        /// <summary>
        /// Writes only when the value differs, which ends the same way as a plain assignment.
        /// </summary>
        private void SetStyle(SeriesStyle value)
        {
            if (value != _Style)
            {
                _Style = value;
            }
        }
        public PointTypes[] PointTypeList;

        public SeriesStyleDescription(string text, PointTypes[] tp, SeriesStyle style)
        {
            Text = text;
            PointTypeList = tp;
            Style = style;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
