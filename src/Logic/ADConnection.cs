/*
 * Keeps one application-wide connection state machine on top of ConnectionManager: its events are
 * received here, turned into Status changes and wrapped into Notifications messages. LoginThread
 * authorizes against the web front end. The credentials that come back drive OnUserCredentials,
 * which builds the host pool for each front end and starts connecting. CheckConnection then merges
 * the states of the individual front ends into a single Status. StartNum, chosen at login, rotates
 * every host list by the same offset, and ConnectionPoolList snapshots which front ends the pool
 * expects.
 */
using Core;
using Core.Classes;
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;

namespace Logic
{
	public class ADConnection
	{
		/// <summary>
		/// Created lazily on first access to Instance; the constructor subscribes to the
		/// ConnectionManager events, so no events reach this class before then.
		/// </summary>
		private static ADConnection instance;
		public static ADConnection Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ADConnection();
				}
				return instance;
			}
		}

		private LogicConnectionStatus status;
		public LogicConnectionStatus Status
		{
			get {return status;}
			// Runs only on a real change, under locker. ConnectionChanging is raised before the
			// field is assigned, so handlers get the new value as an argument while the getter
			// still returns the old one. Handler exceptions are swallowed so that the state still
			// changes.
			private set
			{
				lock (locker)
				{
					if (status != value)
					{
						try
						{
							if (ConnectionChanging != null) ConnectionChanging(value);
						}
						catch { }
						status = value;
					}
				}
			}
		}

		/// <summary>
		/// Random offset picked in LoginThread as Random.Next(count), so it is in [0, count), or 0
		/// for an empty list. It is reused to rotate every front-end list in OnUserCredentials.
		/// </summary>
		private int StartNum;
		object locker = new object();
		public event ConnectionChangedHandler ConnectionChanging;
		public event ConnectionStatusChangedEvent OnFrontEndConnectionStatusChanged;
		private readonly ConcurrentDictionaryEx<FrontEndType, List<ConnectionInfoEntity>> ConnectionPool = new ConcurrentDictionaryEx<FrontEndType, List<ConnectionInfoEntity>>();
		/// <summary>
		/// Front-end types from the last credentials, read by CheckConnection; both sides lock on
		/// the list itself.
		/// </summary>
		private readonly List<FrontEndType> ConnectionPoolList = new List<FrontEndType>();


		#region Конструкторы
		private ADConnection()
		{
			ConnectionManager.Instance.OnClientMessage += new Action<FrontEndType, ClientMessageEntity>(Instance_OnClientMessage);
			ConnectionManager.Instance.SocketConnectionFailed += new SocketConnectionFailedEvent(Instance_SocketConnectionFailed);
			ConnectionManager.Instance.OnUserCredentials += new Action<UserCredentialsEntity>(OnUserCredentials);
			ConnectionManager.Instance.SocketConnectionLost += new SocketDisconnectedEvent(Instance_SocketDisconnected);
			ConnectionManager.Instance.ConnectionStatusChanged += new ConnectionStatusChangedEvent(Instance_ConnectionStatusChanged);
			ConnectionManager.Instance.NewMessage += Instance_NewMessage;
		}

		
		#endregion

		/// <summary>
		/// Raw id and parameters are cast to a Messages value and go through the same wrapping as
		/// client messages.
		/// </summary>
		void Instance_NewMessage(FrontEndType type, uint MsgID, object[] MsgParams)
		{
			Instance_OnClientMessage(type, new ClientMessageEntity((Messages)MsgID, MsgParams, ClientMessageFlags.FrontEnd));
		}

		void Instance_ConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
		{
			// A disabled web front end during the web stage returns the state to LoggedOff.
			// Subscribers are then told, and the overall state is recomputed.
			if (type == FrontEndType.WebFrontEnd && status == ConnectionStatus.Disabled && Status == LogicConnectionStatus.ConnectingToWeb)
			{
				Status = LogicConnectionStatus.LoggedOff;
			}
			if (OnFrontEndConnectionStatusChanged != null)
			{
				OnFrontEndConnectionStatusChanged(type, status);
			}
			CheckConnection();
		}

		void Instance_SocketDisconnected(FrontEndType type, string Reason)
		{
			// A lost socket moves the state back to the front-server connection stage before the
			// disconnect reason is reported.
			Status = LogicConnectionStatus.ConnectingToClientFrontServers;
			Instance_OnClientMessage(type, new ClientMessageEntity(Messages.ClientTradeFrontSocketDisconnected, new object[] { Reason }, ClientMessageFlags.FrontEnd));
		}

		void Instance_SocketConnectionFailed(FrontEndType type, string connectionString, string reason)
		{
			Instance_OnClientMessage(type, new ClientMessageEntity(Messages.ClientFrontSocketConnectionFailed, new object[] { connectionString, reason }, ClientMessageFlags.FrontEnd));
		}

		void OnUserCredentials(UserCredentialsEntity userCredentials)
		{
			// A non-Null MessageId carries an error: the state becomes LoggedOff, the message is
			// posted and nothing is connected.
			if (userCredentials.MessageId != Messages.Null)
			{
				ClientMessageEntity cmeTemp = new ClientMessageEntity(userCredentials.MessageId, new object[] { }, ClientMessageFlags.FrontEnd);
				Status = LogicConnectionStatus.LoggedOff;
				Notifications.Instance.AddMessage(cmeTemp);
				return;
			}

			OrdersManager.Instance.Credentials = userCredentials;

			Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.ClientCredentialsReceived, new object[] { }, ClientMessageFlags.Status));
			// The pool is rebuilt from scratch, with only the front ends whose port-remapping flag
			// is on.
			ConnectionPool.Clear();

			if (AppConfig.Connection.PortRemappingTradeServer)
				ConnectionPool[FrontEndType.TradeFrontEnd] = new List<ConnectionInfoEntity>();
			if (AppConfig.Connection.PortRemappingInfoServer)
				ConnectionPool[FrontEndType.InfoFrontEnd] = new List<ConnectionInfoEntity>();
			if (AppConfig.Connection.PortRemappingArchServer)
				ConnectionPool[FrontEndType.ArchFrontEnd] = new List<ConnectionInfoEntity>();

			foreach (KeyValuePair<FrontEndType, List<ConnectionInfoEntity>> pair in ConnectionPool)
			{
				List<ConnectionIP> connectionStrings;
				FrontEndType type = pair.Key;
				// Without real-time data, the info entry is filled from the delayed host list but
				// stays under the InfoFrontEnd key.
				if (type == FrontEndType.InfoFrontEnd && !AppConfig.Connection.IsRealTime)
				{
					type = FrontEndType.InfoDelayFrontEnd;
				}
				if (ConnectionInfo.Instance.ConnectionIPs.TryGetValue(type, out connectionStrings))
				{
					// Rotates the shared list in ConnectionInfo in place, because TryGetValue
					// returns the list itself.
					MoveFirstElemets(connectionStrings, StartNum);
					foreach (ConnectionIP x in connectionStrings)
					{
						ConnectionInfoEntity connectionInfo = new ConnectionInfoEntity();
						connectionInfo.Host = x.Adress;
						// The listed port is used only for an internal application and a non-zero
						// port. For example, an internal application with port 0 gets
						// DefaultTcpPort and DefaultHttpPort.
						connectionInfo.TcpPort = ApplicationInfo.IsInternal && x.Port != 0 ? x.Port : AppConfig.Connection.DefaultTcpPort;
						connectionInfo.HttpPort = ApplicationInfo.IsInternal && x.Port != 0 ? x.Port : AppConfig.Connection.DefaultHttpPort;
						pair.Value.Add(connectionInfo);
					}
				}
				else
				{
					// A front end with no host list stops the whole setup before Status changes or
					// any connection starts.
					Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.ClientFirstAutentificationFailed, new object[] { }, ClientMessageFlags.FrontEnd));
					return;
				}
			}

			Status = LogicConnectionStatus.ConnectingToClientFrontServers;
			foreach (KeyValuePair<FrontEndType, List<ConnectionInfoEntity>> pair in ConnectionPool)
			{
				// A missing connection is created; an existing disabled one is switched back to
				// Connecting.
				FrontEndConnection fec = ConnectionManager.Instance.FrontEnds[pair.Key];
				if (fec == null)
				{
					ConnectionManager.Instance.InitNewConnection(pair.Key);
				}
				else
				{
					if (fec.Status == ConnectionStatus.Disabled)
					{
						fec.Status = ConnectionStatus.Connecting;
					}
				}
			}
			// The snapshot is taken before connecting, so CheckConnection waits for every pooled
			// front end.
			lock (ConnectionPoolList)
			{
				ConnectionPoolList.Clear();
				foreach (KeyValuePair<FrontEndType, List<ConnectionInfoEntity>> pair in ConnectionPool)
				{
					ConnectionPoolList.Add(pair.Key);
				}
			}
			// проинициализировать
			foreach (KeyValuePair<FrontEndType, List<ConnectionInfoEntity>> pair in ConnectionPool)
			{
				ConnectToFrontEnd(pair.Key, pair.Value);
			}
		}

		private struct LoginStruct
		{
			public string Login;
			public string Password;
		}
		public void LoginThread(object obj)
		{			
			// The object must be a LoginStruct; the parameter is typed object.
			LoginStruct loginStruct = (LoginStruct)obj;

			// The comparison must run before UserName is overwritten below. Data cached for the
			// previous account is cleared only when the login differs.
			if (AppConfig.Connection.UserName != loginStruct.Login)
			{
				// если был другой логин перезайти в прицесы заново
				DataStorageShared.ClientGTSubAccount.Clear();
				DataStorageShared.SubAccountRazdels.Values.Clear();
				DataStorageShared.TableParamsDictionary[EntityType.ObjPerevod].Clear();
				DataStorageShared.TableParamsDictionary[EntityType.PrintEmail].Clear();
				DataStorageShared.TableParamsDictionary[EntityType.StartSum].Clear();
				OrdersManager.Instance.LoginChanged();
			}
			AppConfig.Connection.UserName = loginStruct.Login;
			Status = LogicConnectionStatus.ConnectingToWeb;
			List<ConnectionIP> connectionStrings;
			if (!ConnectionInfo.Instance.ConnectionIPs.TryGetValue(FrontEndType.WebFrontEnd, out connectionStrings))
			{
				Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.ClientFirstAutentificationFailed, new object[] { }, ClientMessageFlags.FrontEnd));
				return;
			}
			Random r = new Random();
			// Stored for OnUserCredentials, which rotates its lists by the same offset.
			StartNum = r.Next(connectionStrings.Count);
			MoveFirstElemets(connectionStrings, StartNum);
			if (connectionStrings.Count > 0)
				Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.ClientConnectingTo, new object[] { connectionStrings[0] }, ClientMessageFlags.Status));
			AuthenticationRequestEntity auth = new AuthenticationRequestEntity
			                                   	{
			                                   		ClientIp = "unknown",// НЕ ИСПОЛЬЗУЕТСЯ
			                                   		Login = loginStruct.Login,
			                                   		Password = loginStruct.Password,
			                                   		ClientVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
			                                   		DeveloperCode = "YOUR_DEVELOPER_CODE",
			                                   		ProtocolVersion = ConnectionManager.Instance.GetProtocolVersion(),
			                                   		OsVersion = Environment.OSVersion.ToString(),
			                                   		DeviceModel = ComputerInfoStorage.DeviceModel
			                                   	};
			// Keeps only the last three characters of the OS version string.
			auth.OsVersion = auth.OsVersion.Substring(auth.OsVersion.Length - 3);
			auth.OsType = OsType.Windows;
			auth.CryptoType = CryptoType.RSA;
			// Bytes to mebibytes, e.g. 8589934592 / 1048576 = 8192.
			auth.RamSize = (int)(new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory / (1024 * 1024));
			auth.ScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
			auth.ScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
			auth.CpuFrequency = ComputerInfoStorage.CpuFrequency;
			auth.CpuCoreNumber = Environment.ProcessorCount;
			auth.CpuType = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");

			ConnectionManager.Instance.Authorize(connectionStrings, auth, AppConfig.Connection.UseHttp);
		}

		public void ConnectToFrontEnd(FrontEndType cfe, List<ConnectionInfoEntity> hosts)
		{
			ConnectionManager.Instance.ConnectToFrontEnd(cfe, hosts, AppConfig.Connection.UseHttp);
		}

		/// <summary> Переносит первные num элелентов в конец списка
		/// для абстрагирования пользователя от серверов с которых его нагружают </summary>
		private void MoveFirstElemets(List<ConnectionIP> list, int num)
		{
			if (list == null || list.Count == 0)
			{
				return;
			}
			for (int i = 0; i < num; i++)
			{
				ConnectionIP str = list[0];
				list.RemoveAt(0);
				list.Add(str);
			}
		}

		/// <summary>
		/// Returns at once; Status becomes LoggedOff on a pool thread only after
		/// ConnectionManager.Disconnect finishes.
		/// </summary>
		public void Disconnect()
		{
			Task.Factory.StartNew(() =>
									{
										ConnectionManager.Instance.Disconnect();
										Status = LogicConnectionStatus.LoggedOff;
									}
				);
		}

		/// <summary>
		/// Wraps a single host into a one-item list, using the same port for TCP and HTTP.
		/// </summary>
		void ConnectToFrontEnd(FrontEndType frontEndType, string adress, int port)
		{
			ConnectionInfoEntity connectionInfo = new ConnectionInfoEntity();
			connectionInfo.Host = adress;
			connectionInfo.TcpPort = port;
			connectionInfo.HttpPort = port;
			List<ConnectionInfoEntity> value = new List<ConnectionInfoEntity>();
			value.Add(connectionInfo);
			ConnectToFrontEnd(frontEndType, value);
		}

		void CheckConnection()
		{
			lock (ConnectionPoolList)
			{
				foreach (FrontEndType type in ConnectionPoolList)
				{
					// Nothing changes until every pooled front end exists in FrontEnds.
					if (!ConnectionManager.Instance.FrontEnds.ContainsKey(type)) return;
				}
				bool connected = false;
				bool halfConnected = false;
				// Checks every front end, web included. Any state other than Connected or Disabled
				// leaves Status unchanged; a mix of both gives HalfConnected, all Connected gives
				// Conneceted, and all Disabled gives LoggedOff.
				foreach (KeyValuePair<FrontEndType, FrontEndConnection> pair in ConnectionManager.Instance.FrontEnds)
				{
					if (pair.Value.Status == ConnectionStatus.Connected)
						connected = true;
					else if (pair.Value.Status == ConnectionStatus.Disabled)
						halfConnected = true;
					else
						return;
				}
				if (ConnectionChanging != null)
				{
					if (connected && halfConnected)
					{
						Status = LogicConnectionStatus.HalfConnected;
						return;
					}
					if (connected)
					{
						Status = LogicConnectionStatus.Conneceted;
						return;
					}
					Status = LogicConnectionStatus.LoggedOff;
				}
			}
		}

		void Instance_OnClientMessage(FrontEndType cfe, ClientMessageEntity mess)
		{
			uint NewMessageNumber;
			// Picks the wrapper id for the front end that sent the message; other front-end types
			// are dropped.
			switch (cfe)
			{
				case FrontEndType.WebFrontEnd:
					NewMessageNumber = (uint)Messages.WebFrontEndMessages;
					break;
				case FrontEndType.TradeFrontEnd:
					NewMessageNumber = (uint)Messages.TradeFrontEndMessages;
					break;
				case FrontEndType.InfoFrontEnd:
					NewMessageNumber = (uint)Messages.InfoFrontEndMessages;
					break;
				case FrontEndType.ArchFrontEnd:
					NewMessageNumber = (uint)Messages.ArchFrontEndMessages;
					break;
				default:
					return;
			}
			switch (mess.MessageId)
			{
				// Connection-state and service-termination messages are not forwarded. All other
				// messages are wrapped whole as the single parameter and keep their flags.
				case Messages.ClientConnectionStateChanged:
				case Messages.ClientServiceWasTerminated:
					break;
				default:
					Notifications.Instance.AddMessage(new ClientMessageEntity((Messages)NewMessageNumber, new object[] { mess }, mess.ClientMessageFlags));
					break;
			}
		}
	}
}
