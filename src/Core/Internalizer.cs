using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// Gives each distinct value a small int handle and turns handles back into values; handles
    /// start at 1 and stay for the life of the process.
    /// </summary>
    public class Internalizer<T>
    {
        private readonly Dictionary<T, int> _handles = new Dictionary<T, int>();
        private readonly List<T> _values = new List<T> { default(T) };

        public int this[T value]
        {
            get
            {
                lock (_values)
                {
                    int handle;
                    if (!_handles.TryGetValue(value, out handle))
                    {
                        handle = _values.Count;
                        _values.Add(value);
                        _handles[value] = handle;
                    }
                    return handle;
                }
            }
        }

        public T this[int handle]
        {
            get
            {
                lock (_values)
                    return handle > 0 && handle < _values.Count ? _values[handle] : default(T);
            }
        }
    }
}
