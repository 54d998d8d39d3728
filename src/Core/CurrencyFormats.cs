/*
 * Formats decimal amounts as currency text for three currency codes, each tied to one culture that
 * the static constructor builds once and FormatValue then reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Core
{
    public static class CurrencyFormats
    {
        private static readonly Dictionary<string, CultureInfo> cultures;

        static CurrencyFormats()
        {
            cultures = new Dictionary<string, CultureInfo>
            {
                {CurrencyNames.RUB, new CultureInfo("ru-RU")},
                {CurrencyNames.USD, new CultureInfo("en-US")},
                {CurrencyNames.EUR, new CultureInfo("de-DE")}
            };
            // Используем запятую как разделитель при отображении валютного курса
            cultures[CurrencyNames.USD].NumberFormat.CurrencyDecimalSeparator = ",";
        }

        public static string FormatValue(string name, decimal value)
        {
            CultureInfo culture;
            // TryGetValue leaves culture null for an unknown code, so the next line returns "N/A"
            // instead of formatting.
            cultures.TryGetValue(name, out culture);
            if (culture == null) return "N/A";
            // C2 rounds to two decimal places, so 5.678 in RUB gives "5,68" followed by the ruble
            // sign.
            return  String.Format(culture, "{0:C2}", value);
        }
    }
}
