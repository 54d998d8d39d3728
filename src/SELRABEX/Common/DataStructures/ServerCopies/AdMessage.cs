/*
 * Holds a message's id, name, mask, direction and list of fields, and renders the first four as
 * one line of text.
 */
using System.Collections.Generic;
using SELRABEX.Common.DataStructures.Entities;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
   public sealed class AdMessage
   {
       public EntityType Id { get; set; }
       public string Name { get; set; }
       public AdMessageMaskType Mask { get; set; }
       public ADMessageDirection Direction { get; set; }
       public override string ToString()
       {
           return string.Format("{0}({1}) - Mask: {2}, Direction: {3}.", Name, Id, Mask, Direction);
       }
       /// <summary>
       /// Readonly fixes which list instance is held, and it starts empty; callers add or remove
       /// fields on that same list.
       /// </summary>
       public readonly List<ADField> Fields = new List<ADField>();
   }
}
