/*
 * Wraps an admin web API client and turns its asynchronous replies into session and margin-call
 * state for the order sender. Session replies come back through SessionOnSuccess and
 * SessionOnFailure, and rights and margin-call replies through RightsOnSuccess and
 * RightsOnFailure. Phone-session and margin-call state is not stored here: it lives in
 * OrderSendManager.Instance.OrderingMode, which both callback pairs write, so the last reply to
 * arrive decides the mode. The Create helpers stamp each command with the current connection user
 * name, and the Process helpers choose the type that the reply is parsed into.
 */
using System;
using System.Dynamic;

using SELRABEX.Common.DataStructures.Admin;
using SELRABEX.Common.DataStructures.Interfaces;
using SELRABEX.Common.Helpers;

using Core.Admin;
using Core.Classes;
using Core.Enums;

namespace Core
{
    public class AdministrationController
    {
        private readonly AdminWebApiController adminApiController;

        public AdministrationController()
        {
            // The user name is passed as a delegate, so each request reads AppConfig when it is
            // made, not when this object is constructed.
            adminApiController = new AdminWebApiController(() => AppConfig.Connection.UserName);
        }

        public void AskForAdminSession()
        {
            adminApiController.GetSessionAsync(SessionOnSuccess, SessionOnFailure);
        }

        public void SessionOnFailure(IAdminRequestBind bind)
        {
            IsPhoneSessioner = false;

            LogFileManager.AddError($"SessionOnFailure: {bind}", null, "error");
        }

        public void SessionOnSuccess(IAdminApiResultData data)
        {
            LogFileManager.AddError($"SessionOnSuccess: {data}", null, "admin");

            // A reply counts as an active phone session only when its result code is 0; any other
            // code, or a null reply, clears the flag and skips the mode update below.
            IsPhoneSessioner = (data != null) && (data.Data.Code == 0);

            if (IsPhoneSessioner && (data != null))
            {
                if (data.Is(AdminCommands.GetPhoneSession) || data.Is(AdminCommands.StartPhoneSession))
                {
                    // Get and Start replies both carry a PhoneSessionResultDto; an empty one
                    // switches ordering back to None.
                    var phone = (PhoneSessionResultDto)data.Data;
                    OrderSendManager.Instance.OrderingMode =
                        phone.IsEmpty
                            ? OrdersSpecialModes.None
                            : OrdersSpecialModes.PhoneSession;
                }

                // The margin-call user answer is read as a phone-session result and sets
                // MarginCall mode when it is not empty.
                if (data.Is(AdminCommands.GetMarginCallUser))
                {
                    var phone = (PhoneSessionResultDto)data.Data;
                    OrderSendManager.Instance.OrderingMode =
                        phone.IsEmpty
                            ? OrdersSpecialModes.None
                            : OrdersSpecialModes.MarginCall;
                }

                LogFileManager.AddInfo(OrderSendManager.Instance.OrderingMode.ToString(), "admin");
            }
        }

        public bool IsPhoneSessioner { get; private set; }

        public bool IsAdminForMargincalls { get; private set; }

        /// <summary>
        /// Resets only the two flags and leaves the ordering mode in OrderSendManager as it is.
        /// </summary>
        public void Disconnect()
        {
            IsPhoneSessioner = false;
            IsAdminForMargincalls = false;
        }

        /// <summary>
        /// Expression-bodied, so every read builds a new command with the user name current at that
        /// moment.
        /// </summary>
        public ICommand StartMarginCallSessionCommand =>
            AdminCommand.CreateCommand(AppConfig.Connection.UserName, AdminCommand.MarginCall, AdminCommands.StartMarginCall, null);

        public ICommand GetPhoneSessionCommand =>
            AdminCommand.CreateCommand(AppConfig.Connection.UserName, AdminCommand.PhoneSession, AdminCommands.GetPhoneSession);

        /// <summary>
        /// Because of the cast, only AdminCommand instances can be sent, and the reply is handled
        /// by the rights callbacks below.
        /// </summary>
        public void ExecuteCommandAsync(ICommand command)
        {
            adminApiController.ExecuteCommandAsync((AdminCommand)command, RightsOnSuccess, RightsOnFailure);
        }

        public void RightsOnSuccess(IAdminApiResultData data)
        {
            if (data == null || data.Data == null)
            {
                return;
            }

            if (data.Is(AdminCommands.HasAccess))
            {
                IsAdminForMargincalls = data.Data.Success;
            }

            // After a successful start, accounts and positions are requested again once a 5000 ms
            // delay has passed, through a continuation.
            if (data.Is(AdminCommands.StartMarginCall))
            {
                IsMarginCallMode = data.Data.Success;

                if (IsMarginCallMode)
                {
                    CoreHelper.Delay(5000).ContinueWith(_ => ConnectionManager.Instance.RequestAccountsAndPositions());
                }
            }

            if (data.Is(AdminCommands.StopMarginCall))
            {
                // The flag is inverted: a successful stop turns margin-call mode off, so Success
                // true gives None, while a failed stop sets MarginCall.
                IsMarginCallMode = !data.Data.Success;
            }
        }

        public void RightsOnFailure(IAdminRequestBind bind)
        {
            // The chained assignment clears admin rights first and then margin-call mode, which
            // sets the ordering mode to None even if it was PhoneSession.
            IsMarginCallMode =
            IsAdminForMargincalls = false;
        }

        /// <summary>
        /// Has no backing field: the getter and setter read and write OrderSendManager's ordering
        /// mode, so setting false clears any special mode, including PhoneSession, and each set is
        /// logged.
        /// </summary>
        public bool IsMarginCallMode
        {
            get => OrderSendManager.Instance.OrderingMode == OrdersSpecialModes.MarginCall;
            set
            {
                OrderSendManager.Instance.OrderingMode = value
                    ? OrdersSpecialModes.MarginCall
                    : OrdersSpecialModes.None;

                LogFileManager.AddInfo(OrderSendManager.Instance.OrderingMode.ToString(), "admin");
            }
        }

        public ICommand CreateCommand(string controller, AdminCommands command, UriParameter[] parameters)
        {
            return AdminCommand.CreateCommand(AppConfig.Connection.UserName, controller, command, parameters);
        }

        public void UserHasRightsAsync()
        {
            // Uses the same rights callbacks, so a HasAccess reply here sets
            // IsAdminForMargincalls.
            adminApiController.UserHasRightsAsync(RightsOnSuccess, RightsOnFailure);
        }

        public bool ProcessCommandAsync<T>(ICommand command, Action<IAdminApiResultData> onSuccess, 
            Action<IAdminRequestBind> onFailure) where T : DynamicObject
        {
            return adminApiController.ProcessCommandAsync<T>((AdminCommand)command, onSuccess, onFailure);
        }

        public bool GetNamesAsync(string key, Action<IAdminApiResultData> onSuccess,
            Action<IAdminRequestBind> onFailure)
        {
            return adminApiController.GetNamesAsync(key, onSuccess, onFailure);
        }
        public ICommand CreateClientsCommand(AdminCommands command, params UriParameter[] parameters)
        {
            return AdminCommand.CreateCommand(AppConfig.Connection.UserName, AdminCommand.Clients, command, parameters);
        }
        public ICommand CreateMarginCallCommand(AdminCommands command, params UriParameter[] parameters)
        {
            return AdminCommand.CreateCommand(AppConfig.Connection.UserName, AdminCommand.MarginCall, command, parameters);
        }
        public bool ProcessPhoneSessionCommand(ICommand command, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            return ProcessCommandAsync<PhoneSessionDynamic>(command, onSuccess, onFailure);
        }
        public ICommand CreatePhoneSessionCommand(AdminCommands command, params UriParameter[] parameters)
        {
            return AdminCommand.CreateCommand(AppConfig.Connection.UserName, AdminCommand.PhoneSession, command, parameters);
        }
        public void Initialize(string webAdminConnection)
        {
            adminApiController.Initialize(webAdminConnection);
        }
        public bool ProcessClientsCommand(ICommand command, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            return ProcessCommandAsync<ClientsDataDto>(command, onSuccess, onFailure);
        }
    }
}
