/*
 * Calls the given function the first time Value is read and returns the stored result after that.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    public struct LazyManager<T>
    {
        public LazyManager(Func<T> read)
            : this()
        {
            IsValueCreated = false;
            _read = read;
            _value = default(T);
        }

        public T Value
        {
            get
            {
                if (IsValueCreated == true)
                    return _value;
                // If _read throws, IsValueCreated stays false and the next read calls it again.
                _value = _read();
                IsValueCreated = true;
                return _value;
            }
        }

        public bool IsValueCreated { get; private set; }
        private readonly Func<T> _read;
        private T _value;
    }
}
