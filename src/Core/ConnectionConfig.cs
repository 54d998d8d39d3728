/*
 * Holds connection settings as the connection section: user name and PIN, the real-time flag, the
 * data delay, SSL and port-remapping switches, default ports, retry timings, the working circuit
 * and proxy options. Assigning UserName raises LoginChanged with the old and new names before the
 * new one is stored. ProxyPasswordText converts between readable text and the encoded form kept in
 * ProxyPassword.
 */
using System;
using System.Text;
using Core.Classes;

namespace Core
{
	public class ConnectionConfig : ITorlafenConfigSection
	{
		#region Required

		#region Delegates

		public event Action<string, string> LoginChanged;

		#endregion

		#region ITorlafenConfigSection Members

		public string GetConfigName()
		{
			return @"Connection";
		}

		#endregion

		public ConnectionConfig()
		{
			// Turns on port remapping for all three servers and SSL, since these auto-properties
			// would otherwise start false.
			PortRemappingArchServer = true;
			PortRemappingInfoServer = true;
			PortRemappingTradeServer = true;
			UseSSL = true;
		}

		#region Properties

		#region User name

		private string m_UserName = string.Empty;
		public string UserName
		{
			get { return m_UserName; }
			set
			{
				// Fires on every assignment, even an unchanged name. It fires before the store, so
				// a handler that reads UserName still sees the old value.
				LoginChanged?.Invoke(m_UserName, value);
				m_UserName = value;
			}
		}

		/// <summary>
		/// Пин пользователя для входа (обычно тоже самое что и пароль)
		/// </summary>
		public string UserPin { get; set; } = string.Empty;

		#endregion

		#region Original server

		private bool isRealTime = true;

		public bool IsRealTime
		{
			// Reads true only when both this flag and ConnectionInfo.Instance.IsRealTime are true,
			// so a stored true can still read false.
			get { return isRealTime && ConnectionInfo.Instance.IsRealTime; }
			set { isRealTime = value; }
		}

		private int dataFlowDelay = 1000;

		public int DataFlowDelay
		{
			get { return dataFlowDelay; }
			set
			{
				// Values below DelayedIntervalMin (200) are replaced by DelayedIntervalDefault,
				// not by the minimum: 150 stores 1000, while 200 and 5000 are kept.
				if (value < (int)DelayedIntervalMin)
				{
					dataFlowDelay = (int)DelayedIntervalDefault;
					return;
				}

				dataFlowDelay = value;
			}
		}

		public bool PortRemappingTradeServer { get; set; }

		/// <summary>
		/// Использовать протокол SSL для подключения на сервер(ы)
		/// </summary>
		public bool UseSSL { get; set; }

		#endregion Original server

		public bool UseMultiMarketsService { get; set; } = true; //по умолчанию пытаемся использовать сервис концетраторов

		public bool PortRemappingInfoServer { get; set; }

		public bool PortRemappingArchServer { get; set; }

		private bool useHttp;
		[AppConfig.HiddenProperty(DefaultValue = false)]
		public bool UseHttp
		{
			get { return useHttp; }
			set { useHttp = value; }
		}

		private ushort defaultTcpPort = 448;
		[AppConfig.HiddenProperty(DefaultValue = 448)]
		public ushort DefaultTcpPort
		{
			get { return defaultTcpPort; }
			set
			{
				if (defaultTcpPort == value)
					return;
  
				defaultTcpPort = value;
			}
		}


		private ushort defaultHttpPort = 443;
		[AppConfig.HiddenProperty(DefaultValue = 443)]
		public ushort DefaultHttpPort
		{
			get { return defaultHttpPort; }
			set
			{
				if (defaultHttpPort == value)
					return;
  
				defaultHttpPort = value;
			}
		}

		private bool logCommandDelays = true;
		public bool LogCommandDelays
		{
			get { return logCommandDelays; }
			set
			{
				if (logCommandDelays == value)
					return;
  
				logCommandDelays = value;
			}
		}

		private int connectionTries = 1;
		public int ConnectionTries
		{
			get { return connectionTries; }
			set
			{
				if (connectionTries == value)
					return;
  
				connectionTries = value;
			}
		}

		private int reconnectDelay = 2000;
		public int ReconnectDelay
		{
			get { return reconnectDelay; }
			set
			{
				if (reconnectDelay == value)
					return;
  
				reconnectDelay = value;
			}
		}

		private int connectionFailDelay = 15000;
		public int ConnectionFailDelay
		{
			get { return connectionFailDelay; }
			set
			{
				if (connectionFailDelay == value)
					return;
  
				connectionFailDelay = value;
			}
		}

		/// <summary>
		/// Static readonly fields are set before any instance exists, so this starts at 60000.
		/// </summary>
		private int maximumSilenceTimeOnConnect = DefaultMaximumSilenceTimeOnConnect;
		public int MaximumSilenceTimeOnConnect
		{
			get { return maximumSilenceTimeOnConnect; }
			set
			{
				if (maximumSilenceTimeOnConnect == value)
					return;
  
				maximumSilenceTimeOnConnect = value;
			}
		}

		private WorkingCircuit _ActiveCircuit = WorkingCircuit.Production;
		public WorkingCircuit ActiveCircuit
		{
			get { return _ActiveCircuit; }
			set { _ActiveCircuit = value; }
		}

		private bool writeLog;
		[AppConfig.HiddenProperty(DefaultValue = false)]
		public bool WriteLog
		{
			get { return writeLog; }
			set { writeLog = value; }
		}

		#endregion

		#endregion //Required

		#region Proxy

		#region Delegates

		public enum ProxyUsingType
		{
			None = 0,
			Explorer = 1,
			/// <summary>
			/// Special takes the next value after Explorer, which is 2. The three aliases share
			/// values with the first three names, so Enum.ToString on such a value may return
			/// either name.
			/// </summary>
			Special,
			// Names the preferences dialog (GUI.PreferencesForm) uses.
			NoProxy = None,
			IEProxySettingsUsing = Explorer,
			ProgramProxySettingsUsing = Special
		};

		#endregion

		#region Variables

		private ProxyUsingType proxyType = ProxyUsingType.Explorer;

		private string proxyAddress = "";

		private int proxyPort;

		private bool useProxyLogin;
		private string proxyLogin = "";
		private string proxyPassword = "";

		#endregion

		#region Properties
		/// <summary>
		/// Использование прокси
		/// </summary>
		[AppConfig.HiddenProperty(DefaultValue = ProxyUsingType.Explorer)]
		public ProxyUsingType ProxyType
		{
			get { return proxyType; }
			set
			{
				if (proxyType != value)
				{
					proxyType = value;
				}
			}
		}
		/// <summary>
		/// адрес прокси
		/// </summary>
		[AppConfig.HiddenProperty(DefaultValue = "")]
		public string ProxyAddress
		{
			get { return proxyAddress; }
			set
			{
				if (proxyAddress != value)
				{
					proxyAddress = value;
				}
			}
		}

		/// <summary>
		/// Порт для проски
		/// </summary>
		[AppConfig.HiddenProperty(DefaultValue = 0)]
		public int ProxyPort
		{
			get { return proxyPort; }
			set
			{
				if (proxyPort != value)
				{
					proxyPort = value;
				}
			}
		}

		// proxy settings
		[AppConfig.HiddenProperty(DefaultValue = false)]
		public bool UseProxyLogin
		{
			get { return useProxyLogin; }
			set
			{
				useProxyLogin = value;
				// Turning login off clears both the login and the stored password, while turning
				// it on keeps them. The order in which these three properties are assigned
				// therefore matters.
				if (!useProxyLogin)
				{
					proxyLogin = proxyPassword = "";
				}
			}
		}

		[AppConfig.HiddenProperty(DefaultValue = "")]
		public string ProxyLogin
		{
			get { return proxyLogin; }
			set { proxyLogin = value; }
		}

		[AppConfig.HiddenProperty(DefaultValue = "")]
		public string ProxyPassword
		{
			get { return proxyPassword; }
			set { proxyPassword = value; }
		}

		/// <summary>
		/// Пароль прокси в открытом виде
		/// </summary>
		[AppConfig.HiddenProperty]
		public string ProxyPasswordText
		{
			get
			{
				// Decodes the Base64 in ProxyPassword and XORs each byte with 0xaa to recover
				// UTF-8 text. ProxyPassword must hold valid Base64, and an empty stored value
				// reads back as empty.
				var bytes = Convert.FromBase64String(proxyPassword);
				if (bytes.Length == 0) return "";
				for (var i = 0; i < bytes.Length; i++) bytes[i] ^= 0xaa;
				return Encoding.UTF8.GetString(bytes);
			}
			set
			{
				// Null or empty text stores an empty string. Otherwise the UTF-8 bytes are XORed
				// with the same constant and Base64-encoded, so the getter returns exactly what
				// the setter was given.
				if (string.IsNullOrEmpty(value))
				{
					proxyPassword = "";
					return;
				}
				var bytes = Encoding.UTF8.GetBytes(value);
				for (var i = 0; i < bytes.Length; i++) bytes[i] ^= 0xaa;
				proxyPassword = Convert.ToBase64String(bytes);
			}
		}
		#endregion
		#endregion // Proxy

		public static readonly int DefaultMaximumSilenceTimeOnConnect = 60000;

		/// <summary>
		/// These decimals are cast to int when DataFlowDelay checks its input.
		/// </summary>
		public static readonly decimal DelayedIntervalMin = 200;
		public static readonly decimal DelayedIntervalDefault = 1000;
		public static readonly decimal DelayedIntervalMax = 120000;
	} // class ConnectionConfig
}
