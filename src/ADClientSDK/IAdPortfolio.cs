/*
 * COM-visible dual interface for portfolio data: positions can be fetched all at once or filtered
 * by sub-account code, and three events push position, operation and balance changes.
 */
using System;
using System.Runtime.InteropServices;
using SELRABEX.Common.DataStructures;

namespace ADClientSDK
{
	[ComVisible(true), Guid("15B120CF-AE87-4D2F-8911-414D151E17B8"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAdPortfolio
	{

		ClientSubAccPositionEntity[] GetPositionsByCodeSubAccount(string codeSubAccount);

		ClientSubAccPositionEntity[] GetPositions();

		event Action<ClientSubAccPositionEntity[]> OnClientPositionsChanged;

		ClientOperationEntity[] GetClientOperations();

		event Action<ClientOperationEntity[]> OnClientOperations;

		event Action<ClientSdkSubAccountBalance[]> OnBalanceChanged;
	}
}
