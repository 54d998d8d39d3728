/*
 * Times a Dictionary wrapped in a ReaderWriterLock, using it through the IDictionary interface.
 * Fill adds keys 0..testCount-1, Read enumerates the keys and Search looks each key up. These
 * steps use only the wrapper's Add(key, value), its indexer getter and Keys. They must run in this
 * order, because Search expects every key that Fill stored. Start builds the wrapper with capacity
 * testCount and appends the message of any exception instead of the remaining results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace NetProtocol.Testing
{

    public class TestReaderWriterLockDictionary
    {
        public static void Start(int testCount, StringBuilder stringBuilder)
        {
            try
            {
                var dictionaryLock = new DictionaryLock<Int32, Int32>(testCount);
                Fill(testCount, dictionaryLock, stringBuilder);
                Read(testCount, dictionaryLock, stringBuilder);
                Search(testCount, dictionaryLock, stringBuilder);
                stringBuilder.AppendLine();
            }
            catch (Exception exception)
            {
                stringBuilder.AppendFormat("{0}", exception.Message);
            }
        }

        /// <summary>
        /// Each Add is an interface call plus a writer-lock acquire and release. A duplicate key
        /// would make the inner Dictionary throw ArgumentException, which Start catches.
        /// </summary>
        private static void Fill(int testCount, IDictionary<Int32, Int32> dictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            for (var i = 0; i < testCount; i++)
            {
                dictionary.Add(i, i);
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("DictionaryLock Fill int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Read(int testCount, IDictionary<Int32, Int32> dictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            // sum is never printed; only the enumeration time is reported.
            var sum = 0;
            foreach (var key in dictionary.Keys)
            {
                sum += key;
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("DictionaryLock Read int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        private static void Search(int testCount, IDictionary<Int32, Int32> dictionary, StringBuilder stringBuilder)
        {
            var stopwatch = Stopwatch.StartNew();
            var value = 0;
            for (var i = 0; i < testCount; i++)
            {
                // Each lookup takes and releases a reader lock. A missing key throws
                // KeyNotFoundException from the inner Dictionary.
                value += dictionary[i];
            }
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("DictionaryLock Search int[{0}] {1} ms.", testCount, stopwatch.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// IDictionary wrapper over a private Dictionary: Add inserts under the writer lock and the
        /// indexer getter reads under the reader lock.
        /// </summary>
        private class DictionaryLock<TKey, TValue> : IDictionary<TKey, TValue>
        {
            private readonly Dictionary<TKey, TValue> _dictionary;
            /// <summary>
            /// ReaderWriterLock admits several readers or one writer at a time. Both acquire calls
            /// below pass a timeout of 0, so they do not wait: they throw ApplicationException if
            /// the lock cannot be granted at once.
            /// </summary>
            private readonly ReaderWriterLock _readerWriterLock = new ReaderWriterLock();

            public DictionaryLock(int capacity)
            {
                // Presizing to testCount lets Fill insert every key without the inner Dictionary
                // having to grow.
                _dictionary = new Dictionary<TKey, TValue>(capacity);
            }

            public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
            {
                throw new System.NotImplementedException();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Add(KeyValuePair<TKey, TValue> item)
            {
                throw new System.NotImplementedException();
            }

            public void Clear()
            {
                throw new System.NotImplementedException();
            }

            public bool Contains(KeyValuePair<TKey, TValue> item)
            {
                throw new System.NotImplementedException();
            }

            public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
            {
                throw new System.NotImplementedException();
            }

            public bool Remove(KeyValuePair<TKey, TValue> item)
            {
                throw new System.NotImplementedException();
            }

            public int Count { get; private set; }

            public bool IsReadOnly { get; private set; }

            public bool ContainsKey(TKey key)
            {
                throw new System.NotImplementedException();
            }

            public void Add(TKey key, TValue value)
            {
                // The writer lock is held only around the insert. ReleaseLock frees it no matter
                // how many times it was acquired.
                _readerWriterLock.AcquireWriterLock(0);
                _dictionary.Add(key, value);
                _readerWriterLock.ReleaseLock();
            }

            public bool Remove(TKey key)
            {
                throw new System.NotImplementedException();
            }

            public bool TryGetValue(TKey key, out TValue value)
            {
                throw new System.NotImplementedException();
            }

            public TValue this[TKey key]
            {
                get
                {
                    // The lookup runs under the reader lock, which other readers can hold at the
                    // same time.
                    _readerWriterLock.AcquireReaderLock(0);
                    var value = _dictionary[key];
                    _readerWriterLock.ReleaseReaderLock();
                    return value;
                }
                set { throw new System.NotImplementedException(); }
            }

            public ICollection<TKey> Keys
            {
                // Returns the inner Dictionary's key collection directly, without taking either
                // lock.
                get { return _dictionary.Keys; }
            }

            public ICollection<TValue> Values { get; private set; }
        }
    }
}
