/*
 * Asynchronous message access: GetMessageList returns a list, and InsertOrUpdateMessage writes
 * KsData for a client id.
 */
using Core.Model.Chat;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Services.Interfaces
{
    public interface IFireBaseService
    {
        Task<List<FirebaseMessageInfo>> GetMessageList();
        Task InsertOrUpdateMessage(int clientId, KsData ksData);
    }
}
