/*
 * User pin and name plus two async token getters, the chat one with an optional update flag.
 */
using System.Threading.Tasks;

namespace LordaRex.Infrastructure
{
    public interface IConnectionManager
    {
        string UserPin { get; }

        string UserName { get; }

        Task<string> GetApplicationAccessToken();

        Task<string> GetCrossAuthChatAccessToken(bool update = false);
    }
}
