/*
 * Plain text chat message; layout flags come from ChatItemMessage.
 */
namespace LordaRex.ChatMessage
{
    public class ChatItemMessageText : ChatItemMessage
    {
        public string Text { get; set; }
    }
}
