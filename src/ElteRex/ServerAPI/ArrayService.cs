using System;

namespace ElteRex.ServerAPI
{
    /// <summary>
    /// Manages services for array operations.
    /// </summary>
    public sealed class ArrayService
    {
        /// <summary>
        /// Increases array length, array values is not changed.
        /// </summary>
        /// <param name="array">Array to expand</param>
        /// <param name="newLength">New array length</param>
        /// <typeparam name="T">Any type.</typeparam>
        public static void Redim<T>(ref T[] array, int newLength)
        {
            // Length may differ from the current one; a shorter value truncates, so Redim(ref a,
            // 2) on a 5-item array keeps only the first 2 items.
            var newArray = new T[newLength];
            if (array != null)
            {
                // A null array is treated as empty, which lets callers grow from null without a
                // check.
                Array.Copy(array, newArray, Math.Min(newLength, array.Length));
            }
            array = newArray;
        }

        /// <summary>
        /// Deletes array items from start.
        /// </summary>
        /// <param name="array">Source array</param>
        /// <param name="length">Items to delete</param>
        /// <typeparam name="T">Any type.</typeparam>
        public static void Delete<T>(ref T[] array, int length)
        {
            // Throws if length exceeds array.Length; deleting 3 items from 10 leaves the last 7 at
            // index 0.
            var newArray = new T[array.Length - length];
            Array.Copy(array, length, newArray, 0, array.Length - length);
            array = newArray;
        }

        /// <summary>
        /// Concatinate arrays. Length should not exceed the array size.
        /// </summary>
        /// <param name="array1">Source/Destination array</param>
        /// <param name="array2">Added array</param>
        /// <param name="length">Added length</param>
        public static void Concatinate<T>(ref T[] array1, T[] array2, int length)
        {
            var array1Length = (array1 == null) ? 0 : array1.Length;
            Redim(ref array1, array1Length + length);
            // Copies from the start of array2 into the slot just past the old data, e.g. 4
            // existing items plus 3 added fill indexes 4 to 6.
            Array.Copy(array2, 0, array1, array1Length, length);
        }
    } // ArrayService
} // ElteRex.ServerAPI
