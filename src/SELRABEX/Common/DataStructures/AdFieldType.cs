/*
 * Field type codes held in a signed byte and numbered explicitly from 0 to 17, so moving a member
 * keeps its code; None is zero.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum AdFieldType : sbyte
    {

        None = 0,
        Int8 = 1,
        Int16 = 2,
        Int32 = 3,
        Int64 = 4,
        Uint8 = 5,
        Uint16 = 6,
        Uint32 = 7,
        Uint64 = 8,
        Datetime = 9,
        Double = 10,
        Char = 11,
        Boolean = 12,
        Variant = 13,
        String = 14,
        Bytearray = 15,
        Struct = 16,
        Entity = 17

    }

}
