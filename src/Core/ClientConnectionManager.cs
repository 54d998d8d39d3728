/*
 * Keeps a process-wide list of ClientConnection objects and runs a background loop that closes
 * stale ones. Every access to the list happens under a lock on it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Core.Classes;

namespace Core
{
	public class ClientConnectionManager
	{
		public static ClientConnectionManager Instance
		{
			get { return instance; }
		}

		private readonly List<ClientConnection> Handlers = new List<ClientConnection>();

		private ClientConnectionManager()
		{
			CoreHelper.GetThread(ClientControlThread, true, "ClientConnectionManager_" + Guid.NewGuid()).Start();
		}

		private void ClientControlThread()
		{
			try
			{
				while (true)
				{
					lock (Handlers)
					{
						foreach (var c in Handlers)
							if (c.HeartbeatDelay.ElapsedMilliseconds > 600000)
							{
								c.CloseConnection();
								break;
							}
					}
					Thread.Sleep(1000);
				}
			}
			catch (ThreadAbortException)
			{
			}
		}

		#region Singleton code

		private static readonly ClientConnectionManager instance = new ClientConnectionManager();

		#endregion

		public void AddClient(ClientConnection handler)
		{
			lock (Handlers)
			{
				Handlers.Add(handler);
			}
		}

		internal void RemoveClient(ClientConnection clientConnection)
		{
			lock (Handlers)
			{
				Handlers.Remove(clientConnection);
			}
		}
	}
}
