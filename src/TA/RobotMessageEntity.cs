/*
 * Holds one robot log or alert message and saves it to or loads it from a binary stream. Serialize
 * and Deserialize use a fixed field order, so the two must change together. The robot's display
 * name is not stored. It is looked up through a delegate keyed by MTSID. A static table gives
 * display text for robot working states.
 */
using SELRABEX.Common.Helpers;
using SELRABEX.Common.DataStructures;
using System;
using TA.Script;
using System.Collections.Generic;
using SELRABEX.Common;

namespace TA
{
    public class RobotMessageEntity : IPersonalMessage
    {

        /// <summary>
        /// Takes MTSID and returns a name. Serialize does not write it, so it must be assigned
        /// again on each instance after Deserialize.
        /// </summary>
        public Func<int, string> GetRobotName;

        /// <summary>
        /// Stamps local time and marks the message unread. Other fields keep their defaults: MTSID
        /// 0, Category Action, Initiator User, Text null.
        /// </summary>
        public RobotMessageEntity(int id)
        {
            IdPersonalMessage = id;
            DtPersonalMessage = DateTime.Now;
            WasRead = false;
        }

        #region Common

        [ADSerializable]
        public bool WasRead { get; set; }

        [ADSerializable]
        public int MTSID { get; set; }
        public string RobotName
        {
            get
            {
                // With no delegate set, the name is an empty string rather than null. Otherwise it
                // is fetched again on every read for the current MTSID.
                if (GetRobotName == null)
                {
                    return "";
                }
                return GetRobotName(MTSID);
            }
        }

        #endregion

        #region ForAlert

        [ADSerializable]
        public RobotMessageCategory Category { get; set; }

        [ADSerializable]
        public RobotMessageInitiator Initiator { get; set; }

        #endregion

        #region Interfaces

        #region IPersonalMessage

        /// <summary>
        /// сообщение
        /// </summary>
        public RobotMessageEntity Message
        {
            get
            {
                // Returns this same instance, not a copy, so changes through Message change this
                // object.
                return this;
            }
        }

        /// <summary>
        /// Сохранить сообщение
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(BinaryWriterNullable writer)
        {
            // This write order is the binary layout. Both enums are byte-based, so the byte casts
            // lose nothing, and the flags are written as an int.
            writer.Write(IdPersonalMessage);
            writer.Write(WasRead);
            writer.Write(MTSID);
            writer.Write((byte)Category);
            writer.Write((byte)Initiator);
            // Text may be null. WriteNullable pairs with ReadStringNullable in Deserialize.
            writer.WriteNullable(Text);
            writer.Write((int)PersonalMessageFlags);
            writer.Write(DtPersonalMessage);
        }

        /// <summary>
        /// Загрузить сообщение
        /// </summary>
        /// <param name="reader"></param>
        public void Deserialize(BinaryReaderNullable reader)
        {
            // Reads must match Serialize field for field. A change in order or width shifts every
            // later field.
            IdPersonalMessage = reader.ReadInt32();
            WasRead = reader.ReadBoolean();
            MTSID = reader.ReadInt32();
            Category = (RobotMessageCategory)reader.ReadByte();
            Initiator = (RobotMessageInitiator)reader.ReadByte();
            Text = reader.ReadStringNullable();
            PersonalMessageFlags = (PersonalMessageFlags)reader.ReadInt32();
            // Replaces the time set in the constructor with the stored time.
            DtPersonalMessage = reader.ReadDateTime();
        }

        /// <summary>
        /// ID сообщения
        /// </summary>
        public int IdPersonalMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Текст сообщения
        /// </summary>
        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Флаги сообщения
        /// </summary>
        public PersonalMessageFlags PersonalMessageFlags
        {
            get;
            set;
        }

        /// <summary>
        /// Дата и время сообщения
        /// </summary>
        public DateTime DtPersonalMessage
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region WorkingStatesDescription

        /// <summary>
        /// Shared and mutable across all instances. Only five states are listed, so using the
        /// indexer with any other state throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<WorkingStates, string> WorkingStatesDescription = new Dictionary<WorkingStates, string>()
        {
            {WorkingStates.Running, "Робот запущен"},
            {WorkingStates.Waiting, "Робот ждет"},
            {WorkingStates.Paused, "Робот приостановлен"},
            {WorkingStates.Stopped, "Робот остановлен"},
            {WorkingStates.Finished, "Работа робота завершена"},
        };

        #endregion

    }

    /// <summary>
    /// Категория сообщения робота
    /// </summary>
    public enum RobotMessageCategory : byte
    {
        /// <summary>
        /// обычное действие (команда робота)
        /// </summary>
        Action,

        /// <summary>
        /// торговая операция
        /// </summary>
        Trading,

        /// <summary>
        /// ошибка
        /// </summary>
        Error,

        /// <summary>
        /// очистка лога
        /// </summary>
        Clear,

        /// <summary>
        /// сохранение лога
        /// </summary>
        Save,

        /// <summary>
        /// загрузка лога
        /// </summary>
        Load
    }

    /// <summary>
    /// Тип инициатора
    /// </summary>
    public enum RobotMessageInitiator : byte
    {
        /// <summary>
        /// пользователь
        /// </summary>
        User,

        /// <summary>
        /// программа
        /// </summary>
        Program
    }
}
