/*
 * Creates the providers that make up the archive chain, with each caller choosing what to wrap.
 * The connection and logger factories are settable properties with defaults, and they are read on
 * every create call, so replacing them affects only providers made afterwards.
 */
namespace Core.Archive
{
  public class ArchiveDataProviderFactory : IArchiveDataProviderFactory
  {
    public IArchiveServerConnectionFactory ConnectionFactory { get; set; } = new ArchiveServerConnectionFactory();

    public ILoggerFactory LoggerFactory { get; set; } = new LoggerFactory();

    public IArchiveDataProvider CreateServerDataProvider()
    {
      // Every call creates a new server connection and a new logger.
      return new ServerDataProvider(ConnectionFactory.CreateArchiveServerConnection(), LoggerFactory.CreateLogger());
    }

    public IArchiveDataProvider CreateCachingDataProvider(IArchiveDataProvider provider)
    {
      return new CachingRequestProvider(provider);
    }

    public IArchiveDataProvider CreateTransformingDataProvider(IArchiveDataProvider provider)
    {
      return new TransformingDataProvider(provider, LoggerFactory.CreateLogger());
    }
  }
}
