/*
 * Describes one field of a protocol message: its name, type, struct type name for struct fields,
 * size, and whether it is an array or nullable; ToString prints all of these.
 */
using System;

namespace SELRABEX.Common.DataStructures.Entities
{
    public sealed class ADField
    {
        public override string ToString()
        {
            return string.Format("{0} (Type: {1}[{2}], Size: {3}, IsArray: {4}, isNullable: {5})", Name, Type, StructTypeName, Size, Array, Nullable);
        }

        public string   Name            { get; set; }
        public AdFieldType Type         { get; set; }
        public string   StructTypeName  { get; set; }
        public bool     Array           { get; set; }
        public int      Size            { get; set; }
        public bool     Nullable        { get; set; }
    }
}
