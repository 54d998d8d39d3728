using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// The constructors always leave Objects non-null and flags at Show unless flags are passed.
    /// </summary>
    public sealed class ClientMessageEntity : EntityBase
    {
        public override EntityType TypeID { get { return EntityType.ClientMessageEntity; } }

        public Messages MessageId { get; set; }

        public List<object> Objects { get; set; }

        public ClientMessageFlags ClientMessageFlags { get; set; }

        /// <summary>
        /// Номер логина, для которого предназначено сообщение.
        /// 0 - сообщение для всех клиентов
        /// </summary>
        public int IdLogin { get; set; }

        public ClientMessageEntity()
        {
            ClientMessageFlags = ClientMessageFlags.Show;
            Objects = new List<object>();
        }

        /// <summary>
        /// A non-null list is kept by reference rather than copied, so later changes by the caller
        /// show up in Objects.
        /// </summary>
        public ClientMessageEntity(Messages msgId, List<object> msgParams)
            : this()
        {
            MessageId = msgId;
            if (msgParams != null)
                Objects = msgParams;
        }

        /// <summary>
        /// A null msgParam still produces a one-element list holding null.
        /// </summary>
        public ClientMessageEntity(Messages msgId, object msgParam)
            : this()
        {
            MessageId = msgId;
            Objects = new List<object> { msgParam };
        }

        /// <summary>
        /// The object[] argument binds to the object[] overload, which copies the elements.
        /// </summary>
        public ClientMessageEntity(Messages msgId, object[] msgParams, ClientMessageFlags flags)
            : this(msgId, msgParams)
        {
            ClientMessageFlags = flags;
        }

        /// <summary>
        /// The parameters are copied into a new list. A null array leaves the empty list from the
        /// default constructor.
        /// </summary>
        public ClientMessageEntity(Messages msgId, params object[] msgParams)
            : this()
        {
            MessageId = msgId;
            if (msgParams != null)
            {
                Objects = new List<object>();
                foreach (var msgparam in msgParams)
                {
                    Objects.Add(msgparam);
                }
            }
        }
    }

    /// <summary>
    /// Флаги для обработки сообщений соответственно клиентом
    /// </summary>
    [Flags]
    public enum ClientMessageFlags
    {
        /// <summary>
        /// Информационное сообщение лога
        /// </summary>
        LogMessage = 0,

        /// <summary>
        /// Сообщение в статус баре
        /// </summary>
        Show = 1,

        /// <summary>
        /// Всплывающее сообщение у значка трея
        /// </summary>
        PopUp = 2,

        /// <summary>
        /// Сообщение об ошибке, сообщение также появится как всплывающее сообщение с ошибкой
        /// </summary>
        Error = 4,

        /// <summary>
        /// Сообщение предупреждения, сообщение также появится как всплывающее сообщение с предупреждением
        /// </summary>
        Warning = 8,

        /// <summary>
        /// Настройка сообщения для логирования(только через сервер) типа HiddenMessage только вариант для информационного сообщения лога, не и для всплывающих,  warning, error сообщений
        /// То есть сообщения типа LogMessage || HiddenMessage или HiddenMessage
        /// LogMessage - если этого сообщения нет, а есть HiddenMessage, то только у сотрудников банка
        /// LogMessage || HiddenMessage - у всех
        /// </summary>
        HiddenMessage = 16,
        // Names Core uses; codes past the ones above are not known here.
        Attention = 32,
        DisableLog = 64,
        DisableMail = 128,
        DisablePopup = 256,
        Info = 512,
        IsWellknownExchangeMessage = 1024,
        Key = 2048,
        None = 4096,
        SpectraToExchParseSucess = 8192,
        SpectraToSessionAddresseeSucess = 16384,
        // Names the order ticket (GUI) uses.
        Wpf = 32768,
        Modal = 65536,
        ShowIfFormIsOpened = 131072,
        // GUI.PhoneSessionControl: a session command that succeeded (a code clear of the ones other parts add).
        Success = 1048576,
    }
}
