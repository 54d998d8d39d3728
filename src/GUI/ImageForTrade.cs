/*
 * Image kinds: none, a red or green arrow, and seven numbered circles, valued 0 to 9.
 */
namespace GUI
{
    /// <summary>
    /// Тип изображения стакана.
    /// </summary>
    public enum ImageForTrade
    {
        None = 0,
        RedArrow = 1,
        GreenArrow = 2,
        Circle1 = 3,
        Circle2 = 4,
        Circle3 = 5,
        Circle4 = 6,
        Circle5 = 7,
        Circle6 = 8,
        Circle7 = 9,
    }
}
