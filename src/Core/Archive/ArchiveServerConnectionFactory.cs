/*
 * Hands out archive connections, always the shared one registered for the global DataAggregator
 * instance.
 */
using Core.DataAggregation;

namespace Core.Archive
{
    internal class ArchiveServerConnectionFactory : IArchiveServerConnectionFactory
    {
        public IArchiveServerConnection CreateArchiveServerConnection()
        {
            return LegacyArchiveServerConnection.GetOrCreateConnection(DataAggregator.Instance);
        }
    }
}
