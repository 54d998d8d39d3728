/*
 * Resolves numeric message ids into display messages, using a table that is loaded from
 * PackManager the first time MessagesContainer is read. For a known id, GetMessage first turns
 * every nested ClientMessageEntity parameter into finished text by recursing into itself, then
 * formats the stored template with the parameters. For one id, PrepareMessageParams lays out the
 * parameters differently. An unknown id gives a fallback text that lists the raw parameters, and a
 * template that fails to format is returned as stored.
 */
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using NetProtocol.Interfaces;
using NetProtocol.Managers;

namespace SELRABEX.Common.Helpers
{
    public class ADMessages
    {
        #region Attributes & Properties

        /// <summary>
        /// Single shared instance; the private constructor below keeps other code from creating
        /// more.
        /// </summary>
        public static readonly ADMessages Instance = new ADMessages();

        /// <summary>
        /// Stays null until MessagesContainer is first read.
        /// </summary>
        private Dictionary<int, Message> _MessagesContainer;

        private ADMessages()
        {
        }

        public Dictionary<int, Message> MessagesContainer
        {
            get
            {
                if (_MessagesContainer == null)
                {
                    _MessagesContainer = PackManager.Instance.GetMessages();
                }

                return _MessagesContainer;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Сообщение по идентификатору и параметрам
        /// </summary>
        /// <param name="message">Идентификатор сообщения и параметры</param>
        /// <returns>Сообщение</returns>
        public Message GetMessage(ClientMessageEntity message)
        {
            // The entity's Objects list is passed on as is, so nested entities in it are
            // overwritten in place with their rendered text.
            return GetMessage((int)message.MessageId, message.Objects);
        }

        /// <summary>
        /// Сообщение по идентификатору и параметрам
        /// </summary>
        /// <param name="messageId">Идентификатор сообщения</param>
        /// <param name="messageParams">Параметры сообщения</param>
        /// <returns>Сообщение</returns>
        public Message GetMessage(int messageId, List<object> messageParams)
        {
            // A null list is treated as empty so that both the formatting path and the fallback
            // path can still index and count it.
            if (messageParams == null)
            {
                messageParams = new List<object>(0);
            }

            if (MessagesContainer.ContainsKey(messageId))
            {
                string innerLink = null;

                // Each nested entity becomes a sentence. For example, nested text "Timeout" with
                // link L becomes "Timeout. Подробнее: L". innerLink ends up as the link of the
                // last nested entity, which may be null.
                for (int i = 0; i < messageParams.Count; i++)
                {
                    var m = messageParams[i] as ClientMessageEntity;

                    if (m != null)
                    {
                        var message = GetMessage(m);
                        var text = message.Text;

                        if(!text.EndsWith("."))
                            text += ".";

                        if (message.Link != null)
                            text += " Подробнее: " + message.Link;

                        messageParams[i] = text;
                        innerLink = message.Link;
                    }
                }

                // string.Format throws when the template refers to more placeholders than there
                // are parameters; the catch then hands back the stored Message object itself,
                // unformatted.
                try
                {
                    var p = PrepareMessageParams(messageId, messageParams);
                    var msg = MessagesContainer[messageId];
                    // "\\n" is a backslash followed by n, so templates that store that pair get
                    // real line breaks. The template's own link wins over a nested one.
                    return new Message
                    {
                        Text =
                            string.Format(msg.Text, p)
                                .Replace("\\n", System.Environment.NewLine),
                        Link = msg.Link ?? innerLink
                    };
                }
                catch
                {
                    return MessagesContainer[messageId];
                }
            }

            // Unknown id, e.g. 5 with ["a","b"]: the title, then "Параметры:", then "0: a" and "1:
            // b", each on its own line. Nested entities are not rendered here; their ToString is
            // printed.
            var s = $"Неизвестное сообщение №{messageId}";
            if (messageParams.Count > 0)
            {
                s += $"{System.Environment.NewLine}Параметры:{System.Environment.NewLine}";
                for (int i = 0; i < messageParams.Count; i++)
                {
                    if (i > 0) s += System.Environment.NewLine;
                    s += $"{i}: {messageParams[i]}";
                }
            }

            return new Message
            {
                Text = s
            };
        }

        /// <summary>
        /// For id 10015 with at least one parameter, the first parameter is kept and the rest are
        /// joined by commas, e.g. [500,"a","b"] gives {500,"a,b"}. Every other id gets its list
        /// unchanged.
        /// </summary>
        private static object[] PrepareMessageParams(int messageId, List<object> messageParams)
        {
            if (messageParams.Count > 0)
            {
                bool unexpectedStatausCode = messageId == 10015;

                if (unexpectedStatausCode) return new object[] { messageParams[0], string.Join(",", messageParams.Skip(1)) };
            }

            return messageParams.ToArray();
        }

        #endregion
    }
}
