/*
 * Date-only chat entry; a message's SetPreviousItemProperties copies its own Date here.
 */
namespace LordaRex.ChatMessage
{
    public class ChatItemDate : ChatItem { }
}
