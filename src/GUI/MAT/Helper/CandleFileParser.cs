/*
 * Reads the whole file, drops blank lines and takes the separator and column layout from the first
 * line. Each later line is then turned into an OhlcvDataPointEntity keyed by its bar time. The
 * ticker, timeframe and price step are gathered along the way: the ticker from the first data
 * line, the timeframe from PER or else from the spacing of bars, and the price step from the most
 * decimals seen in any price.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SELRABEX.Common.DataStructures;

namespace GUI.MAT.Helper
{
    /// <summary>
    /// Читает текстовый файл свечей: строки «TICKER,PER,DATE,TIME,OPEN,HIGH,LOW,CLOSE,VOL»
    /// (разделитель — запятая, точка с запятой или табуляция; первая строка может быть заголовком
    /// вида &lt;TICKER&gt;,&lt;PER&gt;,...; дата yyyyMMdd, время HHmmss; период — минуты или D, W, M);
    /// свечи отдаются в candles по времени бара в секундах.
    /// </summary>
    public static class CandleFileParser
    {
        /// <summary>
        /// Used when the first line isn't a header, so a file without a header must keep exactly
        /// this column order.
        /// </summary>
        private static readonly string[] defaultColumns = { "TICKER", "PER", "DATE", "TIME", "OPEN", "HIGH", "LOW", "CLOSE", "VOL" };

        public static CandleFileParserResult Parse(string fileName, out Dictionary<long, OhlcvDataPointEntity> candles)
        {
            string[] lines = File.ReadAllLines(fileName).Where(l => !string.IsNullOrWhiteSpace(l)).ToArray();
            if (lines.Length == 0)
            {
                throw new InvalidDataException("Файл пуст.");
            }
            // Tab wins over semicolon, and semicolon over comma. A decimal comma in a semicolon
            // file is handled later by ParsePrice.
            char separator = lines[0].Contains('\t') ? '\t' : lines[0].Contains(';') ? ';' : ',';
            string[] columns = defaultColumns;
            int first = 0;
            // Read as A || (B && C): the line is a header if it has any '<', or if it has letters
            // and its last field doesn't start with a digit. A data line ending in a volume like
            // 1500 stays data even though its ticker has letters.
            if (lines[0].Contains('<') || lines[0].Any(char.IsLetter) && !char.IsDigit(lines[0].Split(separator).Last().Trim().FirstOrDefault()))
            {
                columns = lines[0].Split(separator).Select(c => c.Trim().Trim('<', '>').ToUpperInvariant()).ToArray();
                first = 1;
            }
            int ticker = Array.IndexOf(columns, "TICKER"), per = Array.IndexOf(columns, "PER"), date = Array.IndexOf(columns, "DATE"),
                time = Array.IndexOf(columns, "TIME"), open = Array.IndexOf(columns, "OPEN"), high = Array.IndexOf(columns, "HIGH"),
                low = Array.IndexOf(columns, "LOW"), close = Array.IndexOf(columns, "CLOSE"), vol = Array.IndexOf(columns, "VOL");
            if (date < 0 || open < 0 || high < 0 || low < 0 || close < 0)
            {
                throw new InvalidDataException("Нет столбцов даты и цен (DATE, OPEN, HIGH, LOW, CLOSE).");
            }

            string tickerValue = null;
            int timeframe = 0;
            int decimals = 0;
            candles = new Dictionary<long, OhlcvDataPointEntity>();
            for (int i = first; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(separator).Select(v => v.Trim()).ToArray();
                if (tickerValue == null && ticker >= 0)
                {
                    tickerValue = f[ticker];
                }
                // PER is parsed again on each later line while it still gives 0.
                if (timeframe == 0 && per >= 0)
                {
                    timeframe = ParsePeriod(f[per]);
                }
                DateTime barTime = DateTime.ParseExact(f[date], "yyyyMMdd", CultureInfo.InvariantCulture);
                if (time >= 0 && f[time].Length > 0)
                {
                    // Times may lose a leading zero, so 93000 is padded to 093000 and read as
                    // 9:30:00.
                    barTime = barTime.Add(TimeSpan.ParseExact(f[time].PadLeft(6, '0'), "hhmmss", CultureInfo.InvariantCulture));
                }
                // Volume is 0 when there is no VOL column or the line is too short for it. A
                // fractional volume is cut to a whole number.
                var candle = new OhlcvDataPointEntity
                {
                    DateTime = barTime,
                    Open = ParsePrice(f[open], ref decimals),
                    High = ParsePrice(f[high], ref decimals),
                    Low = ParsePrice(f[low], ref decimals),
                    Close = ParsePrice(f[close], ref decimals),
                    Volume = vol >= 0 && vol < f.Length ? (long)double.Parse(f[vol], CultureInfo.InvariantCulture) : 0
                };
                // A later line with the same bar time replaces the earlier candle.
                candles[DataPoint.SecondsFromDateTime(barTime)] = candle;
            }

            // Без столбца периода таймфрейм — наименьший шаг между барами.
            if (timeframe == 0 && candles.Count > 1)
            {
                long[] keys = candles.Keys.OrderBy(k => k).ToArray();
                // Sorted keys 0, 300 and 600 give a step of 300, so the timeframe is 5. Steps
                // under a minute are kept as negative seconds, so a 10-second step gives -10.
                long step = Enumerable.Range(1, keys.Length - 1).Select(k => keys[k] - keys[k - 1]).Where(d => d > 0).DefaultIfEmpty(60).Min();
                timeframe = step >= 60 ? (int)(step / 60) : -(int)step;
            }

            // Prices like 101.25 and 101.5 give 2 decimals and a PriceStep of 0.01. With no
            // decimal point anywhere the step is 1.
            return new CandleFileParserResult
            {
                Ticker = tickerValue ?? Path.GetFileNameWithoutExtension(fileName),
                Timeframe = timeframe,
                PriceStep = Math.Pow(10, -decimals)
            };
        }

        private static int ParsePeriod(string value)
        {
            switch (value.ToUpperInvariant())
            {
                case "D":
                    // Day, week and month are given in minutes: 1440, 7 × 1440 and 30 × 1440.
                    return 1440;
                case "W":
                    return 10080;
                case "M":
                    return 43200;
                default:
                    int minutes;
                    // Anything that isn't a whole number of minutes gives 0, so Parse keeps trying
                    // later lines or falls back to the bar spacing.
                    return int.TryParse(value, out minutes) ? minutes : 0;
            }
        }

        private static double ParsePrice(string value, ref int decimals)
        {
            value = value.Replace(',', '.');
            int point = value.IndexOf('.');
            if (point >= 0)
            {
                // Trailing zeros count as well, so 12.500 gives 3 decimals.
                decimals = Math.Max(decimals, value.Length - point - 1);
            }
            return double.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
