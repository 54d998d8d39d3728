/*
 * Decides whether an account id, or the account behind a position, operation or order entity, may
 * be processed, using a configured allow-list when one is set and the known client accounts
 * otherwise. The entity overload reduces each supported type to its account id and defers to the
 * id overload.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core.Helpers
{
    internal static class AccountHelper
    {
        public static bool IsAccountAllowed(int accountId)
        {
            // Id zero passes before either list is consulted, so IsAccountAllowed(0) is true even
            // when AllowedAccount holds only other ids.
            if (accountId == 0)
                return true;

            // If AppConfig.Common.AllowedAccount is not empty, ids must be present in AppConfig
            if (!AppConfig.Common.AllowedAccount.IsEmpty())
                return AppConfig.Common.AllowedAccount.Contains(accountId);

            // Otherwise only accounts known in DataStorageShared.ClientAccounts are allowed.
            return DataStorageShared.ClientAccounts.ContainsKey(accountId);
        }

        public static bool IsAccountAllowed(IADSerializable entity)
        {
            // For each supported type, entities whose Operation is NoOper pass without any account
            // check.
            var positionEntity = entity as ClientSubAccPositionEntity;
            if (positionEntity != null)
                return positionEntity.Operation == Operation.NoOper || IsAccountAllowed(positionEntity.IdAccount);

            var operationEntity = entity as ClientOperationEntity;
            if (operationEntity != null)
                return operationEntity.Operation == Operation.NoOper || IsAccountAllowed(operationEntity.IdAccount);

            var order = entity as OrderEntity;
            if (order != null)
                return order.Operation == Operation.NoOper || IsAccountAllowed(order.IdAccount);

            // Any other entity type is rejected with an exception rather than a false result.
            throw new InvalidOperationException(string.Format("Entity type not supported: {0}", entity.TypeID));
        }
    }
}
