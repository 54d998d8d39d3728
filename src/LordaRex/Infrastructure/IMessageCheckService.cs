/*
 * Asynchronous unread message check whose result is a single integer.
 */
using System.Threading.Tasks;

namespace LordaRex.Infrastructure
{
    public interface IMessageCheckService
    {
        Task<int> CheckUnreadMessages();
    }
}
