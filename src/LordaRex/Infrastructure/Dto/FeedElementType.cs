/*
 * Feed element type names kept as string constants, the same type as FeedElement.Type.
 */
namespace LordaRex.Infrastructure.Dto
{
    public static class FeedElementType
    {
        public const string MESSAGE = "message";
        public const string IMAGE = "image";
        public const string MESSAGE_WITH_ICON = "messageWithIcon";
    }
}
