/*
 * Three ways to modify a position: close, double or reverse, valued 0 to 2.
 */
namespace GUI
{
    public enum PositionModificationType
    {
        Close,
        Double,
        Reverse
    }
}
