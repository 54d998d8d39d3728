/*
 * Reads and writes chat message records through the Firebase Realtime Database REST interface.
 * GetMessageList GETs the KS node's JSON and turns each child key into an integer Id paired with
 * its KsData. InsertOrUpdateMessage PUTs one serialized KsData under the child named by a client
 * id, replacing what was there. Both methods build their URLs from the same two fields.
 */
using Core.Model.Chat;
using Core.Services.Interfaces;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Core.Services
{
  public class FireBaseService : IFireBaseService
  {
    #region Нашаркоженый бред из вебсервиса
    private readonly string _dbPath = "https://your-project-id.firebaseio.com/";
    private readonly string _dataPath = "KS";
    #endregion

    /// <summary>
    /// Возвращает список последних доступных сообщений
    /// </summary>
    public async Task<List<FirebaseMessageInfo>> GetMessageList()
    {
      var result = new List<FirebaseMessageInfo>();
      try
      {
        var path = $"{_dbPath}/{_dataPath}/.json";
        var client = new HttpClient();
        var request = new HttpRequestMessage(HttpMethod.Get, path);
        var response = await client.SendAsync(request);
        var str = response.Content.ReadAsStringAsync().Result;

        // The node is read as an object keyed by client id, the same layout InsertOrUpdateMessage
        // writes; an absent node deserializes to null and gives an empty list.
        var record = JsonConvert.DeserializeObject<Dictionary<string, KsData>>(str);
        if (record == null)
          return result;

        foreach (var ks in record)
          result.Add(new FirebaseMessageInfo
          {
            Id = int.Parse(ks.Key),
            KsData = ks.Value
          });
      }
      catch (Exception)
      {
      }
      // Any exception above, such as a network error or a key int.Parse rejects, is swallowed, so
      // the caller gets the entries mapped so far, possibly none.
      return result;
    }

    /// <summary>
    /// Добавляет/обновляет сообщения в БД
    /// </summary>
    public async Task InsertOrUpdateMessage(int clientId, KsData ksData)
    {
      try
      {
        var path = $"{_dbPath}/{_dataPath}/{clientId}/.json";
        var client = new HttpClient();

        var value = JsonConvert.SerializeObject(ksData); 
        var request = new HttpRequestMessage(HttpMethod.Put, path)
        {
          Content = new StringContent(value)
        };

        var response = await client.SendAsync(request);
        // A non-success status throws HttpRequestException, which the catch below rethrows to the
        // caller unchanged.
        response.EnsureSuccessStatusCode();
      }
      catch
      {
        throw;
      }
    }
  }
}
