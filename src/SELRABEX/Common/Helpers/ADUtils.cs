/*
 * Static helpers with little shared state. They cover: per-pixel recoloring and alpha masking of
 * bitmaps; taking the directory part of a path and creating it, with error logging; building OS
 * and hardware description strings from Environment, WMI and Screen; rounding prices to a step and
 * validating order prices; and converting between RGB and an integer HLS model on a 0–240 scale,
 * which is used to derive lighter or darker gradient colors. Small formatting and drawing helpers
 * complete the set. The only dependencies between methods are these: IsInvalidPrices uses Round
 * and IsInvalidPrice, the gradient methods use the HLS pair, and GetIncrement uses GetDecimals.
 */
using SELRABEX.Common.DataStructures;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace SELRABEX.Common.Helpers
{
    public class ADUtils
    {
        #region Attributes & Properties

        public const int SystemIDNone = -1; // a series not (yet) drawn in a chart (GUI.AdSeries.SystemId)
        /// <summary>
        /// RGBMAX is the top of an 8-bit channel, HLSMAX is the full scale for H, L and S, and
        /// UNDEFINED is the hue reported for gray colors.
        /// </summary>
        const Int32 RGBMAX = 255;
        public const Int32 HLSMAX = 240;
        const Int32 UNDEFINED = 160;

        #endregion

        #region Methods (colors)

        /// <summary>
        /// Gives every pixel the new RGB but keeps its alpha, so a shape keeps its outline and edge
        /// smoothing in one flat color. The bitmap is changed in place.
        /// </summary>
        public static void OverrideColor(Bitmap bitmap, Color newColor)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    var oldColor = bitmap.GetPixel(x, y);
                    bitmap.SetPixel(x, y, Color.FromArgb(oldColor.A, newColor));
                }
            }
        }

        /// <summary>
        /// This overload takes its resolution from the given Graphics.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Graphics g)
        {
            return new Bitmap(width, height, g);
        }

        public static Bitmap CreateBitmap(int width, int height)
        {
            return new Bitmap(width, height);
        }

        /// <summary>
        /// Same result as OverrideColor, but written into a new bitmap and leaving the source
        /// untouched; the caller owns the returned Bitmap.
        /// </summary>
        public static Bitmap CopyWithOverriddenColor(Bitmap bitmap, Color newColor)
        {
            Bitmap res = CreateBitmap(bitmap.Width, bitmap.Height);
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    var oldColor = bitmap.GetPixel(x, y);
                    res.SetPixel(x, y, Color.FromArgb(oldColor.A, newColor));
                }
            }
            return res;
        }

        /// <summary>
        /// Subtracts the mask's alpha from the source's alpha, clamped at 0. For example, source
        /// 200 and mask 50 give 150, and a mask of 255 gives full transparency. The mask must be at
        /// least as large as the source, or GetPixel throws.
        /// </summary>
        public static void CutAlpha(Bitmap source, Bitmap mask)
        {
            for (int x = 0; x < source.Width; x++)
            {
                for (int y = 0; y < source.Height; y++)
                {
                    var colorSource = source.GetPixel(x, y);
                    var colorMask = mask.GetPixel(x, y);
                    var aplha = colorSource.A > colorMask.A ? (colorSource.A - colorMask.A) : 0;
                    source.SetPixel(x, y, Color.FromArgb(aplha, colorSource));
                }
            }
        }

        #endregion

        #region Methods (directory)

        public static string GetDirectoryPath(string fullPath)
        {
            // Backslash and this OS's separator both split; the result keeps a trailing separator,
            // and a path without one gives an empty string.
            var path = fullPath.Split('\\', Path.DirectorySeparatorChar);
            var directoryPath = ""; // Whole path to the file without file name and extension.
            // Drops the last segment. On Windows, "C:\Data\file.txt" splits into
            // ["C:","Data","file.txt"] and gives "C:\Data\".
            for (var f = 0; f < path.Length - 1; f++)
            {
                directoryPath += path[f] + Path.DirectorySeparatorChar;
            }

            return directoryPath;
        }

        /// <summary>
        /// Returns true when the directory already exists or was created, and false after logging
        /// when creation throws.
        /// </summary>
        public static bool CheckDirectory(string fullPath)
        {
            var directoryPath = GetDirectoryPath(fullPath);

            if (!Directory.Exists(directoryPath))
            {
                try
                {
                    Directory.CreateDirectory(directoryPath);
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("Cannot create directory " + directoryPath, ex, Constants.LogError);
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Methods (certificate, name, string)

        private static string GetOsName()
        {
            // Major*100+Minor gives one key per version, e.g. 6.1 becomes 601. Versions not listed
            // fall to the generic name, which ends in a space.
            switch (Environment.OSVersion.Version.Major * 100 + Environment.OSVersion.Version.Minor)
            {
                case 500:
                    return "Microsoft Windows 2000";
                case 501:
                    return "Microsoft Windows XP";
                case 502:
                    return "Microsoft Windows XP 64";
                case 600:
                    return "Microsoft Windows Vista";
                case 601:
                    return "Microsoft Windows 7";
                case 602:
                    return "Microsoft Windows 8";
                case 603:
                    return "Microsoft Windows 8.1";
                case 1000:
                    return "Microsoft Windows 10 ";
                default:
                    return "Microsoft Windows ";
            }
        }

        [SuppressMessage("ReSharper", "UseStringInterpolation")]
        public static string GetNewCertificateName()
        {
            var osName = GetOsName();
            string name;
            if (osName == null)
            {
                name = Environment.OSVersion.VersionString;
            }
            else
            {
                // The result reads "<os name> <service pack>, ver. <version>, <machine name>".
                name = string.Format("{0} {1}, ver. {2}", osName, Environment.OSVersion.ServicePack,
                    Environment.OSVersion.Version);
            }
            name += ", " + Environment.MachineName;
            return name;
        }

        [SuppressMessage("ReSharper", "UseStringInterpolation")]
        public static string GetSystemConfiguration()
        {
            // Each hardware section has its own try with an empty catch, so a failing WMI query or
            // screen read only drops that section.
            var systemInfo = string.Format("OS: {0}{1}", Environment.OSVersion.VersionString, Environment.NewLine);
            systemInfo += string.Format(".Net runtime version: {0}{1}", Environment.Version, Environment.NewLine);

            // CPU
            try
            {
                var mbs = new ManagementObjectSearcher("Select * from Win32_Processor");
                foreach (var item in mbs.Get())
                    systemInfo += $"Processor: {item["Name"]}{Environment.NewLine}";
            }
            catch
            { }

            // GPU
            try
            {
                var mbs = new ManagementObjectSearcher("Select * from Win32_VideoController");
                foreach (var item in mbs.Get())
                    systemInfo += $"VideoController: {item["Description"]}{Environment.NewLine}";
            }
            catch
            { }

            // Monitors
            try
            {
                for (var i = 0; i < Screen.AllScreens.Length; i++)
                {
                    systemInfo += $"Monitor {i + 1}: {Screen.AllScreens[i].Bounds.Width}x{Screen.AllScreens[i].Bounds.Height}x{Screen.AllScreens[i].BitsPerPixel}bits";
                    if (Screen.AllScreens[i].Primary)
                        systemInfo += " (primary)";
                    systemInfo += Environment.NewLine;
                }
            }
            catch
            { }

            // RAM
            try
            {
                var mbs = new ManagementObjectSearcher("Select * From Win32_ComputerSystem");
                foreach (var item in mbs.Get())
                {
                    var m = Convert.ToUInt64(((ManagementObject)item)["TotalPhysicalMemory"]);
                    // Bytes divided by 1048576 give whole mebibytes. This line gets no trailing
                    // newline.
                    systemInfo += $"Total Physical Memory: {m / 1048576} Mb";
                }
            }
            catch
            { }

            return systemInfo;
        }

        #endregion
        
        #region Methods (numbers)

        /// <summary>
        /// Decimals are counted from the step's fractional part: 0.25 becomes 2.5, then 0.5, then
        /// 5.0, then 0, so there are 2 decimals. For value 10.13, 10.13/0.25 = 40.52, which rounds
        /// to 41 and gives 10.25. Math.Round rounds midpoints to even by default. A zero step
        /// returns the value unchanged.
        /// </summary>
        public static double Round(double value, double priceStep)
        {
            if (priceStep != 0)
            {
                double d = priceStep - Math.Floor(priceStep);
                int decimals = 0;

                while (d > 0)
                {
                    decimals++;
                    d *= 10.0;
                    d -= Math.Floor(d);
                }

                // Capping at 15 keeps the digits argument inside the range Math.Round accepts.
                return Math.Round(Math.Round(value / priceStep) * priceStep, Math.Min(decimals, 15));
            }

            return value;
        }

        public static decimal Round(decimal value, double priceStep)
        {
            // Goes through double, so decimal precision beyond that of a double is lost.
            return (decimal)Round((double)value, priceStep);
        }

        public static bool IsInvalidPrice(double price)
        {
            // Both bounds are exclusive; NaN and both infinities count as invalid.
            return price <= -9.99999999999999e+11 || price >= 9.99999999999999e+11 || double.IsNaN(price);
        }

        private static string Base64(double value)
        {
            return Convert.ToBase64String(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Reports only the first failing field. Limit, stop and alternative prices must also lie
        /// on the step grid, meaning Round leaves them unchanged; the other fields get only the
        /// range check. The text gives the round-trip "R" form and the Base64 of the double's raw
        /// bytes, so exact bit patterns can be compared. errorText is null when the method returns
        /// false.
        /// </summary>
        public static bool IsInvalidPrices(ClientOrderEntity order, double priceStep, out string errorText)
        {
            if (IsInvalidPrice(order.LimitPrice) || Round(order.LimitPrice, priceStep) != order.LimitPrice)
            {
                errorText = $"LimitPrice: {order.LimitPrice:R}[{Base64(order.LimitPrice)}], PriceStep: {priceStep:R}.";
                return true;
            }

            if (IsInvalidPrice(order.StopPrice) || Round(order.StopPrice, priceStep) != order.StopPrice)
            {
                errorText = $"StopPrice: {order.StopPrice:R}[{Base64(order.StopPrice)}], PriceStep: {priceStep:R}.";
                return true;
            }

            if (IsInvalidPrice(order.LimitLevelAlternative) || Round(order.LimitLevelAlternative, priceStep) != order.LimitLevelAlternative)
            {
                errorText = $"LimitLevelAlternative: {order.LimitLevelAlternative:R}[{Base64(order.LimitLevelAlternative)}], PriceStep: {priceStep:R}.";
                return true;
            }

            if (IsInvalidPrice(order.RefundRate))
            {
                errorText = $"RefundRate: {order.RefundRate:R}[{Base64(order.RefundRate)}], PriceStep: {priceStep:R}.";
                return true;
            }

            if (IsInvalidPrice(order.SDiscount))
            {
                errorText = $"SDiscount: {order.SDiscount:R}[{Base64(order.SDiscount)}], PriceStep: {priceStep:R}.";
                return true;
            }

            if (IsInvalidPrice(order.LowerDiscount))
            {
                errorText = $"LowerDiscount: {order.LowerDiscount:R}[{Base64(order.LowerDiscount)}], PriceStep: {priceStep:R}.";
                return true;
            }

            if (IsInvalidPrice(order.LowerDiscount))
            {
                errorText = $"LowerDiscount: {order.LowerDiscount:R}[{Base64(order.LowerDiscount)}], PriceStep: {priceStep:R}.";
                return true;
            }

            if (IsInvalidPrice(order.UpperDiscount))
            {
                errorText = $"UpperDiscount: {order.UpperDiscount:R}[{Base64(order.UpperDiscount)}], PriceStep: {priceStep:R}.";
                return true;
            }

            if (IsInvalidPrice(order.Value))
            {
                errorText = $"Value: {order.Value:R}[{Base64(order.Value)}], PriceStep: {priceStep:R}.";
                return true;
            }

            errorText = null;
            return false;
        }

        public static int GetDecimals(double priceStep)
        {
            int decimals = 0;
            priceStep = Math.Round(priceStep, 8);
            // Multiplies by 10, rounding to 8 places each time to remove binary noise, until the
            // value equals its own truncation. For 0.05 that runs 0.5, then 5, giving 2.
            while ((int) (priceStep*10)/10 != priceStep)
            {
                if (Double.IsInfinity(priceStep))
                    return 0; // Необходимо для корректной обработки priceStep == 0
                priceStep = Math.Round(priceStep * 10, 8);
                decimals++;
            }
            return decimals;
        }

        public static decimal GetIncrement(double value)
        {
            int decimals = GetDecimals(value);
            // Turns the step's decimals into the smallest unit, e.g. 0.05 gives 2 decimals and
            // 0.01.
            return (decimal)(1/Math.Pow(10, decimals));
        }

        #endregion
        
        #region Methods (hue, color)

        /// <summary>
        /// Integer piecewise curve. Hue is wrapped once into 0–240. Below 40 it rises from n1 to
        /// n2, below 120 it holds n2, below 160 it falls back, and from 160 on it gives n1. Adding
        /// 20 rounds the division by 40.
        /// </summary>
        static int HueToRGB(int n1, int n2, int hue)
        {
            if (hue < 0)
                hue += HLSMAX;

            if (hue > HLSMAX)
                hue -= HLSMAX;

            if (hue < (HLSMAX / 6))
                return (n1 + (((n2 - n1) * hue + (HLSMAX / 12)) / (HLSMAX / 6)));
            if (hue < (HLSMAX / 2))
                return (n2);
            if (hue < ((HLSMAX * 2) / 3))
                return (n1 + (((n2 - n1) * (((HLSMAX * 2) / 3) - hue) + (HLSMAX / 12)) / (HLSMAX / 6)));
            return (n1);
        }

        public static void HLSFromColor(Color color, out float H, out float L, out float S)
        {
            byte Rdelta, Gdelta, Bdelta; /* intermediate value: % of spread from max */

            byte R = color.R;
            byte G = color.G;
            byte B = color.B;
            
            
            /* calculate lightness */
            var cMax = Math.Max(Math.Max(R, G), B);
            var cMin = Math.Min(Math.Min(R, G), B);
            // Integer arithmetic stored in floats. Pure red (255,0,0) gives L = 61455/510 = 120, S
            // = 61327/255 = 240, Gdelta = Bdelta = 40, Rdelta = 0, and so H = 0.
            L = (((cMax + cMin) * HLSMAX) + RGBMAX) / (2 * RGBMAX);

            if (cMax == cMin)            /* r=g=b --> achromatic case */
            {                               /* saturation */
                S = 0.0f;                     /* hue */
                H = UNDEFINED;
            }
            else                        /* chromatic case */
            {                        /* saturation */

                if (L <= HLSMAX / 2)
                {
                    S = (((cMax - cMin) * HLSMAX) + ((cMax + cMin) / 2)) / (cMax + cMin);
                }
                else
                {
                    S = (((cMax - cMin) * HLSMAX) + ((2 * RGBMAX - cMax - cMin) / 2)) / (2 * RGBMAX - cMax - cMin);
                }
                
                /* hue */
                Rdelta = (byte)(((cMax - R) * (HLSMAX / 6) + ((cMax - cMin) / 2)) / (cMax - cMin));
                Gdelta = (byte)(((cMax - G) * (HLSMAX / 6) + ((cMax - cMin) / 2)) / (cMax - cMin));
                Bdelta = (byte)(((cMax - B) * (HLSMAX / 6) + ((cMax - cMin) / 2)) / (cMax - cMin));

                if (R == cMax)
                    H = (Bdelta - Gdelta);
                else if (G == cMax)
                    H = (HLSMAX / 3) + Rdelta - Bdelta;
                else /* B == cMax */
                    H = ((2 * HLSMAX) / 3) + Gdelta - Rdelta;

                if (H < 0)
                    H += HLSMAX;
                if (H > HLSMAX)
                    H -= HLSMAX;
            }
        }

        public static Color HLStoColor(float hue, float lum, float sat)
        {
            int R, G, B; 

            // Lightness is capped at 240; saturation 0 gives a gray scaled back to 0–255.
            if (lum > HLSMAX) lum = HLSMAX;

            if (sat == 0)
            {               
                R = G = B = (int)(lum * RGBMAX / HLSMAX);
                return Color.FromArgb(R, G, B);
            }

            int Magic2,Magic1;

            if (lum <= HLSMAX / 2)
                Magic2 = (int)((lum * (HLSMAX + sat) + (HLSMAX / 2)) / HLSMAX);
            else
                Magic2 = (int)(lum + sat - ((lum * sat) + (HLSMAX / 2)) / HLSMAX);
                
            Magic1 = (int)(2 * lum - Magic2);

            R = (HueToRGB(Magic1, Magic2, (int)hue + (HLSMAX / 3)) * RGBMAX + (HLSMAX / 2)) / HLSMAX;
            G = (HueToRGB(Magic1, Magic2, (int) hue) * RGBMAX + (HLSMAX / 2)) / HLSMAX;
            B = (HueToRGB(Magic1, Magic2, (int)hue - (HLSMAX / 3)) * RGBMAX + (HLSMAX / 2)) / HLSMAX;

            if (R > RGBMAX) R = RGBMAX;
            if (G > RGBMAX) G = RGBMAX;
            if (B > RGBMAX) B = RGBMAX;

            return Color.FromArgb(R, G, B);
        }

        public static Color GetGradientColor(Color color)
        {
            float hue, lum, sat;
            HLSFromColor(color, out hue, out lum, out sat);

            
            // Если запрошена смена на большую светлоту - будет показательно это наличие
            // смены, но картинка формируемая будет в итоге нечитаема. Берем "среднее" между
            // удаленностью от базового цвета и белым.
            const int delta = 2;

            // Light colors (lum 180 or more) are darkened by 60, e.g. 200 becomes 140. Others move
            // halfway to white, e.g. 120 becomes 180.
            if (lum >= 180f)
            {
                return HLStoColor(hue, lum - 60, sat);
            }
            else
            {
                var middle = lum + (HLSMAX - lum) / delta;
                return HLStoColor(hue, middle, sat);
            }
        }

        /// <summary>
        /// Moves lightness by delta, darker at or above 180 and lighter below it; HLStoColor caps
        /// any overshoot past 240.
        /// </summary>
        public static Color GetGradientColor(Color color, int delta)
        {
            float hue, lum, sat;
            HLSFromColor(color, out hue, out lum, out sat);
            if (lum >= 180f)
            {
                return HLStoColor(hue, lum - delta, sat);
            }
            else
            {
                return HLStoColor(hue, lum + delta, sat);
            }
        }

        #endregion

        #region Methods (others)

        /// <summary>
        /// Any negative value takes the first branch and, through the second format section, is
        /// written in square brackets with one decimal. Otherwise 1234 gives "1.2K", 12345 "12K",
        /// 2500000 "2.5M" and 12000000 "12M", with culture group separators.
        /// </summary>
        public static string ToSmallString(double value)
        {
            if (value < 1000)
                return value.ToString("#;[#.0];");
            if (value < 9500)
                return (value / 1000.0).ToString("n1") + "K";
            if (value < 1000 * 1000)
                return (value / 1000.0).ToString("n0") + "K";
            if (value < 9500 * 1000)
                return (value / 1000000.0).ToString("n1") + "M";
            return (value / 1000000.0).ToString("n0") + "M";
        }

        public static string ToSmallString(long value)
        {
            if (value < 1000)
                return value.ToString("#;[#.0];");
            if (value < 9500)
                return (value / 1000.0).ToString("n1") + "K";
            // Long division truncates here, so 12999 gives "12K", where the double overload would
            // round to "13K".
            if (value < 1000 * 1000)
                return (value / 1000L).ToString("n0") + "K";
            if (value < 9500 * (long)1000)
                return (value / 1000000.0).ToString("n1") + "M";
            return (value / 1000000L).ToString("n0") + "M";
        }

        public static void DrawImage(Rectangle bounds, Image image, Graphics graphics)
        {
            // Centers the image at its natural size without scaling; a large image spills outside
            // the bounds.
            Rectangle imageBounds = new Rectangle((bounds.Left + bounds.Right) / 2 - image.Width / 2,
                (bounds.Top + bounds.Bottom) / 2 - image.Height / 2, image.Width, image.Height);
            graphics.DrawImage(image, imageBounds);
        }

        public static Color GetColor(Color background, Color color)
        {
            // Blends color over an opaque background by color's alpha, and the result is fully
            // opaque. White under red at alpha 128 gives R 255 and G = B = 127.
            Color result =
                Color.FromArgb((background.R * (255 - color.A) + color.R * color.A) / 255,
                               (background.G * (255 - color.A) + color.G * color.A) / 255,
                               (background.B * (255 - color.A) + color.B * color.A) / 255);

            return result;
        }

        public static int GetDecimalSize(double value)
        {
            // Formats with 20 decimals in the current culture and counts the fraction digits left
            // after trailing zeros are trimmed, e.g. 0.125 gives 3.
            var arr = value.ToString("n20").Split(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
            return arr.Count() > 1 ? arr[1].TrimEnd('0').Length : 0;
        }

        #endregion
    }
}
