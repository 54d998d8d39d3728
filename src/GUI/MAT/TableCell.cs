/*
 * Describes one summary row: a name, a value and its background and text colours, all set together
 * through the constructor.
 */
using System.Drawing;

namespace GUI.MAT
{
    public class TableCell
    {
        public string EntityName { get; set; }
        public string EntityValue { get; set; }
        public Color EntityBackColor { get; set; }
        public Color EntityForeColor { get; set; }
        public TableCell(string name, string value, Color back, Color fore)
        {
            EntityName = name;
            EntityValue = value;
            EntityBackColor = back;
            EntityForeColor = fore;
        }
    }
}
