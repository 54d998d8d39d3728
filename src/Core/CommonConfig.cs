/*
 * Holds general application settings: stored version strings, logging switches, queue depths, GUI
 * and Excel refresh delays, confirmation toggles, update options and a set of allowed account ids.
 * Most properties only store their value. The exceptions are the two logging flags, which push a
 * combined level into LogFileManager whenever either changes, the version strings, which are
 * parsed into Version objects, and the account list, which round-trips through a pipe-separated
 * string. IsVersionCorrect and CorrectVersion check the stored version against LatestVersion and
 * reset it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
	public class CommonConfig : ITorlafenConfigSection
	{
		#region ITorlafenConfigSection Members

		public string GetConfigName()
		{
			return @"Common";
		}

		#endregion

		/// <summary>
		/// A compile-time constant, so it can be used as an attribute argument, as on
		/// ExcelExportRefreshDelay. DefaultGuiRefreshInterval copies it into a writable static.
		/// </summary>
		public const int DefaultRefreshDelay = 300;
        public static int DefaultGuiRefreshInterval = CommonConfig.DefaultRefreshDelay;
		/// <summary>
		/// The minimum version accepted by IsVersionCorrect. It is static and writable, so changing
		/// it affects every instance.
		/// </summary>
		public static Version LatestVersion = new Version(2,4);

		#region Config properties

		private Version _version = new Version();
		public string Version
		{
            get { return _version.ToString(); }
			// Version.TryParse sets _version to null when the text does not parse, as with "abc",
			// and IsVersionCorrect then returns false.
			set { System.Version.TryParse(value, out _version); }
		} //version

		public long IdDefaultCertificate { get; set; }

		private string m_LastAutoSave = "";
		public string LastAutoSave
		{
			get { return m_LastAutoSave; }
			set { m_LastAutoSave = value; }
		}

		private string m_LastConfig = "";
		public string LastConfig
		{
			get { return m_LastConfig; }
			set { m_LastConfig = value; }
		}

		private string m_LastTemplate;
		public string LastTemplate
		{
			get { return m_LastTemplate; }
			set { m_LastTemplate = value; }
		}

		private bool _loggerEnabled;

		public bool LoggerEnabled
		{
			get { return _loggerEnabled; }
			set
			{
				if (_loggerEnabled == value)
					return;

				_loggerEnabled = value;
				ApplyLoggingLevel();
			}
		}

		private bool _tracerEnabled;

		public bool TracerEnabled
		{
			get { return _tracerEnabled; }
			set
			{
				if (_tracerEnabled == value)
					return;

				_tracerEnabled = value;
				ApplyLoggingLevel();
			}
		}

		/// <summary>
		/// Maps the two flags to one level: both on gives All, logger only gives Debug, and tracer
		/// only or neither gives Trace. The setters call this only on an actual change, so when
		/// both flags stay false no setter runs, and the level is set only by calling this method
		/// directly.
		/// </summary>
		public void ApplyLoggingLevel()
		{
			LogFileManager.Instance.LoggingLevel =
				_loggerEnabled && _tracerEnabled ? EventsLoggingLevels.All
				: _loggerEnabled ? EventsLoggingLevels.Debug : EventsLoggingLevels.Trace;
		}

        public bool BalanceMathLoggerEnabled { get; set; }        

        private bool exprTextEnabled;
		[AppConfig.HiddenProperty(DefaultValue = false)]
		public bool ExprTextEnabled
		{
			get { return exprTextEnabled; }
			set
			{
				if (exprTextEnabled != value)
				{
					exprTextEnabled = value;
				}
			}
		}

		private bool orderLogEnabled;
		/// <summary>
		/// The field starts false even though the attribute carries DefaultValue = true, because an
		/// attribute never initializes a field.
		/// </summary>
		[AppConfig.HiddenProperty(DefaultValue = true)]
		public bool OrderLogEnabled
		{
			get { return orderLogEnabled; }
			set
			{
				if (orderLogEnabled != value)
				{
					orderLogEnabled = value;
				}
			}
		}

		private int logFileSize;
		public int LogFileSize
		{
			get { return logFileSize; }
			set
			{
				if (logFileSize != value)
				{
					logFileSize = value;
				}
			}
		}

		private uint marketTradesQueueDeep;
		public uint MarketTradesQueueDeep
		{
			get { return marketTradesQueueDeep; }
			set
			{
				if (marketTradesQueueDeep != value)
				{
					marketTradesQueueDeep = value;
				}
			}
		}

		private uint marketTradesQueueDeepGUI;
		public uint MarketTradesQueueDeepGUI
		{
			get { return marketTradesQueueDeepGUI; }
			set
			{
				if (marketTradesQueueDeepGUI != value)
				{
					marketTradesQueueDeepGUI = value;
				}
			}
		}

		private uint maximumNewsCount;
		public uint MaximumNewsCount
		{
			get { return maximumNewsCount; }
			set
			{
				if (maximumNewsCount != value)
				{
					maximumNewsCount = value;
				}
			}
		}

		private uint sessionHistoryLenth;
		public uint SessionHistoryLenth
		{
			get { return sessionHistoryLenth; }
			set
			{
				if (sessionHistoryLenth == value)
					return;
  
				sessionHistoryLenth = value;
			}
		}

		/// <summary>
		/// Starts at 0; DefaultGuiRefreshInterval is not applied to it in this class.
		/// </summary>
		private int m_GUIRefreshDelay;
		public int GUIRefreshDelay
		{
			get { return m_GUIRefreshDelay; }
			set
			{
				if (m_GUIRefreshDelay == value)
					return;
 
				m_GUIRefreshDelay = value;
			}
		}

		private int m_ExcelExportRefreshDelay;
		/// <summary>
		/// The field starts at 0, not at the attribute's DefaultRefreshDelay.
		/// </summary>
		[AppConfig.HiddenProperty(DefaultValue = DefaultRefreshDelay)]
		public int ExcelExportRefreshDelay
		{
			get { return m_ExcelExportRefreshDelay; }
			set
			{
				if (m_ExcelExportRefreshDelay != value)
				{
                    // Assigned values are raised to at least 50, so 20 stores 50 and 300 stays
                    // 300.
                    m_ExcelExportRefreshDelay = Math.Max(value, 50);
				}
			}
		}

		private int m_GUIMaxTabPageCount;
		public int GUIMaxTabPageCount
		{
			get { return m_GUIMaxTabPageCount; }
			set
			{
				if (m_GUIMaxTabPageCount != value)
				{
					m_GUIMaxTabPageCount = value;
				}
			}
		}

		private bool collectStatistic;
		public bool CollectStatistic
		{
			get { return collectStatistic; }
			set
			{
				if (collectStatistic != value)
				{
					collectStatistic = value;
				}
			}
		}

		private int queueTrailLength;
		public int QueueTrailLength
		{
			get { return queueTrailLength; }
			set
			{
				if (queueTrailLength != value)
				{
					queueTrailLength = value;
				}
			}
		}

		public bool IsVersionCorrect()
		{
            // A missing version part compares as lower, so "2.4" and "2.4.1" pass, "2.3.9" fails,
            // and a null left by a failed parse fails.
            return _version != null && _version >= LatestVersion;
		}

		public void CorrectVersion()
		{
			// After this call, Version reads back the LatestVersion text and IsVersionCorrect
			// returns true.
			_version = LatestVersion;
		}

		private bool queueTrailSquare;
		public bool QueueTrailSquare
		{
			get { return queueTrailSquare; }
			set
			{
				if (queueTrailSquare == value)
					return;
  
				queueTrailSquare = value;
			}
		}

		private int chartSaveDelay;
		public int ChartSaveDelay
		{
			get { return chartSaveDelay; }
			set
			{
				if (chartSaveDelay != value)
				{
					chartSaveDelay = value;
				}
			}
		}

        private int collectCandlesDelay;
        [AppConfig.HiddenProperty(DefaultValue = 600000)]
        public int CollectCandlesDelay
        {
            get { return collectCandlesDelay; }
            set
            {
                if (collectCandlesDelay != value)
                {
                    collectCandlesDelay = value;
                }
            }
        }

        private int dataBaseWriteDelay;
		public int DataBaseWriteDelay
		{
			get { return dataBaseWriteDelay; }
			set
			{
				if (dataBaseWriteDelay != value)
				{
					dataBaseWriteDelay = value;
				}
			}
		}

		private int m_GUIDictionaryRefreshDelay;
        /// <summary>
        /// задержака обновления гуи в минутах
        /// </summary>
        public int GUIDictionaryRefreshDelay
		{
			get { return m_GUIDictionaryRefreshDelay; }
			set
			{
				if (m_GUIDictionaryRefreshDelay != value)
				{
					m_GUIDictionaryRefreshDelay = value;
				}
			}
		}

		private int m_WaitExcelTimeout;
		public int WaitExcelTimeout
		{
			get { return m_WaitExcelTimeout; }
			set
			{
				if (m_WaitExcelTimeout != value)
				{
					m_WaitExcelTimeout = value;
				}
			}
		}


		private bool disableOrderConfirmation;
		public bool DisableOrderConfirmation
		{
			get { return disableOrderConfirmation; }
			set
			{
				if (disableOrderConfirmation != value)
				{
					disableOrderConfirmation = value;
				}
			}
		}

		private bool disableKillConfirmation;
		public bool DisableKillConfirmation
		{
			get { return disableKillConfirmation; }
			set
			{
				if (disableKillConfirmation != value)
				{
					disableKillConfirmation = value;
				}
			}
		}

		private bool disableKillAllConfirmation;
		public bool DisableKillAllConfirmation
		{
			get { return disableKillAllConfirmation; }
			set
			{
				if (disableKillAllConfirmation != value)
				{
					disableKillAllConfirmation = value;
				}
			}
		}

		private bool hideKillOrdersButtons;
		public bool HideKillOrdersButtons
		{
			get { return hideKillOrdersButtons; }
			set
			{
				if (hideKillOrdersButtons != value)
				{
					hideKillOrdersButtons = value;
				}
			}
		}

		private bool disablePositionConfirmation;
		public bool DisablePositionConfirmation
		{
			get { return disablePositionConfirmation; }
			set
			{
				if (disablePositionConfirmation != value)
				{
					disablePositionConfirmation = value;
				}
			}
		}

		private bool disablePositionOrdersConfirmation;
		public bool DisablePositionOrdersConfirmation
		{
			get { return disablePositionOrdersConfirmation; }
			set
			{
				if (disablePositionOrdersConfirmation != value)
				{
					disablePositionOrdersConfirmation = value;
				}
			}
		}

		private bool robotDisableRunDialog;
		public bool RobotDisableRunDialog
		{
			get { return robotDisableRunDialog; }
			set
			{
				if (robotDisableRunDialog != value)
				{
					robotDisableRunDialog = value;
				}
			}
		}

        private bool robotDoNotCreateDispatcherOnGraph;
		public bool RobotDoNotCreateDispatcherOnGraph
		{
			get { return robotDoNotCreateDispatcherOnGraph; }
			set
			{
				if (robotDoNotCreateDispatcherOnGraph != value)
				{
					robotDoNotCreateDispatcherOnGraph = value;
				}
			}
		}

		private bool robotShowTimeManagementInWizard;
		public bool RobotShowTimeManagementInWizard
		{
			get { return robotShowTimeManagementInWizard; }
			set
			{
				if (robotShowTimeManagementInWizard != value)
				{
					robotShowTimeManagementInWizard = value;
				}
			}
		}

		private bool robotEnableExtendedLog;
		public bool RobotEnableExtendedLog
		{
			get { return robotEnableExtendedLog; }
			set
			{
				if (robotEnableExtendedLog != value)
				{
					robotEnableExtendedLog = value;
				}
			}
		}

		/// <summary>
		/// Starts at 1, while the other integer settings in this class start at 0.
		/// </summary>
		private int robotExtendedLogMb = 1;
		public int RobotExtendedLogMb
		{
			get { return robotExtendedLogMb; }
			set
			{
				if (robotExtendedLogMb != value)
				{
					robotExtendedLogMb = value;
				}
			}
		}

		private int orderParamsDaysActive;
		public int OrderParamsDaysActive
		{
			get { return orderParamsDaysActive; }
			set
			{
				if (orderParamsDaysActive != value)
				{
					orderParamsDaysActive = value;
				}
			}
		}

		/// <summary>
		/// True если производим первую проверку обновлений
		/// </summary>
		public bool InitialUpdateCheck { get; private set; }

		/// <summary>
		/// True если разрешено автоматическое обновление версии
		/// </summary>
		public bool AutomaticUpdateVersionCkeck { get; set; }

		private bool autoLoadKey;
		[AppConfig.HiddenProperty(DefaultValue = false)]
		public bool AutoLoadKey
		{
			get { return autoLoadKey; }
			set { autoLoadKey = value; }
		}

		/// <summary>
		/// значение для интреаля проверки обновлений
		/// </summary>
		private int _automaticUpdateCheckTimespan;

		public bool AuthorizationUpdate { get; set; }

		public bool UpdateNotify { get; set; }

        public bool UpdateAutomaticInstall { get; set; }

		public int AutomaticUpdateCheckTimespan
		{
			get { return _automaticUpdateCheckTimespan; }
			set { _automaticUpdateCheckTimespan = value; }
		}

		private int _MTSID;

		public int MTSID
		{
			get { return _MTSID; }
			set { _MTSID = value; }
		}

		#region админка для тестов

		/// <summary>
		/// Has no initializer, so it stays null until assigned.
		/// </summary>
		private List<OrderType> allowedOrderTypes;

		public List<OrderType> AllowedOrderTypes
		{
			get { return allowedOrderTypes; }
			set { allowedOrderTypes = value; }
		}

        /// <summary>
        /// Разрешенные для открытия счета (внутренний)
        /// </summary>
		private ISet<int> allowedAccounts;
        /// <summary>
        /// Creates the set on first read, so callers always get a non-null set.
        /// </summary>
        public ISet<int> AllowedAccount
        {
            get
            {
                if (allowedAccounts == null)
                {
                    allowedAccounts = new HashSet<int>();
                }
                return allowedAccounts;
            }
        }

        /// <summary>
        /// Разрешенные для открытия счета
        /// </summary>
        public string AllowedAccounts
        {
            get
            {
                // A null or empty set gives an empty string. Otherwise each id is followed by '|',
                // so {3, 7} gives "3|7|", in the set's enumeration order.
                if (allowedAccounts == null || allowedAccounts.IsEmpty())
                {
                    return string.Empty;
                }
                var output = new StringBuilder();
                foreach (var id in AllowedAccount)
                {
                    output.Append(id.ToString());
                    output.Append('|');
                }
                return output.ToString();
            }
            set
            {
                // When ApplicationInfo.IsInternal is false, the assigned text is ignored and the
                // set keeps its contents.
                if (!ApplicationInfo.IsInternal)
                {
                    return;
                }
                // Empty pieces are dropped, so a trailing '|' is accepted, but value must not be
                // null here. Pieces that are not integers are skipped, so "3|x|7|" yields {3, 7}.
                var nums = value.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                int account;
                // The same set object is cleared and refilled, so any reference obtained earlier
                // from AllowedAccount sees the new contents.
                var readOnlyAccounts = AllowedAccount;
                readOnlyAccounts.Clear();
                foreach (var strAccount in nums)
                {
                    if (int.TryParse(strAccount, out account))
                    {
                        readOnlyAccounts.Add(account);
                    }
                }
            }
        }
		#endregion


		private bool _ParallelFileProcessing;
		public bool ParallelFileProcessing
		{
			// Always reads as false, whatever was assigned.
			get { return false; }
			set { _ParallelFileProcessing = value; }
		}

        /// <summary>
        /// Флаг подтверждения закрытия приложения
        /// </summary>
        public bool ConfirmExitCheck { get; set; }

		private Version _prevVersion = new Version();
		private Version _currentVersion = new Version();
		private Version _lastVersionShownHistory = new Version();

		/// <summary>
		/// Предыдущая версия
		/// </summary>
		public string PrevVersion
		{
			// Each version string here parses through Version.TryParse. Unparsable text leaves a
			// null that reads back as an empty string, so "abc" reads as "".
			get { return _prevVersion != null ? _prevVersion.ToString() : string.Empty; }
			set { System.Version.TryParse(value, out _prevVersion); }
		}

		/// <summary>
		/// Текущая версия
		/// </summary>
		public string CurrentVersion
		{
			get { return _currentVersion != null ? _currentVersion.ToString() : string.Empty; }
			set { System.Version.TryParse(value, out _currentVersion); }
		}

		public int IdeaRequestTimeout { get; set; }
		public string IdeaApiServer { get; set; } = "";

        public int RestRequestTimeout { get; set; }
        /// <summary>
        /// Has no initializer and stays null until assigned, unlike IdeaApiServer, which starts
        /// empty.
        /// </summary>
        public string RestApiServer { get; set; }
		public string LastVersionShownHistory
		{
			get { return _lastVersionShownHistory != null ? _lastVersionShownHistory.ToString() : string.Empty; }
			set { System.Version.TryParse(value, out _lastVersionShownHistory); }
		}

		public bool IsIdeaHelperShown { get; set; }

		/// <summary>
		/// Флаг показа анимированного онбординга
		/// </summary>
		public bool IsOnboardingShown { get; set; }

		/// <summary>
		/// флаг показа анимации с первыми шагами
		/// </summary>
		public bool IsFirstStepsShown { get; set; }

		#endregion
	} // class CommonConfig
}
