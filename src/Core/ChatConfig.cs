/*
 * Configuration section named "Chat" holding three integer intervals, which the constructor sets
 * to 60, 300 and 60.
 */
namespace Core
{
	public class ChatConfig : ITorlafenConfigSection
	{
		public int ReconnectInterval { get; set; }
		public int ReconnectTimeout { get; set; }
		public int CheckInterval { get; set; }

		public string GetConfigName() { return "Chat"; }

		public ChatConfig()
		{
			ReconnectInterval = 60;
			ReconnectTimeout = 300;
			CheckInterval = 60;
		}
	}
}
