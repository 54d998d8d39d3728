/*
 * Carries a robot's id, name and a flag telling whether its control was created; the constructor
 * sets all three once, with no setters.
 */
using MTS;

namespace GUI
{
	public class RobotMessagesMessage : FormMessageBase
	{
		public int RobotId { get; }

		public string RobotName { get; }

		public bool WasControlCreated { get; }

		public RobotMessagesMessage(int robotId, string robotName, bool wasControlCreated)
		{
			this.RobotId = robotId;
			this.RobotName = robotName;
			this.WasControlCreated = wasControlCreated;
		}
	}
}
