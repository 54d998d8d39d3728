/*
 * Index range of visible items; Height is last minus first, so 4 to 9 gives 5.
 */
namespace LordaRex.Controls
{
    public struct Viewport
    {
        public int IndexFirstItem { get; set; }
        public int IndexLastItem { get; set; }

        public int Height => IndexLastItem - IndexFirstItem;
    }
}
