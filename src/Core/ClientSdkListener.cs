/*
 * Hosts ClientConnection as a WCF service on a local named pipe. Start and Stop flip a started
 * flag under a lock, so repeated calls are ignored.
 */
using System;
using System.ServiceModel;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    public class ClientSdkListener
    {
        public static readonly ClientSdkListener Instance = new ClientSdkListener();

        private bool _started;
        private ServiceHost _host;

        public void Stop()
        {
            lock (this)
            {
                if (!_started)
                    return;

                _started = false;
            }

            _host.Close();
        }

        public void Start()
        {
            lock (this)
            {
                if (_started)
                    return;

                // The flag is set before the host opens. If opening fails, the error is only
                // logged, and later Start calls still return early until Stop runs.
                _started = true;
            }

            try
            {
                _host = new ServiceHost(typeof(ClientConnection), new Uri("net.pipe://localhost/DormeVio"));
                _host.AddServiceEndpoint(typeof(IClientConnection), new NetNamedPipeBinding(), "ADClientSdkPipe");
                _host.Open();
            }
            catch (Exception exc)
            {
                LogFileManager.AddError(@"ClientSdkListener start Exception", exc, "error");
            }
        }
    }
}
