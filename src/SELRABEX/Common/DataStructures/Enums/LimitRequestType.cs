/*
 * Kinds of limit request, stored in a signed byte.
 */
namespace SELRABEX.Common.DataStructures.Enums {
    public enum LimitRequestType : sbyte {
        /// <summary>
        /// Zero, so this is the default value.
        /// </summary>
        Unknown,
        Trade,
        Position,
        Money,
        Portfolio
    }
}
