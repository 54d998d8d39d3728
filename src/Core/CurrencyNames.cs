/*
 * Exposes the three currency codes as read-only strings, which CurrencyFormats uses as its
 * dictionary keys.
 */
using System;

namespace Core
{
    public static class CurrencyNames
    {
        public static String RUB { get { return "RUB"; } }
        public static String USD { get { return "USD"; } }
        public static String EUR { get { return "EUR"; } }
    }
}
