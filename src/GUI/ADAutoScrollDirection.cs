/*
 * Names the two directions an automatic scroll can move in, ascending or descending.
 */
namespace GUI
{
    public enum ADAutoScrollDirection
    {
        Ascending,
        Descending
    }
}
