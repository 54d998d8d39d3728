using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;


namespace NetProtocol.Entities
{
    /// <summary>Описание типа </summary>
    public sealed class Mapping
    {
        public ushort Code { get; set; }
        /// <summary>Целое имя с учетом неймспейса при известном неймспейсе. Иначе имя протокола</summary>
        public string Name { get; set; }
        public bool UseMask { get; set; }
        public bool HasFakeMask { get; set; }
        /// <summary>Содержит правила интерпретации свойства</summary>
        public readonly List<MapRow> MapMembers = new List<MapRow>();
        /// <summary>Ссылки на зависимые контракты. Ключ - имя свойства</summary>
        public readonly Dictionary<string, Mapping> References = new Dictionary<string, Mapping>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Позиция свойства Parent</summary>
        public int ParentPostion { get; set; }

        public void ForEachMember(Action<MapRow> action)
        {
            foreach (var item in MapMembers) { action.Invoke(item); }
        }

        /// <summary>Перечисление содержит свойство имеет тип переменной длины</summary>
        public bool HasMemberWithDynamicSize
        {
            // The "string" comparison is case-sensitive, unlike the other type checks, which
            // ignore case.
            get { return MapMembers.Any(o => o.Nullable || o.IsArray || o.SourceType == "string" || o.IsEntity); }
        }

        /// <summary>
        /// Rules: the result is -1 when the key is absent or not an integer, and a negative setting
        /// gives 0. A setting of 0 falls back to a positive assigned value. For example, config "0"
        /// with value 5 gives 5, "3" gives 3, and "-2" gives 0.
        /// </summary>
        private static int ReadSetting(string name, ref int value)
        {
            int v;
            // Keys are prefixed with "NetProtocol.", for example "NetProtocol.LogEvent".
            if (!int.TryParse(ConfigurationManager.AppSettings["NetProtocol." + name], out v)) { return -1; }
            return v == 0 && value > 0 ? value : v <= 0 ? 0 : v;
        }

        /// <summary>
        /// The log properties below read the configuration on every get. The assigned value is used
        /// only when the config holds 0.
        /// </summary>
        private int _logEvent;
        /// <summary>Количество входных пакетов, помещваемых в файл "/Logs/{Code}_IOP.protocol.log"</summary>
        public int LogEvent { get { return ReadSetting("LogEvent", ref _logEvent); } set { _logEvent = value; } }
        private int _logStat;
        /// <summary>Количество кадров(с учетом 0) после которых содержимое статистики будет сохранено в файл "/Logs/{Code}_stat.protocol.log"</summary>
        public int LogStat { get { return ReadSetting("LogStat", ref _logStat); } set { _logStat = value; } }
        private int _logData;
        /// <summary>Количество входных пакетов, помещваемых в файл "/Logs/{Code}_datatourn.{i}.log"</summary>
        public int LogData { get { return ReadSetting("LogData", ref _logData); } set { _logData = value; } }
        private int _logScripts;
        /// <summary>Количество входных пакетов, помещваемых в файл "/Logs/{Code}_redirect.{i}.log"</summary>
        public int LogScripts { get { return ReadSetting("LogScripts", ref _logScripts); } set { _logScripts = value; } }
        private int _logPackets;
        /// <summary>Количество входных пакетов, помещваемых в файл "/Logs/{name}.{code}.{i}.mask.log"</summary>
        public int LogPackets { get { return ReadSetting("LogPackets", ref _logPackets); } set { _logPackets = value; } }

        public override string ToString() { return string.Format("{0}({1}) Mask:{2}, Fake:{3}, Count: {4}.", Name, Code, UseMask, HasFakeMask, MapMembers.Count); }
    }
}
