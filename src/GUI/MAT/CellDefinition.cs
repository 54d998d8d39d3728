/*
 * Holds one cell's display settings (horizontal alignment, caption and minimum width) as public
 * fields set together by the constructor.
 */
using DevExpress.Utils;

namespace GUI.MAT
{
    public class CellDefinition
    {
        public HorzAlignment HAlignment;
        public int MinWidth;
        public string Caption;

        public CellDefinition(HorzAlignment halignment, string caption, int minWidth)
        {
            this.HAlignment = halignment;
            this.Caption = caption;
            this.MinWidth = minWidth;
        }
    }
}
