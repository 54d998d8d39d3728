/*
 * Explicit values leave 3 and 4 unused, and -1 precedes 0.
 */
namespace GUI.MAT.Enums
{
    public enum RobotType
    {
		ReadyRobotAllItems =			-1,
		ReadyRobotMaxProfit =			0,
		ReadyRobotTorlafenSigma =			1,
		ReadyRobotMinimalDrawDown =		2,
		TrendLine =						5
    }
}
