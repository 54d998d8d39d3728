/*
 * Atomically holds at most one reference, with null meaning none: SetActive claims only an empty
 * slot, Remove clears only the held object, and neither reports success except through OnChanged.
 */
using System;
using System.Threading;

namespace NetProtocol.Managers
{
    public sealed class ActiveState<T> where T : class
    {
        private T _value;

        public void SetActive(T value)
        {
            if (Interlocked.CompareExchange(ref _value, value, default(T)) == null)
                CallOnChanged(value);
        }

        public void Remove(T value)
        {
            // The match is by reference identity, not Equals.
            if (Interlocked.CompareExchange(ref _value, default(T), value) == value)
                CallOnChanged(default(T));
        }

        public event Action<T> OnChanged;

        private void CallOnChanged(T value)
        {
            var action = OnChanged;
            if (action == null) return;
            action(value);
        }
    }
}
