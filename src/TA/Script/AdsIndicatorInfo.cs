/*
 * Holds the description of a script indicator (its name, input kind, parameters, nested
 * indicators, series and levels) and renders it as the source of a Prepare function. ToString
 * walks each list in turn and writes one call per entry, using GetColorName to turn series colors
 * into named constants where possible.
 */
namespace TA.Script
{
    using SELRABEX.Common.DataStructures;
    using Core.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;

    public class AdsIndicatorInfo
    {
        public AdsIndicatorInfo()
        {
            this.Parameters = new List<AdsFuncParameter>();
            this.Series = new List<AdsSeriesDefinition>();
            this.Indicators = new List<AdsIndicatorDefinition>();
            this.Levels = new List<AdsLevel>();
            this.InputType = 0;
            this.Name = "";
        }

        public string Name;
        public int InputType;
        public List<AdsFuncParameter> Parameters;
        public List<AdsSeriesDefinition> Series;
        public List<AdsIndicatorDefinition> Indicators;
        public List<AdsLevel> Levels;
        public bool PriceStudy;

        /// <summary>
        /// Searches KnownColor linearly for a non-system color with the same ARGB value and returns
        /// its name with true; when none matches, it returns the number as decimal text with false.
        /// </summary>
        static public bool GetColorName(int rgb, out string colorName)
        {
            foreach (KnownColor kc in Enum.GetValues(typeof(KnownColor)))
            {
                Color color = Color.FromKnownColor(kc);
                if (rgb == color.ToArgb() && !color.IsSystemColor)
                {
                    colorName = color.Name;
                    return true;
                }
            }
            colorName = rgb.ToString();

            return false;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("function Prepare()");
            sb.AppendLine("{");
            sb.AppendFormat("\tIndicatorName = \"{0}\";\n", this.Name);
            // Any input type other than Candles is written as a price input.
            sb.AppendFormat("\tInput = {0};\n", this.InputType == (int)DataPointsEnum.Candles ? "Inputs.Candle" : "Inputs.Price");
            // Lowercased so the script reads true or false.
            sb.AppendFormat("\tPriceStudy = {0};\n", this.PriceStudy.ToString().ToLower());
            foreach (var par in this.Parameters)
            {
                string ptype = "";
                // The parameter type is written as the text of its enum description attribute.
                var a = par.parType.GetEnumDescriptionAttribute();
                ptype = a.Text;
                sb.AppendFormat("\tAddParameter(\"{0}\", {1}, {2}, {3});//{4}\n", new object[] { par.parName, ptype, par.parValue, par.multiplier, par.Description });
            }


            foreach (var ind in this.Indicators)
            {
                string strParameters = "";
                foreach (AdsFuncParameter par in ind.IndicatorParameters)
                {
                    // Each value gets a leading semicolon, so parameters 14 and 2 give ;14;2.
                    strParameters += ";" + par.parValue.ToString();
                }
                sb.AppendFormat("\tAddIndicator(\"{0}\", \"{1}\", \"{2}\", \"{3}\");\n", ind.Alias, ind.Name, ind.Stream, strParameters);
            }

            foreach (var dr in this.Series)
            {
                // Visible series are written with drawing style and color; hidden ones are
                // declared by name only.
                if (dr.Visible)
                {
                    string drawing = "";
                    switch (dr.Drawing)
                    {
                        case (int)DrawAs.Line:
                            drawing = "DrawAs.Line";
                            break;
                        case (int)DrawAs.Histogram:
                            drawing = "DrawAs.Histogram";
                            break;
                        case (int)DrawAs.Lines:
                            drawing = "DrawAs.Lines";
                            break;
                        default:
                            break;
                    }

                    string color = dr.Color.ToString();
                    // Known colors become Color.Name; other colors stay as the numeric ARGB text
                    // that GetColorName returns.
                    if (GetColorName(dr.Color, out color))
                        color = "Color." + color;

                    sb.AppendFormat("\tAddSeries(\"{0}\", {1}, {2});\n", dr.Name, drawing, color);
                }
                else
                    sb.AppendFormat("\tAddSeries(\"{0}\");\n", dr.Name);
            }

            foreach (var lv in this.Levels)
            {
                sb.AppendFormat("\tAddLevel({0});\n", lv.Level);
            }

            sb.Append("}");

            return sb.ToString();
        }

    }
}
