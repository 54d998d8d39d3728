namespace Core.Managers.MultiMarketAssetsManager
{
	/// <summary>
	/// Exchange names the multi-market service knows an asset's market by (MultiMarketAssetsLegacy).
	/// </summary>
	public enum ExchangeType
	{
		MICEX,
		SPBEX,
		ECL
	}
}
