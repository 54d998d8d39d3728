using System;

namespace Core.Helpers
{
    public static class ValueExtensions
    {
        /// <summary>
        /// Returns the value, or throws ArgumentNullException naming the argument when it is null.
        /// </summary>
        public static T NotNull<T>(this T value, string name) where T : class
        {
            if (value == null)
                throw new ArgumentNullException(name);
            return value;
        }

        /// <summary>
        /// True when the value is one of the given ones.
        /// </summary>
        public static bool IsIn<T>(this T value, params T[] values)
        {
            return Array.IndexOf(values, value) >= 0;
        }
    }
}
