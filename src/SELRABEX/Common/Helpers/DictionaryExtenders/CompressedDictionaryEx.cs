using System;
using System.Collections.Generic;
using System.Threading;

namespace SELRABEX.Common.Helpers.DictionaryExtenders
{
    /// <summary>
    /// Сжимаемый словарь с двумя ключами.
    /// </summary>
    public sealed class CompressedDictionaryEx<TKey1, TKey2, TCompressedKey, TValue> 
        where TCompressedKey: IComparable<TCompressedKey>
    {
        /// <summary>
        /// Both keys are folded by _compressionFunc into one key; two pairs that fold to the same
        /// value share one entry.
        /// </summary>
        private readonly Dictionary<TCompressedKey, TValue> _dictionary;
        private readonly Func<TKey1,TKey2, TCompressedKey> _compressionFunc;

        /// <summary>
        /// Количество элементов.
        /// </summary>
        public int Count => _dictionary.Count;

        /// <summary>
        /// Ключи (копия, снятая под блокировкой чтения).
        /// </summary>
        public ICollection<TCompressedKey> Keys { get { using (CacheLock.ReaderLock readerLock = new CacheLock.ReaderLock(_lock)) return new List<TCompressedKey>(_dictionary.Keys); } }

        /// <summary>
        /// Значения (копия, снятая под блокировкой чтения).
        /// </summary>
        public ICollection<TValue> Values { get { using (CacheLock.ReaderLock readerLock = new CacheLock.ReaderLock(_lock)) return new List<TValue>(_dictionary.Values); } }

        /// <summary>
        /// NoRecursion: a callback that calls back into this dictionary while the lock is held
        /// throws LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="capacity">
        /// Начальное количество элементов при создании.
        /// </param>
        /// <param name="compressionFunc">
        /// Функция, возвращающая сжатый ключ по двум ключам.
        /// </param>
        public CompressedDictionaryEx(int capacity, Func<TKey1, TKey2, TCompressedKey> compressionFunc)
        {
            _dictionary = new Dictionary<TCompressedKey, TValue>(capacity);
            _compressionFunc = compressionFunc;
        }

        /// <summary>
        /// Определяет, содержит ли словарь указанные ключи.
        /// </summary>
        /// <param name="key1">
        /// Первый ключ.
        /// </param>
        /// <param name="key2">
        /// Второй ключ.
        /// </param>
        /// <returns>
        /// Результат проверки.
        /// </returns>
        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            using (CacheLock.ReaderLock readerLock = new CacheLock.ReaderLock(_lock))
            {
                return _dictionary.ContainsKey(_compressionFunc(key1, key2));
            }
        }

        /// <summary>
        /// Возвращает значение, связанное с указанными ключами. 
        /// Если не найдено, добавляет заданное значение.
        /// </summary>
        /// <param name="key1">
        /// Первый ключ.
        /// </param>
        /// <param name="key2">
        /// Второй ключ.
        /// </param>
        /// <param name="value">
        /// Значение для добавления.
        /// </param>
        /// <returns>
        /// Полученное или добавленное значение.
        /// </returns>
        public TValue GetOrAdd(TKey1 key1, TKey2 key2, TValue value)
        {
            TCompressedKey compressedKey = _compressionFunc(key1, key2);
            TValue result = default(TValue);
            using (CacheLock.ReaderLock readerLock = new CacheLock.ReaderLock(_lock))
            {
                // Fast path under the reader lock; on a miss the lookup is repeated under the
                // writer lock because another thread may have added the key in between.
                if (_dictionary.TryGetValue(compressedKey, out result))
                {
                    return result;
                }
            }

            using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
            {
                if (_dictionary.TryGetValue(compressedKey, out result))
                {
                    return result;
                }

                _dictionary.Add(compressedKey, value);
                return value;
            }
        }

        /// <summary>
        /// Возвращает значение, связанное с указанными ключами. 
        /// Если не найдено, добавляет новое значение, используя указанную фабрику.
        /// </summary>
        /// <param name="key1">
        /// Первый ключ.
        /// </param>
        /// <param name="key2">
        /// Второй ключ.
        /// </param>
        /// <param name="valueFactory">
        /// Делегат фабрики, принимающий сжатый ключ и возвращающий добавляемое значение.
        /// </param>
        /// <returns>
        /// Полученное или добавленное значение.
        /// </returns>
        public TValue GetOrAdd(TKey1 key1, TKey2 key2, Func<TCompressedKey,TValue> valueFactory)
        {
            TCompressedKey compressedKey = _compressionFunc(key1, key2);
            TValue result = default(TValue);
            using (CacheLock.ReaderLock readerLock = new CacheLock.ReaderLock(_lock))
            {
                if (_dictionary.TryGetValue(compressedKey, out result))
                {
                    return result;
                }
            }

            using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
            {
                if (_dictionary.TryGetValue(compressedKey, out result))
                {
                    return result;
                }

                // The factory runs while the writer lock is held, so a slow factory blocks every
                // reader and writer.
                TValue value = valueFactory(compressedKey);
                _dictionary.Add(compressedKey, value);
                return value;
            }
        }

        /// <summary>
        /// Если определенный ключ отсутствует, добавляет заданные ключ и значение. 
        /// Если ключ существует, обновляет его указанным значением.
        /// </summary>
        /// <param name="key1">
        /// Первый ключ.
        /// </param>
        /// <param name="key2">
        /// Второй ключ.
        /// </param>
        /// <param name="value">
        /// Добавляемое значение.
        /// </param>
        /// <param name="updateValueFactory">
        /// Делегат фабрики, принимающий сжатый ключ и возвращающий обновленное значение.
        /// </param>
        /// <returns>
        /// Добавленного или обновленное значение.
        /// </returns>
        public TValue AddOrUpdate(TKey1 key1, TKey2 key2, TValue value,
            Func<TCompressedKey, TValue, TValue> updateValueFactory)
        {
            TCompressedKey compressedKey = _compressionFunc(key1, key2);
            TValue result = default(TValue);
            using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
            {
                if (_dictionary.TryGetValue(compressedKey, out result))
                {
                    // Writes to the dictionary while holding the writer lock, so concurrent
                    // updates to the same key are serialized.
                    result = updateValueFactory(compressedKey, result);
                    _dictionary[compressedKey] = result;
                    return result;
                }
            }

            using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
            {
                if (_dictionary.TryGetValue(compressedKey, out result))
                {
                    result = updateValueFactory(compressedKey, result);
                    _dictionary[compressedKey] = result;
                    return result;
                }
                _dictionary.Add(compressedKey, value);
                return value;
            }
        }

        /// <summary>
        /// Если определенный ключ отсутствует, добавляет заданные ключ и значение. 
        /// Если ключ существует, обновляет его указанным значением.
        /// </summary>
        /// <param name="key1">
        /// Первый ключ.
        /// </param>
        /// <param name="key2">
        /// Второй ключ.
        /// </param>
        /// <param name="addValueFactory">
        /// Делегат фабрики, принимающий сжатый ключ и возвращающий добавляемое значение.
        /// </param>
        /// <param name="updateValueFactory">
        /// Делегат фабрики, принимающий сжатый ключ и возвращающий обновленное значение.
        /// </param>
        /// <returns>
        /// Добавленного или обновленное значение.
        /// </returns>
        public TValue AddOrUpdate(TKey1 key1, TKey2 key2, Func<TCompressedKey, TValue> addValueFactory, Func<TCompressedKey, TValue, TValue> updateValueFactory)
        {
            TCompressedKey compressedKey = _compressionFunc(key1, key2);
            TValue result = default(TValue);
            using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
            {
                if (_dictionary.TryGetValue(compressedKey, out result))
                {
                    result = updateValueFactory(compressedKey, result);
                    _dictionary[compressedKey] = result;
                    return result;
                }
            }

            using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
            {
                if (_dictionary.TryGetValue(compressedKey, out result))
                {
                    result = updateValueFactory(compressedKey, result);
                    _dictionary[compressedKey] = result;
                    return result;
                }

                result = addValueFactory(compressedKey);
                _dictionary.Add(compressedKey, result);
                return result;
            }
        }

        /// <summary>
        /// Пытается получить значение, связанное с указанными ключами.
        /// </summary>
        /// <param name="key1">
        /// Первый ключ.
        /// </param>
        /// <param name="key2">
        /// Второй ключ.
        /// </param>
        /// <param name="value">
        /// Найденное значение.
        /// </param>
        /// <returns>
        /// Результат поиска.
        /// </returns>
        public bool TryGetValue(TKey1 key1, TKey2 key2, out TValue value)
        {
            TCompressedKey compressedKey = _compressionFunc(key1, key2);
            using (CacheLock.ReaderLock readerLock = new CacheLock.ReaderLock(_lock))
            {
                return _dictionary.TryGetValue(compressedKey, out value);
            }
        }

        /// <summary>
        /// Пытается удалить и возвратить значение, связанное с указанными ключами.
        /// </summary>
        /// <param name="key1">
        /// Первый ключ.
        /// </param>
        /// <param name="key2">
        /// Второй ключ.
        /// </param>
        /// <param name="value">
        /// Найденное значение.
        /// </param>
        /// <returns>
        /// Результат поиска.
        /// </returns>
        public bool TryRemove(TKey1 key1, TKey2 key2, out TValue value)
        {
            TCompressedKey compressedKey = _compressionFunc(key1, key2);
            using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
            {
                if (_dictionary.TryGetValue(compressedKey, out value))
                {
                    _dictionary.Remove(compressedKey);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Производит замену объекта.
        /// </summary>
        /// <param name="oldValue">
        /// Старый объект.
        /// </param>
        /// <param name="newValue">
        /// Новый объект.
        /// </param>
        /// <param name="key1">
        /// Первый ключ из нового объекта.
        /// </param>
        /// <param name="key2">
        /// Второй ключ из нового объекта.
        /// </param>
        public void Replace(TValue oldValue, TValue newValue, Func<TValue, TKey1> key1, Func<TValue, TKey2> key2)
        {
            // Null values skip the key functions and use default(TCompressedKey); the old entry is
            // removed only when its key differs from the new one, so a same-key replace is just an
            // overwrite.
            TCompressedKey removeKey = oldValue != null ? this._compressionFunc(key1(oldValue), key2(oldValue)) : default(TCompressedKey);
            TCompressedKey addKey = newValue != null ? this._compressionFunc(key1(newValue), key2(newValue)) : default(TCompressedKey);
            // Removal and insertion run under separate locks, so other threads can briefly see
            // neither value.
            if (null != oldValue && removeKey.CompareTo(addKey) != 0)
            {
                using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
                {
                    if (_dictionary.ContainsKey(removeKey))
                    {
                        _dictionary.Remove(removeKey);
                    }
                }
            }
            if (null != newValue)
            {
                using (CacheLock.ReaderLock readerLock = new CacheLock.ReaderLock(_lock))
                {
                    if (_dictionary.ContainsKey(addKey))
                    {
                        _dictionary[addKey] = newValue;
                        return;
                    }
                }
                using (CacheLock.WriterLock writeLock = new CacheLock.WriterLock(_lock))
                {
                    if (_dictionary.ContainsKey(addKey))
                    {
                        _dictionary[addKey] = newValue;
                    }
                    else
                    {
                        _dictionary.Add(addKey, newValue);
                    }
                }
            }
        }
    }
}
