/*
 * Names window edges for resizing; each value besides None is a separate bit.
 */
using DevExpress.Utils;
using System.Windows.Forms;


namespace GUI
{
    public enum ResizingEdge
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8
    }
}
