using System.Collections.Concurrent;

namespace SELRABEX.Common.Helpers
{
    public class TableParams
    {
        public bool LoadFromServer; 
        public long LoadedVersion;
        /// <summary>
        /// Versions are informal markers; arriving records are assumed to be older than the saved
        /// ones.
        /// </summary>
        public long SavedVersion; //версия весьма условная - подразумевается, что новоприбывшие записи меньше сохраненных по этому поводу

        public bool ClearDBBeforeSave; //очистить БД перед загрузкой данных

        public ConcurrentDictionaryEx<object, object> LoadedKeys = new ConcurrentDictionaryEx<object, object>();

        public TableParams(bool loadFromServer = true)
        {
            LoadFromServer = loadFromServer;
        }

        /// <summary>
        /// Resets to a state in which the next save clears the database and everything reloads from
        /// version zero.
        /// </summary>
        public void Clear()
        {
            ClearDBBeforeSave = true;
            LoadedKeys.Clear();
            LoadedVersion = 0;
            SavedVersion = 0;
        }

    }
}
