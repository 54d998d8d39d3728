using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Фабрика клиентских сущностей с поддержкой SDK
    /// </summary>
    public sealed class ClientADFactoryWithSDK : BaseADFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientADFactoryWithSDK"/> class.
        /// </summary>
        public ClientADFactoryWithSDK() : base(new ClientADFactory())
        {
        }

        /// <summary>
        /// Возвращает список типов родительской фабрики
        /// </summary>
        public override List<Type> GetTypes()
        {
            // This factory adds no types of its own to the list, so the list is exactly the one
            // from ClientADFactory.
            return parentFactory.GetTypes();
        }

        /// <summary>
        /// Создает сущность по ее типу
        /// </summary>
        public override IADSerializable Create(EntityType type)
        {
            try
            {
                // The same numeric code is read as a ClientEntityType. SDK codes are matched
                // first, and every other value goes on to ClientADFactory unchanged.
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
                // The finally block records the requested type on every path, even when the parent
                // throws, so prevEntityType always holds the last code that was requested.
                prevEntityType = type;
            }
        }
    }
}
