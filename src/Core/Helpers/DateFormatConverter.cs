/*
 * Json.NET IsoDateTimeConverter that reads and writes dates using the format string given to its
 * constructor.
 */
namespace Core.Helpers
{
    #region Using Directives

    using Newtonsoft.Json.Converters;

    #endregion

    public class DateFormatConverter : IsoDateTimeConverter
    {
        public DateFormatConverter(string format)
        {
            this.DateTimeFormat = format;
        }
    }
}
