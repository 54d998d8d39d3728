using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    /// <summary>
    /// The server's send limit for one command type on one front end: at most CountMaxDt sends in
    /// any msDt milliseconds, and none while a timeout the server asked for runs.
    /// </summary>
    public class CommandDelay
    {
        private readonly Queue<long> _sent = new Queue<long>();
        private readonly FrontEndConnection _connection;
        private long _blockedUntil;

        private CommandDelay(ClientRestrictions restrictions, FrontEndConnection connection)
        {
            Restrictions = restrictions;
            _connection = connection;
        }

        public static CommandDelay Get(ClientRestrictions restrictions, FrontEndConnection connection)
        {
            return new CommandDelay(restrictions, connection);
        }

        public ClientRestrictions Restrictions { get; set; }

        /// <summary>
        /// Counts the send and returns 1 when the limit allows it; 0 refuses it.
        /// </summary>
        public int CheckRestrictions(IADSerializable entity)
        {
            var now = RestrictionManager.Elapsed;
            lock (_sent)
            {
                if (now < _blockedUntil)
                    return 0;
                var restrictions = Restrictions;
                if (restrictions != null && restrictions.CountMaxDt > 0)
                {
                    while (_sent.Count > 0 && now - _sent.Peek() >= restrictions.msDt)
                        _sent.Dequeue();
                    if (_sent.Count >= restrictions.CountMaxDt)
                        return 0;
                }
                _sent.Enqueue(now);
                return 1;
            }
        }

        /// <summary>
        /// Refuses every send for the next milliseconds.
        /// </summary>
        public void SetTimeout(int milliseconds)
        {
            lock (_sent)
                _blockedUntil = RestrictionManager.Elapsed + milliseconds;
        }
    }
}
