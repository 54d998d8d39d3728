/*
 * Chat message carrying feedback text, with inherited header and logo logic.
 */
namespace LordaRex.ChatMessage
{
    public class ChatItemMessageFeedback : ChatItemMessage
    {
        public string Text { get; set; }
    }
}
