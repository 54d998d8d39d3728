/*
 * Holds a robot message that implements IPersonalMessage with an id, text, flags and timestamp,
 * plus read state, a robot id, category, initiator and a readonly operation. Serialization is
 * written by hand: Serialize and Deserialize handle the same eight fields in the same order, so
 * the two must change together. The robot name comes from a delegate the caller assigns. Implicit
 * conversions turn an int into a message holding only that id, and a message back into its id.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Персональные сообщения из трейдинга клиенту-адресату.
    /// </summary>
    [Serializable]
    public class RobotMessageEntity : IPersonalMessage
    {       
        /// <summary>
        /// Set only in a constructor. Serialize never writes it, so a message read back by
        /// Deserialize keeps whatever its constructor set.
        /// </summary>
        public readonly Operation Operation;
        /// <summary>
        /// This constructor is used by the int conversion; it leaves the timestamp at its default
        /// and the operation at Nothing.
        /// </summary>
        private RobotMessageEntity()
        {
            this.Operation = Operation.Nothing;
        }
        /// <summary>
        /// Stamps the message with the local DateTime.Now and marks it unread.
        /// </summary>
        public RobotMessageEntity(int id, Operation oper = Operation.Nothing)
        {
            this.IdPersonalMessage = id;
            this.DtPersonalMessage = DateTime.Now;
            WasRead = false;
            Operation = oper;
        }

        public bool WasRead { get; set; }
        public int MTSID { get; set; }

        /// <summary>
        /// Not serialized, so it must be assigned again after Deserialize before RobotName gives a
        /// name.
        /// </summary>
        public Func<int, string> GetRobotName;
        public string RobotName
        {
            get
            {
                // Without a delegate the name is an empty string rather than null; otherwise the
                // delegate receives MTSID.
                if (this.GetRobotName == null)
                    return "";

                return this.GetRobotName(this.MTSID);
            }
        }

        public RobotMessageCategory Category { get; set; }
        public RobotMessageInitiator Initiator { get; set; }

        #region Messages Interface

        /// <summary>
        ///  Идентификатор сообщения
        /// </summary>
        public Int32 IdPersonalMessage { get; set; }

        /// <summary>
        /// Текст сообщения
        /// </summary>
        public String Text { get; set; }

        /// <summary>
        /// Дополнительные параметры сообщения
        /// </summary>
        public PersonalMessageFlags PersonalMessageFlags { get; set; }

        /// <summary>
        /// Дата-время создания/отправки сообщения.
        /// </summary>
        public DateTime DtPersonalMessage { get; set; }

        /// <summary>
        /// Returns this same instance, not a new object.
        /// </summary>
        public RobotMessageEntity Message { get { return this; } }

        #endregion Messages Interface

        #region Сериализация

        /// <summary>
        /// Written in this order: Int32 id, Boolean read flag, Int32 MTSID, one byte each for
        /// Category and Initiator, nullable text, Int32 flags, then a DateTime. Because of the byte
        /// casts, only category and initiator values from 0 to 255 fit. Operation and GetRobotName
        /// are not written.
        /// </summary>
        public void Serialize(BinaryWriterNullable writer)
        {
            writer.Write(IdPersonalMessage);
            writer.Write(WasRead);
            writer.Write(MTSID);
            writer.Write((Byte) Category);
            writer.Write((Byte) Initiator);
            writer.WriteNullable(Text);
            writer.Write((Int32) PersonalMessageFlags);
            writer.Write(DtPersonalMessage);
        }

        /// <summary>
        /// Reads in exactly the order Serialize writes. Reordering either method shifts every later
        /// field.
        /// </summary>
        public void Deserialize(BinaryReaderNullable reader)
        {
            IdPersonalMessage = reader.ReadInt32();
            WasRead = reader.ReadBoolean();
            MTSID = reader.ReadInt32();
            Category = (RobotMessageCategory) reader.ReadByte();
            Initiator = (RobotMessageInitiator) reader.ReadByte();
            Text = reader.ReadStringNullable();
            PersonalMessageFlags = (PersonalMessageFlags) reader.ReadInt32();
            DtPersonalMessage = reader.ReadDateTime();
        }

        #endregion Сериализация

        /// <summary>
        /// Example: RobotMessageEntity m = 5 gives id 5, Operation Nothing, WasRead false and a
        /// default timestamp.
        /// </summary>
        public static implicit operator RobotMessageEntity(int id)
        {
            return new RobotMessageEntity { IdPersonalMessage = id };
        }
        /// <summary>
        /// Converting a null message throws NullReferenceException, because m is dereferenced.
        /// </summary>
        public static implicit operator Int32(RobotMessageEntity m)
        {
            return m.IdPersonalMessage;
        }
    }
}
