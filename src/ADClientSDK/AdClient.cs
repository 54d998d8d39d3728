using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ADClientSDK {
	/// <summary>
	/// Класс предоставляет методы для управления соединением с сервером
	/// </summary>
	[ComVisible(true)]
	[Guid("6648D768-BA5E-4B64-9724-EF144FCF3A8C")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("ADClientSDK.ADClient")]
	public class AdClient : IAdClient {
		/// <summary>
		/// Holds the server-message handlers; its null/non-null state decides whether the
		/// ClientMessageEntity stream is subscribed on SharedConnection.
		/// </summary>
		private Action<FrontEndType, ClientMessageEntity> _onServerMessage;

		// DataAccess
		private readonly IAdDictionaries _dictionaries = new AdDictionaries();
		private readonly IAdPortfolio _portfolio = new AdPortfolio();
		private readonly IAdTrading _trading = new AdTrading();
		private readonly AdArchive _archive = new AdArchive();
		private readonly AdRealTime _realTime = new AdRealTime();

		/// <summary>
		/// Создаёт объект AdClient и регистрирует callback функции. 
		/// </summary>
		public AdClient() {
			// Every AdClient attaches to the shared singleton connection and nothing here detaches
			// these handlers, so the singleton keeps each instance reachable and its events keep
			// firing.
			SharedConnection.Instance.OnDataReceived += channelToTerminal_OnDataReceived;
			SharedConnection.Instance.ConnectionError += Instance_ConnectionError;
			SharedConnection.Instance.OnConnectionChanged += Instance_OnConnectionChanged;
			SharedConnection.Instance.OnTerminalConnectionChanged += Instance_OnTerminalConnectionChanged;
		}

		/// <summary>
		/// Releases the message stream only if handlers are still attached; exceptions are
		/// swallowed because a finalizer must not throw.
		/// </summary>
		~AdClient() {
			try {
				if (_onServerMessage != null) {
					SharedConnection.Instance.UnsubscribeStream(EntityType.ClientMessageEntity);
					_onServerMessage = null;
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Событие изменения статуса соединения.
		/// </summary>
		public event Action<FrontEndType, ConnectionStatus> OnConnectionChanged;

		/// <summary>
		/// Forwards the shared connection's state change per front end; with no subscriber the
		/// notification is dropped.
		/// </summary>
		private void Instance_OnConnectionChanged(FrontEndType frontEnd, ConnectionStatus status) {
			if (OnConnectionChanged != null) {
				OnConnectionChanged(frontEnd, status);
			}
		}

		/// <summary>
		/// Событие изменения статуса соединения с терминалом.
		/// </summary>
		public event Action<ConnectionStatus> OnTerminalConnectionChanged;

		private void Instance_OnTerminalConnectionChanged(ConnectionStatus status) {
			if (OnTerminalConnectionChanged != null) {
				OnTerminalConnectionChanged(status);
			}
		}

		public IAdDictionaries Dictionaries {
			get { return _dictionaries; }
		}

		public IAdPortfolio Portfolio {
			get { return _portfolio; }
		}

		public IAdTrading Trading {
			get { return _trading; }
		}

		public IAdArchive Archive {
			get { return _archive; }
		}

		public IAdRealTime RealTime {
			get { return _realTime; }
		}

		/// <summary>
		/// Событие ошибки соединения с сервером.
		/// </summary>
		public event Action<double> ConnectionError;

		/// <summary>
		/// The argument is a delay in milliseconds passed through unchanged from the shared
		/// connection.
		/// </summary>
		private void Instance_ConnectionError(double delayMilliseconds) {
			if (ConnectionError != null) {
				ConnectionError(delayMilliseconds);
			}
		}

		/// <summary>
		/// Событие получения серверного сообщения.
		/// </summary>
		public event Action<FrontEndType, ClientMessageEntity> OnServerMessage {
			// The stream is subscribed on the first handler only; later handlers just join the
			// delegate, so the server sees one subscription per client.
			add {
				if (_onServerMessage == null) {
					SharedConnection.Instance.SubscribeStream(EntityType.ClientMessageEntity);
				}

				_onServerMessage += value;
			}
			// Unsubscribes once the last handler is removed; removing a handler never added still
			// leaves null and triggers an unsubscribe.
			remove {
				_onServerMessage -= value;

				if (_onServerMessage == null) {
					SharedConnection.Instance.UnsubscribeStream(EntityType.ClientMessageEntity);
				}
			}
		}

		/// <summary>
		/// Функция обратного вызова для обработки данных, поступивших с терминала.
		/// </summary>
		/// <param name="listEntities"></param>
		private void channelToTerminal_OnDataReceived(ICollection<IADSerializable> listEntities) {

			foreach (var entity in listEntities) {
				switch (entity.TypeID) {
					case EntityType.ClientMessageEntity: {
							ClientMessageEntity message = (ClientMessageEntity)entity;

							// Messages with id 100001 are filtered out and never reach
							// OnServerMessage.
							if ((int)message.MessageId != 100001) {

								if (_onServerMessage != null) {
									// IdLogin is cast directly to FrontEndType, so its numeric
									// values must match the enum.
									FrontEndType frontEnd = (FrontEndType)message.IdLogin;
									_onServerMessage(frontEnd, message);
								}
							}
						}

						break;


				}
			}
		}

		/// <summary>
		/// Соединит с сервером, переданными учетными данными (логин и пароль).
		/// </summary>
		/// <param name="login"></param>
		/// <param name="password"></param>
		public void Connect(string login, string password) {
			string message;
			string changeLink;
			// The message and change link returned by authorization are discarded; the outcome is
			// reported only through the connection events.
			SharedConnection.Instance.AuthorizeConnection(login, password, out message, out changeLink);
		}

		/// <summary>
		/// Закрывает соединение с сервером.
		/// </summary>
		public void Dissconnect() {
			SharedConnection.Instance.Disconnect();
		}

		/// <summary>
		/// Возвращает состояние соединения с сервером.
		/// </summary>
		/// <returns></returns>
		public ConnectionStatus GetConnectionStatus(FrontEndType frontEnd) {
			return SharedConnection.Instance.GetConnectionStatus(frontEnd);
		}

		/// <summary>
		/// Получает версию сборки AdClientSDK
		/// </summary>
		/// <returns>Версия сборки</returns>
		public static Version Version {
			// Reports the version of the assembly holding this class, not of the calling
			// application.
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		/// <summary>
		/// Получает версию протокола с сервером
		/// </summary>
		public static Version ProtocolVersion {
			get { return Packer.GetVersion(); }
		}

		/// <summary>
		/// Получает версию сборки AdTerminal
		/// </summary>
		/// <returns>Версия сборки AdTerminal</returns>
		public static Version TerminalVersion {
			get { return SharedConnection.Instance.GetTerminalVersion(); }
		}

		/// <summary>
		/// Получает версию протокола с AdTermimal
		/// </summary>
		/// <returns>Версия протокола AdTermimal</returns>
		public static Version ProtocolTerminalVersion {
			get { return SharedConnection.Instance.GetProtocolVersion(); }
		}
	}
}
