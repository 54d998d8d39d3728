/*
 * Outermost factory: it wraps a new ClientADFactory and adds four SDK entity classes to Create
 * only. Everything else, GetTypes included, is passed to that ClientADFactory.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    public sealed class ClientADFactoryWithSDK : BaseADFactory
    {
        public ClientADFactoryWithSDK()
            : base(new ClientADFactory()) { }

        /// <summary>
        /// The SDK classes are not added, so this list is the one ClientADFactory builds.
        /// </summary>
        public override List<Type> GetTypes()
        {
            return parentFactory.GetTypes();
        }

        public override IADSerializable Create(EntityType type)
        {
            try
            {
                // An enum-to-enum cast only reinterprets the number and does not throw, so every
                // EntityType reaches the switch. Values without a case go to the ClientADFactory
                // unchanged.
                var clientType = (ClientEntityType)type;
                switch (clientType)
                {
                    case ClientEntityType.ClientSdkRequestEntity:
                        return new ClientSdkRequestEntity();
                    case ClientEntityType.ClientSdkAnswerEntity:
                        return new ClientSdkAnswerEntity();
                    case ClientEntityType.ClientSubAccountBalance:
                        return new ClientSdkSubAccountBalance();
                    case ClientEntityType.ConnectionStatusEntity:
                        return new ConnectionStatusEntity();
                    default:
                        return parentFactory.Create(type);
                }
            }
            finally
            {
                // Runs after a return and also when the parent throws, so prevEntityType holds the
                // last type requested here.
                prevEntityType = type;
            }
        }
    }
}
