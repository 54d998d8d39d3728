/*
 * Keeps one public static ListSafe of IQueue objects, shared across the whole process.
 */
using System.Collections.Concurrent;

namespace SELRABEX.Common.Helpers {
    public sealed class QueueManager {
        public static ListSafe<IQueue> QueuesList = new ListSafe<IQueue>();

        public static void AddQueue(IQueue q) {
        }

        public static void RemoveQueue(IQueue q) {
        }
    }
}
