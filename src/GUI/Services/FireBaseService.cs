/*
 * Reads and writes KsData records over HTTP under the KS node of a Firebase Realtime Database REST
 * endpoint. GetMessageList fetches the whole node as one JSON object keyed by id and turns each
 * entry into a FirebaseMessageInfo. InsertOrUpdateMessage PUTs one record at its client id,
 * replacing whatever was there. Both methods share only the two path fields and return
 * ContinueWith tasks, so a failed request shows up as a faulted task.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using GUI.Models.Chat;
using GUI.Services.Interfaces;
using Newtonsoft.Json;

namespace GUI.Services
{
    public class FireBaseService : IFireBaseService
    {
        readonly string _dbPath = "https://YOUR_FIREBASE_PROJECT_ID.firebaseio.com/";

        readonly string _dataPath = "KS";

        public Task<List<FirebaseMessageInfo>> GetMessageList()
        {
            string url = string.Format($"{_dbPath}/{_dataPath}/.json");

            HttpClient client = new HttpClient();
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);

            return client.SendAsync(request)
                .ContinueWith(response =>
                {
                    var messages = new List<FirebaseMessageInfo>();

                    string resultContent = response.Result.Content.ReadAsStringAsync().Result;
                    // The node arrives as an object of key to record, e.g.
                    // {"7":{"whom":"a","answered":1}} yields one entry with key "7".
                    var dbMessages = JsonConvert.DeserializeObject<Dictionary<string,KsData>>(resultContent);

                    // An absent node comes back as JSON null, which deserializes to null, giving
                    // an empty list.
                    if (dbMessages == null)
                        return messages;

                    foreach (var messageKvp in dbMessages)
                    {
                        // A key that is not an integer makes int.Parse throw, faulting the
                        // returned task.
                        messages.Add(new FirebaseMessageInfo{ Id = int.Parse(messageKvp.Key), KsData = messageKvp.Value});
                    }

                    return messages;
                });
        }

        public Task InsertOrUpdateMessage(int clientId, KsData ksData)
        {
            string url = $"{_dbPath}/{_dataPath}/{clientId}/.json";

            HttpClient client = new HttpClient();
            string json = JsonConvert.SerializeObject(ksData);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, url)
            {
                Content = new StringContent(json),
            };
            
            // A non-success status makes EnsureSuccessStatusCode throw, so the task faults instead
            // of completing.
            return client.SendAsync(request).ContinueWith(response => response.Result.EnsureSuccessStatusCode());
        }
    }
}
