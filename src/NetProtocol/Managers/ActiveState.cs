/*
 * Atomically tracks one active integer owner, with -1 meaning none: SetActive claims only an empty
 * slot, Remove clears only the current owner, and each success raises OnChanged.
 */
using System;
using System.Threading;

namespace NetProtocol.Managers
{
    public sealed class ActiveState
    {
        private int _value = -1;

        public bool SetActive(int value)
        {
            if (Interlocked.CompareExchange(ref _value, value, -1) == -1)
            {
                CallOnChanged(value);

                return true;
            }

            return false;
        }

        public bool Remove(int value)
        {
            if (Interlocked.CompareExchange(ref _value, -1, value) == value)
            {
                CallOnChanged(-1);

                return true;
            }

            return false;
        }

        public event Action<int> OnChanged;

        private void CallOnChanged(int value)
        {
            // Reading the event once stops a handler removal between the check and the call from
            // causing a null invocation.
            var action = OnChanged;
            if (action == null) return;
            action(value);
        }
    }
}
