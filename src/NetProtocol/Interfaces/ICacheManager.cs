namespace NetProtocol.Interfaces
{
	/// <summary>
	/// A pooled type: Free gives the instance back to its cache (emitted by BaseOperators.CreateType).
	/// </summary>
	public interface ICacheManager
	{
		void Free();
	}
}
