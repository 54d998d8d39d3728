/*
 * Declares reading all stored KsData records and writing one record by client id, as
 * FireBaseService implements them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GUI.Models.Chat;

namespace GUI.Services.Interfaces
{
    public interface IFireBaseService
    {
        Task<List<FirebaseMessageInfo>> GetMessageList();

        Task InsertOrUpdateMessage(int clientId, KsData ksData);
    }
}
