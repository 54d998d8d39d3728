/*
 * Entity tagged HelloEntity that identifies a service by its type, its number and a zone string,
 * with no other payload.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{

    public class HelloEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.HelloEntity; }
        }

        public ServiceType ServiceType { get; set; }

        public int ServiceNumber { get; set; }

        public String ServiceTypeZone { get; set; }
    }
}
