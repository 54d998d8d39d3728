/*
 * Holds per-instrument trading settings in a string-keyed dictionary and turns them into flat text
 * and back. Each instrument's six values become one space-separated string, and the dictionary
 * writes each entry as key, '|', that string, ';'. Deserialize undoes this by splitting on ';',
 * then '|', then spaces. Parse errors are logged instead of thrown, so a bad string leaves
 * whatever was read before the failure.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GUI
{
    [Serializable]
    public class InstrumentProperties
    {
        public int Lot;
        public int SlipPriceSteps;
        public int StopLossPriceSteps;
        public int TakeProfitPriceSteps;

        public double StopLossPercent;
        public double TakeProfitPercent;

        /// <summary>
        /// Percentages are written in invariant culture rounded to one decimal, so 2.75 comes back
        /// as 2.8 after a round trip.
        /// </summary>
        public string Serialize() => $"{Lot} {SlipPriceSteps} {StopLossPriceSteps} {TakeProfitPriceSteps}" +
            $" {StopLossPercent.ToString("n1", System.Globalization.CultureInfo.InvariantCulture)} {TakeProfitPercent.ToString("n1", System.Globalization.CultureInfo.InvariantCulture)}";

        public void Deserialize(string value)
        {
            try
            {
                // RemoveEmptyEntries tolerates repeated spaces; with fewer than six tokens the
                // indexing throws, and fields already assigned keep their new values.
                var values = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                Lot = int.Parse(values[0]);
                SlipPriceSteps = int.Parse(values[1]);
                StopLossPriceSteps = int.Parse(values[2]);
                TakeProfitPriceSteps = int.Parse(values[3]);

                StopLossPercent = double.Parse(values[4],System.Globalization.CultureInfo.InvariantCulture);
                TakeProfitPercent = double.Parse(values[5],System.Globalization.CultureInfo.InvariantCulture);
            }
            catch(Exception e)
            {

                SELRABEX.Common.Helpers.LogFileManager.AddError("InstrumentProperties.Deserialize error", e, "error");
            }
        }

    }

    [Serializable]
    public class InstrumentsProperties : Dictionary<string, InstrumentProperties>
    {        
        public string Serialize()
        {
            var result = new StringBuilder();

            foreach (var item in this)
            {
                result.Append(item.Key);
                result.Append("|");
                result.Append(item.Value.Serialize());
                result.Append(";");
            }

            return result.ToString();
        }

        /// <summary>
        /// On a miss this stores a new all-default entry, so changes made to the returned object
        /// stay in the dictionary.
        /// </summary>
        public InstrumentProperties GetOrCreate(string key)
        {
            if (this.ContainsKey(key))
            {
                return this[key];
            }
            else
            {
                var res = new InstrumentProperties();
                this[key] = res;
                return res;
            }
        }

        public void Deserialize(string value)
        {
            try
            {
                // If a later entry fails, entries parsed before it remain in the dictionary.
                this.Clear();

                var arrays = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in arrays)
                {

                    var values = item.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                    var key = values[0];
                    var entity = new InstrumentProperties();
                    // Errors in one entry's values are logged inside
                    // InstrumentProperties.Deserialize and do not stop the loop.
                    entity.Deserialize(values[1]);

                    // The indexer overwrites, so if a key appears twice the last one is kept.
                    this[key] = entity;
                }
            }
            catch(Exception e)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("InstrumentProperties.Deserialize error", e, "error");
            }
        }
    }
}
