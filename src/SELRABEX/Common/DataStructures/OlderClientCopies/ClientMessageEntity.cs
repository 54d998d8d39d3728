/*
 * Message entity that pairs a Messages id with a list of parameter objects and display flags.
 * Every constructor first runs the parameterless one, so Objects is non-null and the flags are
 * Show unless a later step replaces them. IdLogin is kept so messages for different local
 * transport layers can be told apart.
 */
using System;
using NetProtocol.Managers;
using SELRABEX.Common.Helpers;
using System.Collections.Generic;

namespace SELRABEX.Common.DataStructures
{

    public sealed class ClientMessageEntity: EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientMessageEntity; }
        }

        public Messages MessageId { get; set; }
        public List<object> Objects { get; set; }
        public ClientMessageFlags ClientMessageFlags { get; set; }      

        //Добавлен Idlogin, так как необходимо отличать сообщения, предназначенные для разных
        //локальных транспортных слоев

        public int IdLogin { get; set; }

        /// <summary>
        /// Defaults that every overload relies on: Show flags and an empty, non-null parameter
        /// list.
        /// </summary>
        public ClientMessageEntity()
        {
            ClientMessageFlags = ClientMessageFlags.Show;
            Objects=new List<object>();
        }

        /// <summary>
        /// A null list keeps the empty default; a non-null list is stored by reference, so later
        /// changes by the caller show up here.
        /// </summary>
        public ClientMessageEntity(Messages msgId, List<Object> msgParams) : this()
        {
            this.MessageId = msgId;
            if (msgParams != null)
                this.Objects = msgParams;
        }


        /// <summary>
        /// Always yields a one-element list, even when msgParam is null.
        /// </summary>
        public ClientMessageEntity(Messages msgId, Object msgParam) : this()
        {
            MessageId = msgId;
            Objects = new List<Object> { msgParam };
        }

        /// <summary>
        /// Chains to the Object[] overload, then overrides the Show default with the given flags.
        /// </summary>
        public ClientMessageEntity(Messages msgId, Object[] msgParams, ClientMessageFlags flags)
            : this(msgId, msgParams)
        {
            this.ClientMessageFlags = flags;
        }

        /// <summary>
        /// Copies the array element by element into a new list; a null array leaves the empty
        /// default list.
        /// </summary>
        public ClientMessageEntity(Messages msgId, Object[] msgParams) : this()
        {
            MessageId = msgId;

            if (msgParams != null)
            {
                Objects = new List<object>();

                foreach (var o in msgParams)
                {
                    Objects.Add(o);
                }
            }
        }

    }
}
