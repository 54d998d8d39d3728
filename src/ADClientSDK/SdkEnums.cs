/*
 * SDK copies of the library's InitFlagType and Operation enums, which Convert maps by name, plus
 * delegate types for news and balance handlers.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace ADClientSDK
{
	public enum InitFlagType
	{
		None = 0,

		IsInit = 1,

		IsStartRecord = 2,

		IsAllChanged = 3
	}

	public enum Operation
	{
		Inserted = 0,

		Deleted = 1,

		Updated = 2,

		InitFinished = 3,

		DoNotSave = 128,
	}

	public delegate void OnNewsHandler(NewsEntity[] news);

	public delegate void OnBalanceChangedHandler(ClientSdkSubAccountBalance[] balances);
}
