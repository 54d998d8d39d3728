/*
 * Relays script-entity traffic between the shared ConnectionManager and its consumer. Construction
 * subscribes to the script feed and attaches a handler that re-raises each batch as UpdatedEvent;
 * outgoing entities go out tagged as Core. Dispose must be called to undo both steps, or the
 * subscription and the singleton's handler stay alive.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;

namespace Core
{
    public class RealConnectionManagerForEntity: IConnectionManagerForEntity, IDisposable
    {
        public event Action<IEnumerable<IADSerializable>> UpdatedEvent;

        public RealConnectionManagerForEntity()
        {
            SubscriptionManager.Instance.SubscribeTorlafenScript();

            ConnectionManager.Instance.TorlafenScriptUpdate += Instance_TorlafenScriptUpdate;
        }

        /// <summary>
        /// Re-raises the batch unchanged, and skips it when nobody is listening so a null event is
        /// never invoked.
        /// </summary>
        private void Instance_TorlafenScriptUpdate(IEnumerable<IADSerializable> listOfEntities)
        {
            if(UpdatedEvent != null)
            {
                UpdatedEvent(listOfEntities);
            }
        }

        public bool SendPacket(EntityBase entity)
        {
            return ConnectionManager.Instance.SendPacket(entity, FrontEndType.Core);
        }

        public void Dispose()
        {
            SubscriptionManager.Instance.UnsubscribeTorlafenScript();

            ConnectionManager.Instance.TorlafenScriptUpdate -= Instance_TorlafenScriptUpdate;
        }
    }
}
