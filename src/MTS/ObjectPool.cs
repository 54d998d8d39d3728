/*
 * Pools disposable objects for reuse and gives each pooled object its own copies of a shared time
 * list, OHLCV data and input map. GetObject hands out a pooled object, or builds a new one from
 * the template through the generator. PutObject runs the caller's reset action and returns the
 * object to a ConcurrentBag. GetTimesDataInputs builds the copies on the first request for an
 * object and returns the cached tuple after that. Clear releases the shared data and disposes the
 * objects still in the bag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using TA.Script;

namespace MTS
{
    public class ObjectPool<T> where T : IDisposable
    {
        private ConcurrentBag<T> _objects;

        private Func<T, T> _objectGenerator;
        private List<DateTime> times;
        private Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data;
        private Dictionary<string, AdsInput> inputs;
        /// <summary>
        /// Largest bag size seen so far, updated by PutObject.
        /// </summary>
        public int MaxPoolSize { get; private set; }

        private ConcurrentDictionary<T, Tuple<List<DateTime>, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>, Dictionary<string, AdsInput>>> allData = new ConcurrentDictionary<T, Tuple<List<DateTime>, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>, Dictionary<string, AdsInput>>>();

        public ObjectPool(Func<T, T> objectGenerator, List<DateTime> times, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data, Dictionary<string, AdsInput> inputs)
        {
            if (objectGenerator == null) throw new ArgumentNullException("objectGenerator");
            _objects = new ConcurrentBag<T>();
            _objectGenerator = objectGenerator;
            this.times = times;
            this.data = data;
            this.inputs = inputs;
        }

        public T GetObject(T template)
        {      
            T item;
            // The template is used only when the bag is empty.
            if (_objects.TryTake(out item)) return item;
            return _objectGenerator(template);
        }

        public Tuple<List<DateTime>, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>, Dictionary<string, AdsInput>> GetTimesDataInputs(T worker)
        {
            // Keyed by the object, so an object reused from the pool gets back the copies it was
            // first given.
            if (allData.ContainsKey(worker))
                return allData[worker];

            List<DateTime> oneTimes = new List<DateTime>(times);
            Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> oneOhlcvData = new Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>();
            foreach (string key in data.Keys)
            {
                 // Each inner dictionary is copied, but the OhlcvDataPointEntity values themselves
                 // are the same instances as in the shared data.
                 oneOhlcvData.Add(key, new Dictionary<long,OhlcvDataPointEntity>(data[key]));
            }          
            Dictionary<string, AdsInput> oneInputs = new Dictionary<string, AdsInput>(inputs);

            Tuple<List<DateTime>, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>, Dictionary<string, AdsInput>> result = new Tuple<List<DateTime>, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>, Dictionary<string, AdsInput>>(oneTimes, oneOhlcvData, oneInputs);
            allData.GetOrAdd(worker, result);
            return result;
        }

        public void Clear()
        {
            times = null;
            data = null;
            inputs = null;
            allData = null;
            // Only objects currently in the bag are disposed. Objects still handed out are not.
            while (!_objects.IsEmpty)
            {
                T item;
                _objects.TryTake(out item);
                item.Dispose();
            }
        }

        public void PutObject(T item, Action<T> clearAction)
        {
            // The object is reset before it becomes available to other callers.
            clearAction(item);
            _objects.Add(item);

            var count = _objects.Count;
            if (count > MaxPoolSize)
            {
                MaxPoolSize = count;
            }
        }
    }
}
