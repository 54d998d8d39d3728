/*
 * STOMP client over a websocket address: Start and Stop run the connection, Send writes a string
 * body with headers, and events report received and sent frames as strings plus each status
 * change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordaRex.Infrastructure.Websocket
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected,
        Authorized
    }

    public interface IStompClient
    {
        event EventHandler<EventArgs<string>> MessageReceived;

        event EventHandler<EventArgs<string>> MessageSent;

        event EventHandler<EventArgs<ConnectionStatus>> ConnectionStatusChanged;

        string Address { get; }

        ConnectionStatus Status { get; }

        Task Start();

        Task Stop();

        void Send(string content, Dictionary<string, string> headers);
    }
}
