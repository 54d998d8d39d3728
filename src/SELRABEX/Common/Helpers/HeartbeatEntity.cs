/*
 * Heartbeat message with a send time stored as a DateTime and receive and reply times stored as
 * longs. Instances are pooled through one shared cache built with 1000.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    public class HeartbeatEntity : EntityBase
    {
        public override EntityType TypeID { get { return EntityType.HeartbeatEntity; } }

        public DateTime SendTime { get; set; }
        public long ReceiveTime { get; set; }
        /// <summary>
        ///  Время отправки ответа сервера.
        /// </summary>
        public long ReplyTime { get; set; }


        private static readonly NetProtocol.Managers.CacheManager<HeartbeatEntity> CacheManager = new NetProtocol.Managers.CacheManager<HeartbeatEntity>(1000);

        /// <summary>
        /// Instances are taken from the cache, not built directly.
        /// </summary>
        public static HeartbeatEntity New()
        {
            return CacheManager.New();
        }

        /// <summary>
        /// The finalizer passes true to the cache's Free, while the explicit Free below passes
        /// false.
        /// </summary>
        ~HeartbeatEntity()
        {
            CacheManager.Free(this, true);
        }

        public void Free()
        {
            CacheManager.Free(this, false);
        }
    }
}
