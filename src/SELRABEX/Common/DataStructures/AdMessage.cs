/*
 * Describes one message kind by id, name, mask and direction, keeps its field list, and formats
 * the four values as one readable line.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AdMessage
    {
        public EntityType Id { get; set; }
        public String Name { get; set; }
        public AdMessageMaskType Mask { get; set; }
        public ADMessageDirection Direction { get; set; }

        public override string ToString()
        {
            return String.Format("{0}({1}) - Mask: {2}, Direction: {3}.", Name, Id, Mask, Direction);
        }

        /// <summary>
        /// Readonly fixes only the list reference; fields are added and removed in place.
        /// </summary>
        public readonly System.Collections.Generic.List<Entities.ADField> Fields = new System.Collections.Generic.List<Entities.ADField>();
    }
}
