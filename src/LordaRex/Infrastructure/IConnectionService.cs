/*
 * Exposes a three-state connection status and a StatusChanged event for observers to re-read
 * Status.
 */
using System;

namespace LordaRex.Infrastructure
{
    public enum ServiceConnectionStatus
    {
        Connected,
        Disconnected,
        CriticalError
    }

    public interface IConnectionService
    {
        event EventHandler StatusChanged;

        ServiceConnectionStatus Status { get; }
    }
}
