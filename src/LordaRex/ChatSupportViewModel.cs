/*
 * Reports whether the chat should appear connected. It mirrors an optional connection service's
 * status and lets the manager force IsConnected to true while the image view is open.
 */
using LordaRex.Infrastructure;
using System;
using WpfControls.Common;

namespace LordaRex
{
    public class ChatSupportViewModel :
        BindableBase
    {
        private bool isConnected;
        private bool ignoreConnectionStatus;
        private ServiceConnectionStatus connectionStatus;

        /// <summary>
        /// With a null connectionService, the status stays at its default and IsConnected stays
        /// true.
        /// </summary>
        public ChatSupportViewModel(
            IConnectionService connectionService)
        {
            isConnected = true;
            ignoreConnectionStatus = false;

            if (connectionService != null)
            {
                ConnectionStatus = connectionService.Status;
                // The handler reads Status again from the service rather than from the event
                // arguments.
                connectionService.StatusChanged +=
                    (object s, EventArgs args) => 
                    {
                        ConnectionStatus = connectionService.Status;
                    };
            }
        }

        public bool IsConnected
        {
            get
            {
                // True when connected or while the override is on, so a status other than
                // Connected still reads true while an image is open.
                return isConnected || ignoreConnectionStatus;
            }
            set
            {
                Set(ref isConnected, value);
            }
        }

        public ServiceConnectionStatus ConnectionStatus
        {
            get
            {
                return connectionStatus;
            }
            set
            {
                // Set returns whether the value changed, so IsConnected is recomputed only on a
                // real status change.
                if (Set(ref connectionStatus, value))
                {
                    IsConnected = value == ServiceConnectionStatus.Connected;
                }
            }
        }

        /// <summary>
        /// Write-only. It raises the change for IsConnected itself, because that getter depends on
        /// this flag and Set is not used here.
        /// </summary>
        public bool IgnoreConnectionStatus
        {
            set 
            {
                if (ignoreConnectionStatus == value)
                {
                    return;
                }

                ignoreConnectionStatus = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }
    }
}
