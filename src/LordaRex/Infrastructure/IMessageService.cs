/*
 * Start and Stop bracket a session for one user. GetMessageHistory returns a bare Task, so
 * history, like incoming and recovered messages, arrives through events carrying Message arrays.
 */
using LordaRex.Infrastructure.Dto;
using System;
using System.Threading.Tasks;

namespace LordaRex.Infrastructure
{
    public interface IMessageService
    {
        event EventHandler<EventArgs<Message[]>> HistoryReceived;

        event EventHandler<EventArgs<Message[]>> MessageReceived;

        event EventHandler<EventArgs<Message[]>> MessagesRecovered;

        void Start(string user);

        void Stop();

        Task SendMessage(Message message);

        Task SendImage(Message message);

        Task SendConfirmation(ReadingConfirmation message);

        Task GetMessageHistory(string id);
    }
}
