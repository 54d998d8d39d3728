/*
 * Struct that is both a one-item sequence and its own enumerator, so a single value can be passed
 * as an IEnumerable<T> without allocating a list. GetEnumerator returns a boxed copy of the
 * struct, so each enumeration starts from the struct's own state and leaves the original
 * untouched. A default instance yields nothing because moveNext is false.
 */
using System.Collections;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
    public struct SingleElementList<T> : IEnumerable<T>, IEnumerator<T>
    {
        private T current;
        private bool moveNext;

        public SingleElementList(T value)
        {
            current = value;
            moveNext = true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this;
        }

        public T Current
        {
            get { return current; }
        }

        public void Dispose()
        {}

        object IEnumerator.Current
        {
            get { return Current; }
        }

        /// <summary>
        /// The first call returns true with Current set; later calls return false until Reset.
        /// </summary>
        public bool MoveNext()
        {
            bool returnValue = moveNext;
            moveNext = false;
            return returnValue;
        }

        public void Reset()
        {
            moveNext = true;
        }

        public static implicit operator SingleElementList<T>(T value)
        {
            return new SingleElementList<T>(value);
        }
    }
}
