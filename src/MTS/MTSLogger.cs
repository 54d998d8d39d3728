/*
 * Collects robot messages on a background queue and keeps them in memory keyed by a generated id,
 * persisting them to a log.db file in the robot log folder. Callers only enqueue ProcessLogRequest
 * objects through Log. The queue handler turns ordinary requests into RobotMessageEntity items and
 * treats the Load, Clear and Save categories as commands. The MessageAdded, MessageReload and
 * MessageClear events are raised while saverLock is held, so subscribers run inside it.
 * SerializeLog and DeserializeLog share one format: a leading entry count followed by each
 * entity's own serialization.
 */
using System.Text;
using System.IO;
using SELRABEX.Common.DataStructures;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using System.Reflection;
using SELRABEX.Common.Helpers;
using MTS.Interfaces;
using TA.Script;

namespace MTS
{
    /// <summary>
    /// One queued request. When Category is Load, Clear or Save the request is a command and Text
    /// is ignored. Messages is read only by Clear, where null means every entry. mtsId ties a
    /// message to a robot and is compared when repeats are merged.
    /// </summary>
    public class ProcessLogRequest
    {
        public string Text;
        public RobotMessageCategory Category;
        public RobotMessageInitiator Initiator;
        public int mtsId;
        public List<int> Messages;
    }

    /// <summary>
    /// Keeps robot messages sorted by id. Changes to LogStorage are made under saverLock, which
    /// keeps the SortedList consistent.
    /// </summary>
    public class MTSLogger
    {
        /// <summary>
        /// Text markers. ClearLog tests messages against several of them to decide which
        /// robot-specific entries survive a clear.
        /// </summary>
        public static readonly string ChangeParameterMessage = "Изменение параметров:";
        public static readonly string ChangeLimitParameterMessage = "Изменение предельной позиции:";
        public static readonly string ChangeStopRulesMessage = "Изменение правил остановки:";
        public static readonly string ChangeTimePeriodMessage = "Изменение интервалов работы:";
        public static readonly string RobotCreateMessage = " создан";
        public static readonly string RobotDeleteMessage = " удален";
        /// <summary>
        /// Keyed by IdPersonalMessage from GetLogID, so the last entry in key order is the newest
        /// one the handler stored.
        /// </summary>
        SortedList<int, RobotMessageEntity> LogStorage = new SortedList<int, RobotMessageEntity>();
        private readonly BaseQueue<ProcessLogRequest> LogThread;
        private int _logID = -1;//stores the last message ID
        private object lockLogID = new object();
        /// <summary>
        /// Handed to every created or loaded entity so it can resolve a robot name from its id.
        /// </summary>
        private Func<int, string> GetRobotName;

        /// <summary>
        /// Ids are seconds since DataPoint.Standard1990 on the local clock, bumped to stay
        /// increasing. With a last id of 5000 and a clock of 4998, the result is 5001. With a clock
        /// of 5003, the result is 5003.
        /// </summary>
        private int GetLogID()
        {
            lock (lockLogID)
            {
                Int32 unixTimestamp = (Int32)(DateTime.Now.Subtract(DataPoint.Standard1990)).TotalSeconds;
                if (unixTimestamp < _logID)
                    _logID++;
                else
                    _logID = unixTimestamp;
                // Keeps the id above every stored key, which also covers the clock equalling the
                // last id. With 5003 stored and a clock of 5003, the result is 5004. An empty
                // storage gives 0 + 1 = 1 as the floor.
                _logID = Math.Max(LogStorage.Keys.DefaultIfEmpty().Max() + 1, _logID);
                return _logID;
            }
        }

        /// <summary>
        /// Event: message added
        /// </summary>
        public event Action<RobotMessageEntity> MessageAdded;

        /// <summary>
        /// Event: messages reloaded
        /// </summary>
        public event Action<List<IPersonalMessage>> MessageReload;

        /// <summary>
        /// Event: messages cleared
        /// </summary>
        public event Action<List<int>> MessageClear;
        /// <summary>
        /// Guards LogStorage between the queue thread and callers of ClearOld.
        /// </summary>
        readonly object saverLock = new object();

        public MTSLogger(Func<int, string> getRobotName)
        {
            // Errors raised inside the queue go to the error log. The handler below consumes the
            // queued requests.
            LogThread = new BaseQueue<ProcessLogRequest>("MtsLogThread", (m, e, n) => LogFileManager.AddError(m, e, n));
            LogThread.SetDataOutThreads(LogThreadHandler, 1);
            GetRobotName = getRobotName;
        }

        #region Реализация потока работы с логом
        /// <summary>
        /// Executes one dequeued request. It always reports OK, and exceptions are logged instead
        /// of being passed to the queue. A null request is ignored.
        /// </summary>
        private QueueOperationResult LogThreadHandler(ProcessLogRequest data)
        {
            if (data == null)
            {
                return QueueOperationResult.OK;
            }
            try
            {
                // The whole switch, including any file access and event raising, runs inside
                // saverLock.
                lock (saverLock)
                switch (data.Category)
                {
                    case RobotMessageCategory.Load:
                        LoadFromFile();
                        break;

                    case RobotMessageCategory.Clear:
                        ClearLog(data.Messages);
                        break;

                    case RobotMessageCategory.Save:
                        SaveToFile();
                        break;

                    default:
                        RobotMessageEntity logItem = CreateRobotMessageEntity(data.Text, data.Category, data.Initiator, data.mtsId);
                        bool eventNeed = false;
                        if (LogStorage.Count == 0)
                        {
                            LogStorage.Add(logItem.IdPersonalMessage, logItem);
                            eventNeed = true;
                        }
                        else
                        {
                            // Repeats are only compared with the newest stored entry, so a message
                            // from another worker in between starts a new entry.
                            var val = LogStorage.LastOrDefault();
                            if (val.Value != null)
                            {
                                //Если сообщение от того же воркера с таким же текстом и с временем прихода менее трех секунд, то не добавляем, но корректируем время
                                if (val.Value.MTSID == logItem.MTSID && val.Value.Category == logItem.Category && val.Value.Text == logItem.Text
                                    && (logItem.DtPersonalMessage - val.Value.DtPersonalMessage).TotalSeconds <= 3)
                                {
                                    // The existing entry's time slides forward. A worker logging
                                    // the same text every 2 s gets one entry whose time moves 0,
                                    // 2, 4. A gap longer than 3 s adds a new one.
                                    val.Value.DtPersonalMessage = logItem.DtPersonalMessage;
                                }
                                else
                                {
                                    LogStorage.Add(logItem.IdPersonalMessage, logItem);
                                    eventNeed = true;
                                }
                            }
                        }
                        // Merged repeats raise no MessageAdded event.
                        if (logItem != null && MessageAdded != null && eventNeed)
                        {
                            MessageAdded(logItem);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("LogThreadHandler", e);
            }
            return QueueOperationResult.OK;
        }

        protected virtual string GetRobotLogPath()
        {
            return ApplicationPaths.RobotLog;
        }

        /// <summary>
        /// The storage is emptied before the folder is checked, so a missing folder or file leaves
        /// the log empty. GetRobotLogPath is virtual, so derived classes can load from elsewhere.
        /// </summary>
        private void LoadFromFile()
        {
            string strModName = GetRobotLogPath();
            LogStorage.Clear();
            if (Directory.Exists(strModName))
            {
                strModName += "\\log.db";
                if (File.Exists(strModName))
                {
                    using (FileStream fs = new FileStream(strModName, FileMode.Open))
                    {
                        //Число байт для десериализации
                        byte[] serialized = new byte[fs.Length + 3];
                        byte[] length = BitConverter.GetBytes(serialized.Length);
                        length.CopyTo(serialized, 0);
                        // The whole file is read into the buffer. DeserializeLog then takes the
                        // entry count from its first four bytes.
                        fs.Read(serialized, 0, (int)fs.Length);
                        DeserializeLog(serialized);
                    }
                }

                // Subscribers are told to reload only when the log folder exists, even if no file
                // was found.
                if (MessageReload != null)
                {
                    MessageReload(GetMessages());
                }
            }
        }

        /// <summary>
        /// With null, every entry is removed. Otherwise unknown ids are skipped.
        /// </summary>
        private void ClearLog(List<int> messageIds = null)
        {
            try
            {
                if (messageIds == null)
                {
                    LogStorage.Clear();
                }
                else
                {
                    foreach (var mesId in messageIds)
                    {
                        if (LogStorage.ContainsKey(mesId))
                        {
                            var mes = LogStorage[mesId];
                            //В лог удаляем только те сообщения которые не относятся к роботу. 
                            //Системные сообщения удаляем при рестарте программы. 
                            //Системные сообщения сохраняем, если они касаются конкретных роботов или удаляем, если они касаются управляющего класса роботов.                         
                            if (string.IsNullOrWhiteSpace(mes.RobotName) ||
                                !(mes.Text.StartsWith(ChangeParameterMessage) ||
                                mes.Text.StartsWith(ChangeLimitParameterMessage) ||
                                mes.Text.StartsWith(ChangeStopRulesMessage) ||
                                mes.Text.StartsWith(WorkerHelper.ActionPositionChangeCurrent.ChangeCurrentPositionTextPrefix) ||
                                mes.Text.EndsWith(MTS.MTSLogger.RobotCreateMessage) ||
                                mes.Text.EndsWith(MTS.MTSLogger.RobotDeleteMessage)))
                            {
                                LogStorage.Remove(mesId);
                            }
                        }
                    }
                }

                // Subscribers receive the requested ids (or null), not only the ones actually
                // removed.
                if (MessageClear != null)
                {
                    MessageClear(messageIds);
                }

            }
            catch (Exception e)
            {
                LogFileManager.AddError("ClearLog", e);
            }
        }
        #endregion

        /// <summary>
        /// An empty log is not written; the previous file is deleted instead.
        /// </summary>
        private void SaveToFile()
        {
            try
            {
                // Also called from the handler and ClearOld while saverLock is held. Monitor locks
                // are reentrant, so the same thread enters again without blocking.
                lock (saverLock)
                {
                    string strModName = ApplicationPaths.RobotLog;
                    if (!Directory.Exists(strModName))
                        Directory.CreateDirectory(strModName);
                    byte[] serialized = null;
                    serialized = SerializeLog();
                    // A non-empty log is rewritten. An empty log deletes the file. If
                    // serialization failed while entries exist, the old file is left as it was.
                    if (serialized != null && LogStorage.Count > 0)
                    {                       
                        strModName = Path.Combine(strModName, "log.db");

                        // File.Delete does not throw when the file is absent, so the first save
                        // works.
                        File.Delete(strModName);
                        using (var fileStream = File.Open(strModName, FileMode.Create))
                        {
                            fileStream.Write(serialized, 0, serialized.Length);
                            fileStream.Close();
                        }
                    }
                    else if (LogStorage.Count == 0)
                    {
                        File.Delete(Path.Combine(strModName, "log.db"));
                    }
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("SaveLog", e);
            }
        }

        /// <summary>
        /// Сериализация лога состояний Действий.
        /// </summary>
        /// <returns></returns>
        private byte[] SerializeLog()
        {
            byte[] serialized = null;
            try
            {
                using (var ms = new MemoryStream())
                {
                    using (BinaryWriterNullable binaryWriter = new BinaryWriterNullable(ms))
                    {
                        int count = 0;
                        // A zero placeholder reserves the first four bytes. It is overwritten with
                        // the real count once all entries are written.
                        binaryWriter.Write(count);//Должны записать количество сериализованных экземпляров.
                        for (int i = 0; i < LogStorage.Count; i++)
                        {
                            LogStorage.Values[i].Serialize(binaryWriter);
                            count++;
                        }
                        // An empty log returns null, which SaveToFile treats as nothing to write.
                        if (count > 0)
                        {
                            serialized = ms.ToArray();
                            byte[] length = BitConverter.GetBytes(count);//переписываем количество сериализованных экземпляров в начало буфера
                            length.CopyTo(serialized, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("SerializeLog", e);
            }
            return serialized;
        }

        /// <summary>
        /// Десериализация лога состояний Действий. 
        /// </summary>
        /// <param name="serialized"></param>
        private void DeserializeLog(byte[] serialized)
        {
            try
            {
                using (var ms = new MemoryStream(serialized))
                using (BinaryReaderNullable streamReader = new BinaryReaderNullable(ms))
                {
                    // The count read here is the one SerializeLog patched into the first four
                    // bytes.
                    int length = streamReader.ReadInt32();
                    for (int i = 0; i < length; i++)
                    {
                        // The -1 id is replaced by Deserialize. GetRobotName is set first so the
                        // entity can resolve its name.
                        var log = new RobotMessageEntity(-1);
                        log.GetRobotName = GetRobotName;
                        log.Deserialize(streamReader);
                        // A repeated id makes Add throw. The rest of the file is then skipped, and
                        // entries already added stay.
                        LogStorage.Add(log.IdPersonalMessage, log);
                    }
                    streamReader.Close();
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("DeserializeLog", e);
            }
        }

        /// <summary>
        /// Returns null if construction throws. Every call consumes an id from GetLogID, even when
        /// the handler later merges the message as a repeat.
        /// </summary>
        private RobotMessageEntity CreateRobotMessageEntity(string text, RobotMessageCategory category, RobotMessageInitiator initiator, int mtsId = -1)
        {
            RobotMessageEntity entityToAdd = null;
            try
            {
                entityToAdd = new RobotMessageEntity(GetLogID())
                {
                    Category = category,
                    Initiator = initiator,
                    Text = text,
                    MTSID = mtsId,
                    GetRobotName = GetRobotName
                };
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Log[1]", ex);
            }
            return entityToAdd;
        }

        public void Log(ProcessLogRequest logRequest)
        {
            // Only enqueues. The entry appears in LogStorage after the queue thread processes it,
            // so GetMessages right after Log may not yet include it.
            LogThread.Enqueue(logRequest);
        }

        public List<IPersonalMessage> GetMessages()
        {
            // Returns a new list in ascending id order.
            return LogStorage.Values.Cast<IPersonalMessage>().ToList();
        }

        public void LogObject(object obj)
        {
            // Each item of a collection is logged separately. Any other object is logged as a
            // whole.
            if (obj is IEnumerable)
            {
                foreach (var o in (IEnumerable)obj)
                {
                    LogSingleObject(o);
                }
            }
            else
            {
                LogSingleObject(obj);
            }
        }

        /// <summary>
        /// Writes a timestamp, the type name and every public property as name=value to the error
        /// log under the MTSlogger tag.
        /// </summary>
        private void LogSingleObject(object obj)
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format("{0: dd.MM.yyyy HH:mm:ss}", DateTime.Now));
            sb.AppendLine(string.Format("TypeName = {0}", obj.GetType().Name));
            foreach (var pi in obj.GetType().GetProperties())
            {
                sb.AppendLine(string.Format("{0}={1}", pi.Name, pi.GetValue(obj, null)));
            }
            LogFileManager.AddError(sb.ToString(), new Exception(), "MTSlogger");
        }

        /// <summary>
        /// Очистка лога от роботов, которых уже нет и после этого запись
        /// </summary>
        /// <param name="existRobotIds">список роботов, которые еще не удалены</param>
        /// <param name="doSave"></param>
        /// <returns>true - нужно сохранять mts</returns>
        internal bool ClearOld(HashSet<int> existRobotIds, bool doSave = false)
        {
            // Returns true only when a save was requested and at least one id was selected. This
            // holds even if ClearLog's keep rule then removed none of them.
            bool needSave = false;

            lock (saverLock)
            {
                var remDate = DateTime.Now.AddDays(-21);
                // Selects messages older than 21 days whose robot id is not in existRobotIds. At
                // most 100 are taken per call, lowest ids first, so a large backlog is trimmed
                // over several calls.
                var clear = LogStorage.Values
                    .Where(mts => mts.DtPersonalMessage < remDate && !existRobotIds.Contains(mts.MTSID))
                    .Take(100)
                    .Select(msg => msg.IdPersonalMessage).ToList();
                // This runs on the caller's thread, outside the log queue, holding saverLock so the
                // queue thread does not change LogStorage meanwhile.
                ClearLog(clear);
                if (doSave && clear.Count > 0)
                {
                    SaveToFile();
                    needSave = true;
                }
                return needSave;
            }
        }
    }
}
