namespace MTS
{
	using TA;
	
	using ADUtils;
	using ADir.DataCollections;
	using Dv.Helpers;

	/// <summary>
	/// Has no members.
	/// </summary>
	internal class MTSProperties
	{
	}
}
