/*
 * Chat message referencing an image and a separate preview image by string.
 */
namespace LordaRex.ChatMessage
{
    public class ChatItemMessageImage : ChatItemMessage
    {
        public string ImageSource { get; set; }
        public string ImagePreviewSource { get; set; }
    }
}
