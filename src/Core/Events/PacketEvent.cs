/*
 * Collects user-action events in memory and periodically posts them as JSON to a fixed HTTPS
 * endpoint. Callers hand Event objects to EventsLoggerManager.Instance.AddEvent, which appends
 * them to a shared list and tracks a sub-account id. A callback scheduled through
 * RestrictionManager takes that list, groups its events by Event.GetHashCode (action plus path)
 * and sends one PacketEvent per group with the joined MAC addresses and the sub-account id. The
 * callback reschedules itself after each run, so sending repeats once the singleton is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using SELRABEX.Common.Helpers;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Core.Events
{
    /// <summary>
    /// Body of one POST: Ident gets the semicolon-joined MAC list, Isa the sub-account id, and
    /// Events the members of one hash group.
    /// </summary>
    public class PacketEvent
    {
        /// <summary>
        /// Mac адреса
        /// </summary>
        public string Ident { get; set; }
        /// <summary>
        /// ИДСА
        /// </summary>
        public long Isa { get; set; }
        /// <summary>
        /// События
        /// </summary>
        public List<Event> Events { get; set; }
    }

    /// <summary>
    /// Only Action reaches the JSON; every other property is marked JsonIgnore, so those values
    /// serve grouping and local use only.
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Действие
        /// </summary>
        public EventActionEnum Action { get; private set; }
        /// <summary>
        /// Путь к модулю
        /// </summary>
        [JsonIgnore]
        public string Path { get; private set; }
        /// <summary>
        /// Принимает значения Adviser, Stungerbot
        /// </summary>
        [JsonIgnore]
        public string Data
        {
            get { return EventType.ToString(); }
        }
        /// <summary>
        /// Тип события(апдейт тервинала, создание роболта...)
        /// </summary>
        [JsonIgnore]
        public EventTypeEnum EventType { get; private set; }
        /// <summary>
        /// Время
        /// </summary>
        [JsonIgnore]
        public DateTime DtInsert { get; private set; }
        /// <summary>
        /// Терминал
        /// </summary>
        [JsonIgnore]
        public string Host { get { return "AD4"; } }

        /// <summary>
        /// Maps a form name to an event type by case-insensitive substring match: a name containing
        /// either Russian stem yields Robot, anything else None; formName must be non-null.
        /// </summary>
        private EventTypeEnum GetEventType(string eventName, string formName)
        {
            var eventType = EventTypeEnum.None;

            if (formName.ToLower().Contains("робот"))
            {
                eventType = EventTypeEnum.Robot;
            }
            else if (formName.ToLower().Contains("стратег"))
            {
                eventType = EventTypeEnum.Robot;
            }

            return eventType;
        }
        
        public Event(EventActionEnum eventAction, string formName, EventTypeEnum eventType, DateTime serverTime)
        {
            Action = eventAction;
            Path = formName;
            EventType = eventType;
            DtInsert = serverTime;            
        }

        /// <summary>
        /// Grouping key used by EventsLoggerManager: events with equal Action and Path hash alike
        /// and so travel in one packet. Path must be non-null, or this throws
        /// NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return Action.GetHashCode() + 23 * Path.GetHashCode();
        }
    }

    public class EventsLoggerManager
    {
        private string Mac;
        public static EventsLoggerManager Instance => instance;
        static EventsLoggerManager()
        {
            actionsSubId = new HashSet<EventActionEnum>() { EventActionEnum.CreatedAdviser, EventActionEnum.CreatedRobot, EventActionEnum.RunAdviser , EventActionEnum.RunRobot};
            instance = new EventsLoggerManager();
        }
        
        private static EventsLoggerManager instance;
        private List<Event> events = new List<Event>();
        private const  int timeout = 300000;
        /// <summary>
        /// Sub-account id for the next batch; 0 means none is known, and timer_Elapsed resets it to
        /// 0 after reading it.
        /// </summary>
        private int idSubAccount;
        private readonly object eventsLocker = new object();
        private static HashSet<EventActionEnum> actionsSubId;
        
        private EventsLoggerManager()
        {
            this.Mac = string.Join(";",GetMacs());
            RestrictionManager.Instance.Post(new RestrictionManager.Restrict(EventsLoggerManager.timeout, this.timer_Elapsed));
        }

        /// <summary>
        /// Yields at most one MAC string per interface that is up: the hex text of PhysicalAddress,
        /// emitted when it is non-empty and some unicast address is not 127.0.0.1. The break stops
        /// repeats for interfaces with several addresses, so two qualifying adapters give two
        /// strings, which the constructor joins with ;.
        /// </summary>
        public IEnumerable<string> GetMacs()
        {
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    var ipProperties = nic.GetIPProperties();
                    var macAddress = nic.GetPhysicalAddress().ToString();
                    foreach (var info in ipProperties.UnicastAddresses)
                    {
                        if (info.Address.ToString() != "127.0.0.1" && macAddress.Length > 0)
                        {
                            yield return macAddress;
                            break;
                        }
                    }
                }
            }
        }               

        private void timer_Elapsed()
        {
            try
            {
                List<Event> events;
                // The list is replaced rather than cleared, so the taken batch can be sent outside
                // the lock while new events go to the fresh list.
                lock (this.eventsLocker)
                {
                    if (this.events.Count == 0)
                        return;
                    events = this.events;
                    this.events = new List<Event>();
                }

                var idSubAccount = this.idSubAccount;
                this.idSubAccount = 0;

                // With no id from AddEvent, the first sub-account in DataStorageShared is used; if
                // there is none, Isa is sent as 0.
                if (idSubAccount == 0 && DataStorageShared.SubAccountRazdels.Values != null)
                {
                    var subAccount = DataStorageShared.SubAccountRazdels.Values.FirstOrDefault();
                    if (subAccount != null)
                    {
                        idSubAccount = subAccount.IdSubAccount;
                    }
                }

                // One packet per distinct action and path: three RunRobot events on one path plus
                // one on another path give two POSTs.
                var groupedEvents = events.GroupBy(ev => ev.GetHashCode()); 
                
                foreach (var groupedData in groupedEvents)
                {
                    var data = new PacketEvent()
                    {
                        Ident = this.Mac,
                        Isa = idSubAccount,
                        Events = groupedData.ToList(),
                    };

                    var json = JsonConvert.SerializeObject(data);                    

                    var request = (HttpWebRequest)WebRequest.Create("https://www.broker.example/api/robots/version");
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.KeepAlive = false;
                    request.ReadWriteTimeout = 1000;

                    // The request is built synchronously but written and read on a thread-pool
                    // task, so this method does not wait; failures inside the task only reach the
                    // log.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                            {
                                streamWriter.Write(json);
                            }

                            using (var response = (HttpWebResponse)request.GetResponse())
                            {
                                if (response.StatusCode != HttpStatusCode.OK)
                                {
                                    LogFileManager.AddError($"Robots version status: {response.StatusCode}", null, "error");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogFileManager.AddError("Robots version error", ex, "error");
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Robots version all error", ex, "error");
            }
            finally
            {
                // Runs after the early return and after errors as well, so every run schedules the
                // next one.
                RestrictionManager.Instance.Post(new RestrictionManager.Restrict(EventsLoggerManager.timeout, this.timer_Elapsed));
            }
        }

        /// <summary>
        /// Appends the event and updates the pending sub-account id: any id is taken while none is
        /// stored (0), afterwards only actions in actionsSubId replace it. With 5 stored, a
        /// RunRobot event carrying 7 sets 7, while another action carrying 7 leaves 5.
        /// </summary>
        public void AddEvent(Event data, int idSubAccount)
        {
            try
            {
                events.Add(data);

                if (this.idSubAccount == 0)
                {
                    this.idSubAccount = idSubAccount;
                }
                else
                    // когда робот запут при старте тервинала он создаст событие за null сразу после этого алгоритм сработает
                    // по таймауту и вернет ответ но ид был null, таким образом робот уже не участвует в статистике         
                    if (EventsLoggerManager.actionsSubId.Contains(data.Action))
                    {
                        this.idSubAccount = idSubAccount;
                    }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("AddEvent error", ex, "error");
            }
        }
    }
}
