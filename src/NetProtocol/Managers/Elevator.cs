using System;

namespace NetProtocol.Managers
{
    /// <summary>
    /// Batches entities into one shared buffer: the first write sends at once, and later writes
    /// pile up until the handler calls OnFinished.
    /// </summary>
    public sealed class Elevator
    {
        #region Declarations

        /// <summary>
        /// The size check in Write rejects any entity that would push the end position past this
        /// many bytes.
        /// </summary>
        private const int BufferSize = 131070;
        private bool _sending;
        private readonly object _syncObject = new object();
        private readonly byte[] _buffer = new byte[BufferSize];
        private int _entityCount;
        private int _position;

        #endregion

        #region Events

        public event Action<int, int, byte[]> OnSend;

        #endregion

        #region Methods

        private void SendCurrentBuffer()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler if a subscriber detaches between them.
            var onSend = OnSend;
            var entityCount = _entityCount;
            var position = _position;

            // The counters are cleared before the handler runs, so an OnFinished called from the
            // handler finds nothing pending. The handler gets the live buffer, so it must use or
            // copy the first position bytes before returning.
            _entityCount = 0;
            _position = 0;
            if(onSend != null)
                onSend(entityCount, position, _buffer);
        }

        public void Write(Delegates.Write<object> write, Type type, object entity, int entitySize)
        {
            lock(_syncObject)
            {
                // entitySize is the caller's upper bound; a write that exceeds it is not caught
                // here.
                if(_position + entitySize > BufferSize)
                    throw new Exception("Small buffer size");

                _entityCount++;

                write(entity, _buffer, ref _position, type);

                // While a send is in progress, the entity stays in the buffer and goes out with a
                // later send.
                if(_sending)
                    return;

                _sending = true;

                SendCurrentBuffer();
            }
        }

        public void OnFinished()
        {
            lock(_syncObject)
            {
                // When entities are pending, they are sent here and the send stays in progress
                // until the handler calls OnFinished again.
                if(_entityCount != 0)
                    SendCurrentBuffer();
                else
                    _sending = false;
            }
        }

        #endregion
    }
}
