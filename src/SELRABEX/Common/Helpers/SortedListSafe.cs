/*
 * Extends the framework SortedList<TKey, TValue> so that its hidden members run under one private
 * lock, and adds range queries over the sorted keys. The range methods start from
 * GetAboveOrRealIndexOfKey, which maps a key to its own index or to the index of the next larger
 * key. They read values back through the locked indexer, which does not block because Monitor
 * locks are reentrant. Members are hidden with new rather than overridden, so calls made through
 * the base class or its interfaces do not take the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Thread safe версия SortedList
    /// SortedList реализует интерфейс IDictionary и представляет собой отсортированный вариант словаря. 
    /// Класс активно использует интерфейсы IList и IDictionary, что в первую очередь отражается на времени выполнения операций – оно в большинстве случаев прямо пропорционально количеству элементов в словаре.
    /// https://msdn.microsoft.com/en-us/library/5df8a2yd(v=vs.110).aspx
    /// </summary>
    [Serializable]
    public sealed class SortedListSafe<TKey, TValue> : SortedList<TKey, TValue> where TKey : IComparable
    {
        /// <summary>
        /// The lock is excluded from serialization and recreated after deserialization.
        /// </summary>
        [NonSerialized]
        private object _lock = new object();

        /// <summary>
        /// Field initializers do not run during deserialization, so without this _lock would be
        /// null and every lock statement would throw.
        /// </summary>
        [OnDeserialized]
        private void RestoreLock(StreamingContext context)
        {
            _lock = new object();
        }

        /// <summary>
        /// Lets callers group several calls into one atomic step; DoWithLock does the same around a
        /// delegate.
        /// </summary>
        public object Locker
        {
            get { return _lock; }
        }

        public void DoWithLock(Action doit)
        {
            lock (_lock)
            {
                doit();
            }
        }

        public SortedListSafe()
            : base()
        { 
        }

        public SortedListSafe(IComparer<TKey> comparer)
            : base(comparer)
        {
        }

        /// <summary>
        /// Из-за того что блокировки может быть вообще не отпущена, используйте атрибут <see cref="MethodImplAttribute">.
        ///  Для методов, в которых используется интерфейс IEnumerator - не используйте метод Add, AddOrUpdate, Remove - они поставят блокировку в бесконечное ожидание 
        /// https://msdn.microsoft.com/en-us/library/s8bzxky1.aspx
        /// </summary>
        /// <returns></returns>
        public new IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Enters the lock here and hands it to SafeEnumerator, which releases it when
            // enumeration ends or the enumerator is disposed. Until then, other threads block on
            // every locked member.
            Monitor.Enter(_lock);
            return new SafeEnumerator<KeyValuePair<TKey, TValue>>(base.GetEnumerator(), _lock);
        }

        public new TValue this[TKey key]
        {
            get
            {
                // A missing key yields default(TValue) instead of the KeyNotFoundException thrown
                // by the base indexer.
                TValue item = default(TValue);
                lock (_lock)
                {
                        TryGetValue(key, out item);
                }
                return item;
            }
            set
            {
                lock (_lock)
                {
                    // Adds the key or overwrites its value, so unlike Add it does not throw on a
                    // duplicate key.
                    base[key] = value;
                }
            }
        }

        #region Методы интерфейса IDictionary<TKey, TValue>

        public new void Add(TKey key, TValue value)
        {
            lock (_lock)
            {
                base.Add(key, value);
            }
        }

        public void AddOrUpdate(TKey key, TValue value)
        {
            lock (_lock)
            {
                base[key] = value;
            }
        }

        public new void Remove(TKey key)
        {
            lock (_lock)
            {
                base.Remove(key);
            }
        }

        public new void RemoveAt(int index)
        {
            lock (_lock)
            {
                base.RemoveAt(index);
            }
        }


        public LinkedListSafe<TValue> GetAllElementsFrom(TKey key)
        {
            LinkedListSafe<TValue> tempVals = new LinkedListSafe<TValue>();

            lock (_lock)
            {
                // Example: with keys 10, 20, 30, key 15 starts at index 1 and returns the values
                // of 20 and 30. A key above every entry starts at Count and returns an empty list.
                for (int i = GetAboveOrRealIndexOfKey(key); i < Count; i++)
                {
                    tempVals.AddLast(this[Keys[i]]);
                }
            }
            return tempVals;
        }

        public  IEnumerable<TKey> GetAllKeysForInterval(TKey keyBegin, TKey keyEnd)
        {
            LinkedListSafe<TKey> tempVals = new LinkedListSafe<TKey>();

            lock (_lock)
            {
                int indexBegin = GetAboveOrRealIndexOfKey(keyBegin);
                int indexEnd = GetAboveOrRealIndexOfKey(keyEnd);
                // A missing keyEnd resolves to the next larger key, so stepping back one keeps the
                // range below keyEnd. Example: with keys 10, 20, 30, keyBegin 15 and keyEnd 25
                // give indexes 1 and 1, so only 20 is returned. A keyEnd below every key gives -1
                // and an empty result.
                if (IndexOfKey(keyEnd) < 0)
                    indexEnd--;
                if (indexBegin <= -1 || indexEnd <= -1)
                    return tempVals;

                for (int i = indexBegin; i <=indexEnd; i++)
                    tempVals.AddLast(Keys[i]);
            }
            return tempVals;
        }

        public LinkedListSafe<TValue> GetNElementsFrom(TKey key, int count, int direction)
        {
            LinkedListSafe<TValue> tempVals = new LinkedListSafe<TValue>();
            lock (_lock)
            {
                int indexStart, indexEnd;
                // A positive direction walks upward from the key, or the next larger key, toward
                // the last entry. Otherwise the walk ends at the key itself and starts up to count
                // entries below it.
                if (direction > 0)
                {
                    indexEnd = GetAboveOrRealIndexOfKey(key);
                    indexStart = Count - 1;
                }
                else
                {
                    // A missing key gives -1, so the loop runs from 0 to -1 and returns nothing.
                    indexStart = IndexOfKey(key);
                    indexEnd = Math.Max(0, indexStart - count);
                }

                int cnt = 0;
                for (int i = indexEnd; i <= indexStart; i++)
                {
                    // The check comes before the increment, so up to count + 1 values are taken.
                    // Example: count 2, with the key at index 5 and direction 0, reads indexes 3,
                    // 4 and 5.
                    if (cnt > count)
                        break;
                    cnt++;
                    tempVals.AddLast(this[Keys[i]]);
                }
            }
            return tempVals;
        }

        /// <summary>
        /// Все элементы выше ключа, без самого ключа
        /// </summary>
        public LinkedListSafe<TValue> GetAllElementsAbove(TKey key)
        {
            LinkedListSafe<TValue> tempVals = new LinkedListSafe<TValue>();

            lock (_lock)
            {
                int intFromIndex =  GetAboveOrRealIndexOfKey(key);

                if (intFromIndex >= Keys.Count)
                    return tempVals;

                // GetAboveOrRealIndexOfKey returns the key's own index when the key is present.
                // Stepping past it keeps only keys strictly greater than key.
                if (Comparer.Compare(Keys[intFromIndex], key) <= 0)
                    intFromIndex++;

                for (int i = intFromIndex; i < Count; i++)
                {
                    tempVals.AddLast(this[Keys[i]]);
                }
            }
            return tempVals;
        }

        public List<TValue> GetListOfElementsAbove(TKey key)
        {
            List<TValue> tempVals = new List<TValue>();
            lock (_lock)
            {
                int intFromIndex = GetAboveOrRealIndexOfKey(key);

                if (intFromIndex >= Keys.Count)
                    return tempVals;

                if (Comparer.Compare(Keys[intFromIndex], key) <= 0)
                    intFromIndex++;

                for (int i = intFromIndex; i < Count; i++)
                {
                    tempVals.Add(this[Keys[i]]);
                }
            }
            return tempVals;
        }

        /// <summary>
        /// Обрезка списка сверху
        /// </summary>
        /// <param name="count">желаемый размер</param>
        public void TrimUpperTo(int count)
        {
            // count becomes the number of entries to drop, taken from the lowest keys, so the
            // largest ones remain. Example: with 5 entries, TrimUpperTo(3) removes indexes 1 and
            // 0. TrimUpperTo(-1) gives 6, which exceeds Count and clears the list.
            count = Count - count;
            if (count <= 0)
                return;
            lock (_lock)
            {
                if (count > Count)
                {
                    Clear();
                }
                else
                {
                    // Removes from the highest of these indexes downward, so the lower indexes
                    // still point at the entries to remove.
                    for (int i = count - 1; i >= 0; i--)
                        base.Remove(Keys[i]);
                }
            }
        }

        /// <summary>
        /// Получить точный или ближайший вверх, если такого ключа нет
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private int GetAboveOrRealIndexOfKey(TKey key)
        { 
            // Every caller here holds _lock. For a missing key, the search returns the first index
            // whose key is greater. Example: with keys 10, 20, 30, key 25 probes 20 (a = 1), then
            // 30 (b = 2), then 20 again with a + 1 == b, and returns 2. Key 5 ends with b = 0 and
            // returns 0. Key 35 returns 3, which equals Count. An empty list returns 0.
            int intindex = base.IndexOfKey(key);

            if (intindex > -1)
                return intindex;

            intindex = Count;
            int a = 0, b = Count;

            // Binary search over [a, b). The comparer result is reduced to its sign.
            while (b - a > 0)
            {
                intindex = a + (b - a) / 2;
                TKey comparekey = Keys[intindex];
                int result = Math.Sign(Comparer.Compare(comparekey, key));

                switch (result)
                {
                    case 1:
                        {
                            b = intindex;
                            break;
                        }
                    case -1:
                        {
                            a = intindex;
                            if (a + 1 == b)
                            {
                                comparekey = Keys[intindex];
                                if (Comparer.Compare(comparekey, key) < 0)
                                    return a + 1;
                                else
                                    return intindex;
                            }
                            break;
                        }
                }
            }
            return intindex;
        }

        /// <summary>
        /// Сравнивает тип 1 этого листа и воозвращает значение с использованием конструктора 
        /// </summary>
        /// <param name="key1"></param>
        /// <returns></returns>
        public TValue TryCreateNewValueByKey(TKey key1)
        {
            lock (_lock)
            {
                // Only a public parameterless constructor of TValue is used. The first one found
                // builds the value, which is added while the lock is held; Add re-enters the same
                // lock.
                if (!ContainsKey(key1))
                {
                    var cons = Array.FindAll(typeof(TValue).GetConstructors(), c => c.GetParameters().Length == 0);
                    if (cons.Length > 0)
                    {
                        var innerRelation = (TValue)cons[0].Invoke(null);
                        Add(key1, innerRelation);
                        return innerRelation;
                    }
                }
            }

            // Read outside the lock. If TValue has no public parameterless constructor, a missing key yields
            // default(TValue).
            return this[key1];
        }

        #endregion
    }

}
