/*
 * Pairs a stored record's integer key with its KsData payload.
 */
namespace GUI.Models.Chat
{
    public class FirebaseMessageInfo
    {
        public int Id { get; set; }

        public KsData KsData { get; set; }
    }
}
