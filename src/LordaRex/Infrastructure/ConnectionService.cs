/*
 * Runs one background loop per Start. The loop dials the STOMP client whenever it is disconnected,
 * and otherwise waits for the client to report a loss. The client's status events reach the loop
 * through the lost task and the lostAt time, and SetStatus turns them into this service's
 * StatusChanged events.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LordaRex.Infrastructure.Websocket;

namespace LordaRex.Infrastructure
{
    /// <summary>
    /// Keeps the STOMP connection up while started: Connected once the client is authorized;
    /// after a loss it dials again every WaitInterval milliseconds, and when the chat has been
    /// unreachable for ReconnectTimeout milliseconds it gives up with CriticalError.
    /// </summary>
    public class ConnectionService : IConnectionService
    {
        private readonly IStompClient client;
        private readonly IMessageServiceParams parameters;
        private readonly ILog log;
        private CancellationTokenSource cancellation;
        /// <summary>
        /// ClientStatusChanged completes this on a disconnect to wake the loop. The loop replaces
        /// it before each check of the client.
        /// </summary>
        private TaskCompletionSource<bool> lost = new TaskCompletionSource<bool>();
        /// <summary>
        /// When the current outage began, or null while authorized. Start sets it too, so the
        /// give-up time also counts from the first dial.
        /// </summary>
        private DateTime? lostAt;
        private ServiceConnectionStatus status = ServiceConnectionStatus.Disconnected;

        public ConnectionService(IStompClient client, IMessageServiceParams parameters, ILog log)
        {
            this.client = client;
            this.parameters = parameters;
            this.log = log;
            client.ConnectionStatusChanged += ClientStatusChanged;
        }

        public event EventHandler StatusChanged;

        public ServiceConnectionStatus Status => status;

        public void Start()
        {
            // Stopping first cancels any running loop, so only one loop dials at a time.
            Stop();
            cancellation = new CancellationTokenSource();
            lostAt = DateTime.UtcNow;
            _ = KeepConnected(cancellation.Token);
        }

        public void Stop()
        {
            if (cancellation == null)
            {
                return;
            }

            cancellation.Cancel();
            cancellation = null;
            _ = client.Stop();
            SetStatus(ServiceConnectionStatus.Disconnected);
        }

        private void ClientStatusChanged(object sender, EventArgs<ConnectionStatus> e)
        {
            switch (e.Content)
            {
                case ConnectionStatus.Authorized:
                    lostAt = null;
                    SetStatus(ServiceConnectionStatus.Connected);
                    break;
                case ConnectionStatus.Disconnected:
                    // Only the first disconnect of an outage sets the time, so failed redials do
                    // not push the give-up deadline back.
                    lostAt = lostAt ?? DateTime.UtcNow;
                    // Disconnected is reported only when coming from Connected, so an earlier
                    // CriticalError is not overwritten here.
                    if (status == ServiceConnectionStatus.Connected)
                    {
                        SetStatus(ServiceConnectionStatus.Disconnected);
                    }

                    lost.TrySetResult(true);
                    break;
            }
        }

        private async Task KeepConnected(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    lost = new TaskCompletionSource<bool>();
                    if (client.Status == ConnectionStatus.Disconnected)
                    {
                        try
                        {
                            await client.Start();
                        }
                        catch (Exception e)
                        {
                            log.Error(e, "chat connection to {0} failed", client.Address);
                        }
                    }

                    if (client.Status != ConnectionStatus.Disconnected)
                    {
                        // Waits until the client reports a loss or Stop cancels the token. On
                        // cancellation, the infinite delay ends as cancelled without throwing, and
                        // the loop condition exits.
                        await Task.WhenAny(lost.Task, Task.Delay(Timeout.Infinite, token));
                        continue;
                    }

                    // For example, with a ReconnectTimeout of 60000, the first check at least 60 s
                    // after the loss ends the loop with CriticalError. Only a new Start dials
                    // again after that.
                    if (lostAt.HasValue && (DateTime.UtcNow - lostAt.Value).TotalMilliseconds >= parameters.ReconnectTimeout)
                    {
                        log.Info("chat at {0} unreachable, giving up", client.Address);
                        SetStatus(ServiceConnectionStatus.CriticalError);
                        return;
                    }

                    // Cancelling during this pause throws OperationCanceledException. The outer
                    // catch swallows it, so the loop ends quietly.
                    await Task.Delay(parameters.WaitInterval, token);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void SetStatus(ServiceConnectionStatus value)
        {
            // StatusChanged fires only on a real change, so repeated reports of the same status
            // raise nothing.
            if (status == value)
            {
                return;
            }

            status = value;
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
