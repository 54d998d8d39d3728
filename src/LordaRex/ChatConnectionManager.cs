using LordaRex.Infrastructure;
using Core;
using System.Threading.Tasks;
using ConnectionManager = Core.ConnectionManager;

namespace LordaRex
{
    /// <summary>
    /// Предоставляет доступ к учетным данным авторизованного пользователя.
    /// </summary>
    public class ChatConnectionManager : LordaRex.Infrastructure.IConnectionManager
    {
        /// <summary>
        /// Pin клиента.
        /// </summary>
        public string UserPin => ConnectionManager.Instance.UserCredentials.Pin;

        /// <summary>
        /// ФИО Клиента.
        /// </summary>
        public string UserName => ConnectionManager.Instance.UserCredentials.FullName;

        /// <summary>
        /// Возвращает актуальный идентификатор платформы.
        /// </summary>
        public Task<string> GetApplicationAccessToken()
        {
            // The token is read from the shared connection instance on every call and wrapped in
            // an already completed task, so callers can await it like the chat token.
            return Task.FromResult(ConnectionManager.Instance.AccessToken);
        }

        /// <summary>
        /// Запрашивает и возвращает перекрестный токен для работы с чатом.
        /// </summary>
        public Task<string> GetCrossAuthChatAccessToken(bool update = false)
        {
            // Passing update as true asks the shared connection manager for a fresh cross-auth
            // token instead of the current one.
            return ConnectionManager.Instance.GetCrossAuthChatAccessToken(update);
        }
    }
}
