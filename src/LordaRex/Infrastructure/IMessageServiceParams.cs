/*
 * Message service settings: three integer timing values and five address strings for history,
 * unread, message and image endpoints.
 */
namespace LordaRex.Infrastructure
{
    public interface IMessageServiceParams
    {
        int WaitInterval { get; }

        int ReconnectTimeout { get; }

        int MessageCheckInterval { get; }

        string HistoryAddress { get; }

        string UnreadAddress { get; }

        string MessageAddress { get; }

        string ImageUploadAddress { get; }

        string ImageDownloadAddress { get; }
    }
}
