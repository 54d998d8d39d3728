/*
 * Pairs a numeric id with a KsData payload of call details.
 */
using Newtonsoft.Json;

namespace Core.Model.Chat
{
    public class FirebaseMessageInfo
    {
        public int Id { get; set; }
        public KsData KsData { get; set; }
    }
}
