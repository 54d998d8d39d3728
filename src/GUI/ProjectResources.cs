/*
 * Serves the GUI's captions, button texts, bitmaps and icons through static properties. String
 * properties go through ResourceManager, which creates one ProjectResourceManager on first use.
 * That manager looks names up in a fixed dictionary: for a name it doesn't hold, GetObject returns
 * a new blank bitmap and GetString returns null. Bitmap and icon properties skip the manager and
 * build a new image on every read, either fully transparent or with one coloured dot, so each
 * caller owns what it gets. Culture is passed along but never changes the result of a lookup.
 */
namespace GUI
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Resources;

    /// <summary>
    /// The terminal's resources: window captions and button texts, images and icons. The original
    /// image files are not in the repository, so every image and icon is a blank (transparent)
    /// placeholder of 16x16 pixels (the server lamps and the strategy library's compiled and open-code
    /// marks a dot of their colour); the strings are written out.
    /// </summary>
    internal class ProjectResources
    {
        /// <summary>
        /// Created on the first read of ResourceManager and kept for the life of the process. It is
        /// declared as the derived type so that the overrides below are the ones every string
        /// property reaches.
        /// </summary>
        private static ProjectResourceManager resourceManager;

        /// <summary>
        /// Every string property goes through this getter, so the first caption read creates the
        /// manager. The manager holds nothing of its own beyond the static Strings dictionary.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ProjectResourceManager();
                return resourceManager;
            }
        }

        /// <summary>
        /// Stays null unless set. The string properties pass it on, but both GetString overloads
        /// ignore the culture, so setting it leaves every text unchanged.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Strings by name; any other name is an image, given as a new blank bitmap on each call
        /// (callers recolour and dispose the images they get).
        /// </summary>
        private class ProjectResourceManager : ResourceManager
        {
            /// <summary>
            /// Keys must match the string property names below exactly, because each property
            /// passes its own name as the key. A key missing here makes its property return null.
            /// The dictionary is static and shared, and it is only read after it is built.
            /// </summary>
            internal static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
            {
                { "QueueFormCaption", "Стакан" },
                { "QuotesFormCaption", "Котировки" },
                { "DetailedQuoteFormCaption", "Детальная котировка" },
                { "IndexExFormCaption", "Индексы" },
                { "MarketTradesFormCaption", "Лента сделок" },
                { "NewsFormCaption", "Новости" },
                { "OrdersFormCaption", "Заявки" },
                { "OperationFormCaption", "Операции" },
                { "PositionsFormCaption", "Позиции" },
                { "OptionDeskFormCaption", "Опционная доска" },
                { "StrategiesFormCaption", "Стратегии" },
                { "StrategiesLibraryFormCaption", "Библиотека стратегий" },
                { "ReadyRobotsLibraryFormCaption", "Готовые роботы" },
                { "SignalsFormCaption", "Сигналы" },
                { "MTSReportCaption", "Отчёт о тестировании" },
                { "MTSOptimizationReportCaption", "Отчёт об оптимизации" },
                { "NewTabPage", "Новая страница" },
                { "StrategyProperties_InitProperties_AddToActive", "Добавить в активные" },
                { "StrategyProperties_InitProperties_Optimize", "Оптимизировать" },
                { "StrategyProperties_InitProperties_Save", "Сохранить" },
                { "StrategyProperties_InitProperties_Test", "Тестировать" },
            };

            /// <summary>
            /// Forwards to the two-argument overload, so both entry points resolve names the same
            /// way.
            /// </summary>
            public override object GetObject(string name)
            {
                return GetObject(name, null);
            }

            /// <summary>
            /// A name in Strings yields its text. Every other name yields a new 16x16 transparent
            /// bitmap rather than null, including null and misspelt string names. For example,
            /// GetObject("NewsFormCaption") returns the caption text, while GetObject("Anything")
            /// returns a bitmap.
            /// </summary>
            public override object GetObject(string name, CultureInfo culture)
            {
                string text;
                // The null check comes first because Dictionary.TryGetValue throws
                // ArgumentNullException on a null key.
                if (name != null && Strings.TryGetValue(name, out text))
                    return text;
                return BlankBitmap();
            }

            /// <summary>
            /// Same forwarding as GetObject, with the culture left null.
            /// </summary>
            public override string GetString(string name)
            {
                return GetString(name, null);
            }

            public override string GetString(string name, CultureInfo culture)
            {
                string text;
                // Unlike GetObject, an unknown or null name gives null here instead of an image.
                return name != null && Strings.TryGetValue(name, out text) ? text : null;
            }
        }

        /// <summary>
        /// Each call allocates a new 32-bit ARGB bitmap. The alpha channel is what lets
        /// Clear(Color.Transparent) make every pixel fully see-through. The Graphics is disposed
        /// before returning, but the bitmap passes to the caller, who must dispose it.
        /// </summary>
        private static Bitmap BlankBitmap()
        {
            var bitmap = new Bitmap(16, 16, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Color.Transparent);
            return bitmap;
        }

        /// <summary>The start bar's server lamps (and the library's marks): a dot of the state's colour.</summary>
        private static Bitmap LampBitmap(Color color)
        {
            // Starts from the transparent square, so everything outside the dot stays see-through.
            var bitmap = BlankBitmap();
            // Fills an 8x8 circle whose bounding box starts at (4,4), which centres it in the
            // 16x16 square with a 4-pixel transparent margin on every side. The brush and the
            // graphics are released before the bitmap is returned.
            using (var g = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(color))
                g.FillEllipse(brush, 4, 4, 8, 8);
            return bitmap;
        }

        /// <summary>
        /// A blank 16x16 icon, built as a 32-bit icon file in memory.
        /// </summary>
        private static Icon BlankIcon()
        {
            // The icon is written in the ICO file layout into a memory stream, and then Icon reads
            // it back from that stream.
            const int size = 16;
            // The colour mask holds 4 bytes per pixel, so 16*16*4 = 1024 bytes. The AND mask holds
            // one bit per pixel with each row padded to 4 bytes, so 16 rows * 4 bytes = 64 bytes.
            int xorBytes = size * size * 4, andBytes = size * 4;
            using (var stream = new MemoryStream())
            using (var w = new BinaryWriter(stream))
            {
                // ICONDIR header: reserved 0, type 1 (icon), and a count of one image.
                w.Write((short)0); w.Write((short)1); w.Write((short)1);
                // Directory entry: width 16, height 16, no palette, and a reserved byte of 0.
                w.Write((byte)size); w.Write((byte)size); w.Write((byte)0); w.Write((byte)0);
                // Rest of the entry: 1 colour plane and 32 bits per pixel. The image size is 40 +
                // 1024 + 64 = 1128 bytes. The image data starts at offset 22, which is the 6-byte
                // header plus the 16-byte entry.
                w.Write((short)1); w.Write((short)32); w.Write(40 + xorBytes + andBytes); w.Write(22);
                // BITMAPINFOHEADER: header size 40 and width 16. The height is 32 because icon
                // bitmaps count the colour mask and the AND mask together. Then 1 plane and 32
                // bits per pixel.
                w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)32);
                // No compression and a pixel data size of 1088 bytes. The resolution and palette
                // counts stay zero.
                w.Write(0); w.Write(xorBytes + andBytes); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
                // All-zero colour bytes give alpha 0, so every pixel is transparent.
                w.Write(new byte[xorBytes]);
                // An all-zero AND mask keeps every pixel part of the image, so the alpha channel
                // alone decides what shows.
                w.Write(new byte[andBytes]);
                // Flushes the writer's buffered bytes into the stream, then rewinds the stream so
                // that reading starts at the header.
                w.Flush();
                stream.Position = 0;
                return new Icon(stream);
            }
        }

        /// <summary>
        /// Each caption passes its own property name as the key. Renaming either the property or
        /// its key in Strings, without the other, makes the property return null.
        /// </summary>
        internal static string QueueFormCaption { get { return ResourceManager.GetString("QueueFormCaption", Culture); } }
        internal static string QuotesFormCaption { get { return ResourceManager.GetString("QuotesFormCaption", Culture); } }
        internal static string DetailedQuoteFormCaption { get { return ResourceManager.GetString("DetailedQuoteFormCaption", Culture); } }
        internal static string IndexExFormCaption { get { return ResourceManager.GetString("IndexExFormCaption", Culture); } }
        internal static string MarketTradesFormCaption { get { return ResourceManager.GetString("MarketTradesFormCaption", Culture); } }
        internal static string NewsFormCaption { get { return ResourceManager.GetString("NewsFormCaption", Culture); } }
        internal static string OrdersFormCaption { get { return ResourceManager.GetString("OrdersFormCaption", Culture); } }
        internal static string OperationFormCaption { get { return ResourceManager.GetString("OperationFormCaption", Culture); } }
        internal static string PositionsFormCaption { get { return ResourceManager.GetString("PositionsFormCaption", Culture); } }
        internal static string OptionDeskFormCaption { get { return ResourceManager.GetString("OptionDeskFormCaption", Culture); } }
        internal static string StrategiesFormCaption { get { return ResourceManager.GetString("StrategiesFormCaption", Culture); } }
        internal static string StrategiesLibraryFormCaption { get { return ResourceManager.GetString("StrategiesLibraryFormCaption", Culture); } }
        internal static string ReadyRobotsLibraryFormCaption { get { return ResourceManager.GetString("ReadyRobotsLibraryFormCaption", Culture); } }
        internal static string SignalsFormCaption { get { return ResourceManager.GetString("SignalsFormCaption", Culture); } }
        internal static string MTSReportCaption { get { return ResourceManager.GetString("MTSReportCaption", Culture); } }
        internal static string MTSOptimizationReportCaption { get { return ResourceManager.GetString("MTSOptimizationReportCaption", Culture); } }
        internal static string NewTabPage { get { return ResourceManager.GetString("NewTabPage", Culture); } }
        internal static string StrategyProperties_InitProperties_AddToActive { get { return ResourceManager.GetString("StrategyProperties_InitProperties_AddToActive", Culture); } }
        internal static string StrategyProperties_InitProperties_Optimize { get { return ResourceManager.GetString("StrategyProperties_InitProperties_Optimize", Culture); } }
        internal static string StrategyProperties_InitProperties_Save { get { return ResourceManager.GetString("StrategyProperties_InitProperties_Save", Culture); } }
        internal static string StrategyProperties_InitProperties_Test { get { return ResourceManager.GetString("StrategyProperties_InitProperties_Test", Culture); } }

        /// <summary>
        /// Every bitmap property builds a new transparent 16x16 bitmap on each read. Nothing is
        /// cached, so repeated reads give distinct objects, and each reader disposes its own.
        /// </summary>
        internal static Bitmap PlusList { get { return BlankBitmap(); } }
        internal static Bitmap align_right { get { return BlankBitmap(); } }
        internal static Bitmap align_left { get { return BlankBitmap(); } }
        internal static Bitmap align_center { get { return BlankBitmap(); } }
        /// <summary>
        /// The three lamps are the same dot drawn in red, gold and lime green.
        /// </summary>
        internal static Bitmap RedButton { get { return LampBitmap(Color.Red); } }
        internal static Bitmap YellowButton { get { return LampBitmap(Color.Gold); } }
        internal static Bitmap GreenButton { get { return LampBitmap(Color.LimeGreen); } }
        internal static Bitmap info_icon { get { return BlankBitmap(); } }
        internal static Bitmap SmallArrow { get { return BlankBitmap(); } }
        internal static Bitmap Restore { get { return BlankBitmap(); } }
        internal static Bitmap OpenInformation { get { return BlankBitmap(); } }
        internal static Bitmap LinkButtonRed { get { return BlankBitmap(); } }
        internal static Bitmap LinkButtonGreen { get { return BlankBitmap(); } }
        internal static Bitmap LinkButtonBlue { get { return BlankBitmap(); } }
        internal static Bitmap ButtonClose { get { return BlankBitmap(); } }
        internal static Bitmap star { get { return BlankBitmap(); } }
        internal static Bitmap red_ellipse { get { return BlankBitmap(); } }
        internal static Bitmap idea_btn { get { return BlankBitmap(); } }
        /// <summary>
        /// edUnlocked gets a silver dot and edAdd a lime green one, drawn the same way as the
        /// lamps.
        /// </summary>
        internal static Bitmap edUnlocked { get { return LampBitmap(Color.Silver); } }
        internal static Bitmap edAdd { get { return LampBitmap(Color.LimeGreen); } }
        internal static Bitmap circle_indicator_white { get { return BlankBitmap(); } }
        internal static Bitmap TypeLimit { get { return BlankBitmap(); } }
        internal static Bitmap ResetAxis { get { return BlankBitmap(); } }
        internal static Bitmap RemoveIt { get { return BlankBitmap(); } }
        internal static Bitmap Remove { get { return BlankBitmap(); } }
        internal static Bitmap PrivateOffice { get { return BlankBitmap(); } }
        internal static Bitmap OpenedWindows { get { return BlankBitmap(); } }
        internal static Bitmap OpenStatistics { get { return BlankBitmap(); } }
        internal static Bitmap OpenCertificates { get { return BlankBitmap(); } }
        internal static Bitmap OpenApplicationSettings { get { return BlankBitmap(); } }
        internal static Bitmap MessageGreen { get { return BlankBitmap(); } }
        internal static Bitmap MechanicTradingStrategies { get { return BlankBitmap(); } }
        internal static Bitmap Link2AccountButtonRed { get { return BlankBitmap(); } }
        internal static Bitmap Link2AccountButtonGreen { get { return BlankBitmap(); } }
        internal static Bitmap Link2AccountButtonBlue { get { return BlankBitmap(); } }
        internal static Bitmap KeyRedNew { get { return BlankBitmap(); } }
        internal static Bitmap Info { get { return BlankBitmap(); } }
        internal static Bitmap Icon_arrow_red_48_21 { get { return BlankBitmap(); } }
        internal static Bitmap DisconnectApplication { get { return BlankBitmap(); } }
        internal static Bitmap CreateNewWindow { get { return BlankBitmap(); } }
        internal static Bitmap CreateNewOrder { get { return BlankBitmap(); } }
        internal static Bitmap ConnectApplication { get { return BlankBitmap(); } }
        internal static Bitmap Configuration { get { return BlankBitmap(); } }
        internal static Bitmap Collapse { get { return BlankBitmap(); } }
        internal static Bitmap Close { get { return BlankBitmap(); } }
        internal static Bitmap ChatSupportIcon { get { return BlankBitmap(); } }
        internal static Bitmap ChatEmpty { get { return BlankBitmap(); } }
        internal static Bitmap ChartWindowReplace { get { return BlankBitmap(); } }
        internal static Bitmap ChartWindowNew { get { return BlankBitmap(); } }
        internal static Bitmap ChartWindowCancel { get { return BlankBitmap(); } }
        internal static Bitmap ChartWindowAdd { get { return BlankBitmap(); } }
        internal static Bitmap Chain { get { return BlankBitmap(); } }
        internal static Bitmap ButtonMinimize { get { return BlankBitmap(); } }
        internal static Bitmap ButtonAdd { get { return BlankBitmap(); } }
        internal static Bitmap Bell_Silent { get { return BlankBitmap(); } }
        internal static Bitmap Alert { get { return BlankBitmap(); } }

        /// <summary>
        /// Each read writes and parses a new icon file. Code that keeps an icon should hold the
        /// returned object rather than read the property again.
        /// </summary>
        internal static Icon CartIcon { get { return BlankIcon(); } }
        internal static Icon ChartIcon { get { return BlankIcon(); } }
        internal static Icon CurrencyDollarIcon { get { return BlankIcon(); } }
        internal static Icon GoOut { get { return BlankIcon(); } }
        internal static Icon QueueIcon { get { return BlankIcon(); } }
        internal static Icon TvIcon { get { return BlankIcon(); } }
    }
}
