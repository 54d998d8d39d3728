/*
 * Lists the commands the admin web API accepts. AdminCommand.GetUri reads each member's
 * EnumDescription text and puts it after ps/ in the request path, so the server sees the text, not
 * the member name. StartSession goes out as ps/Start, and StopSession as ps/Stop. The numeric enum
 * values are never sent, so reordering members changes no URL, but editing a description changes
 * the address that is called.
 */
namespace Core.Admin
{
    using SELRABEX.Common.DataStructures;

    public enum AdminCommands {
        /// <summary>
        /// Поиск пользователей (из CRM) - для фильтра
        /// </summary>
        [EnumDescription("SearchUser")]
        SearchUser,

        /// <summary>
        /// Проверка/Получение сессии
        /// </summary>
        [EnumDescription("GetSession")]
        GetSession,

        /// <summary>
        /// Старт сессии
        /// </summary>
        [EnumDescription("Start")]
        StartSession,

        /// <summary>
        /// Окончание сессии
        /// </summary>
        [EnumDescription("Stop")]
        StopSession,

        /// <summary>
        /// The request path for this member is ps/RandomPassword.
        /// AdminWebApiController.GetPasswordAsync sends it with a manager parameter.
        /// </summary>
        [EnumDescription("RandomPassword")]
        GetPassword,

        [EnumDescription("AskForPassword")]
        AskForPassword,

        [EnumDescription("BeginClientSession")]
        BeginClientSession,

        [EnumDescription("CreateClientAccessPassword")]
        CreateClientAccessPassword,

        [EnumDescription("EndClientSession")]
        EndClientSession,

        [EnumDescription("GetClientAccount")]
        GetClientAccount,

        [EnumDescription("GetManagersNames")]
        GetManagersNames,

        [EnumDescription("GetMarginCallUser")]
        GetMarginCallUser,

        [EnumDescription("GetPhoneSession")]
        GetPhoneSession,

        [EnumDescription("GetSessionState")]
        GetSessionState,

        [EnumDescription("HasAccess")]
        HasAccess,

        [EnumDescription("SetClientAccount")]
        SetClientAccount,

        [EnumDescription("StartMarginCall")]
        StartMarginCall,

        [EnumDescription("StartPhoneSession")]
        StartPhoneSession,

        [EnumDescription("StopMarginCall")]
        StopMarginCall,

        [EnumDescription("TurnOffClientSession")]
        TurnOffClientSession,

        [EnumDescription("TurnOnClientSession")]
        TurnOnClientSession,

        [EnumDescription("UserHasRights")]
        UserHasRights
    }
}
