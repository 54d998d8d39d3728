/*
 * Robot tags, each a distinct single-bit value.
 */
namespace SELRABEX.Common.DataStructures.Enums
{
	public enum ReadyRobotTags
	{
        /// <summary>
        /// Tags combine by bitwise OR, e.g. 2|4 gives 6.
        /// </summary>
        TripleHistoryChecked = 2,
		TopTenReturn = 4,
		TopTenDrawDown = 8,
		TopTenTorlafenSigma = 16
    }
}
