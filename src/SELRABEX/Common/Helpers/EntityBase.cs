/*
 * Base for serializable entities that holds Version and Operation and passes equality and copying
 * to PackManager.Instance. ToString builds its text with a delegate from ConvertBuilder into a
 * StringBuilder kept per thread.
 */
using System;
using System.Text;
using NetProtocol.Delegates;
using NetProtocol.Managers;

namespace SELRABEX.Common.Helpers
{
    public abstract class EntityBase : IADSerializable
    {
        public long Version { get; set; }

        public Operation Operation { get; set; }

        protected virtual bool IsEqualsWithoutVersionInternal(object obj)
        {
            return PackManager.Instance.Equals(this, obj);
        }

        public void Copy(object item)
        {
            PackManager.Instance.Copy(this, item);
        }

        public bool IsEqualsWithoutVersion(object obj)
        {
            return IsEqualsWithoutVersionInternal(obj);
        }

        public virtual bool IsIDsEquals(object obj)
        {
            return false;
        }

        [ThreadStatic]
        static StringBuilder _stringBuilder;

        /// <summary>
        /// The callback given to ConvertBuilder replaces the field with the delegate it passes
        /// back.
        /// </summary>
        static Copy<object> _copy = ConvertBuilder<object>.Instance.GetCopy(copy => _copy = copy, null);
        static ToString<object> _toString = ConvertBuilder<object>.Instance.GetToString(toString => _toString = toString, null);

        public override string ToString()
        {
            return ToString(GetType());
        }

        public string ToString(Type type)
        {
            // ThreadStatic fields start null on each thread, so the builder is created on first
            // use there and cleared on later calls.
            if (_stringBuilder == null) _stringBuilder = new StringBuilder();
            else _stringBuilder.Clear();
            _toString(_stringBuilder, this, null);
            return _stringBuilder.ToString();
        }

        public virtual EntityType TypeID
        {
            get { return EntityType.EntityBase; }
        }

    }
}
