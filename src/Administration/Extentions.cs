/*
 * Helpers used by the admin client, sharing no state. One reads the EnumDescriptionAttribute off
 * an AdminCommands value, whose Text AdminCommand.GetUri uses as the last path segment. Two append
 * name=value pairs to a UriBuilder query. Another turns a System.Web HttpCookie into a System.Net
 * Cookie so it can go into a CookieContainer. The last two wrap WebRequest's Begin/End pairs as
 * Tasks.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.DataStructures.Admin;
using Core.Admin;

namespace Administration
{
    public static class Extentions
    {
        public static EnumDescriptionAttribute GetDescription(this AdminCommands command)
        {
            var type = command.GetType();
            // GetMember looks up the enum field by the value's name; a value with no named field,
            // such as a combined or out-of-range number, gives an empty array and so null.
            var memInfo = type.GetMember(command.ToString());
            if (memInfo.Length <= 0) return null;
            // Only attributes declared directly on the field count (inherit false); if there are
            // several, the first is taken.
            var attributes = memInfo[0].GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
            return attributes.Length > 0 ? (EnumDescriptionAttribute)attributes[0] : null;
        }

        public static void AddParameter(this UriBuilder builder, string name, string value)
        {
            if (!String.IsNullOrEmpty(builder.Query))
            {
                // Query's getter returns the text with its leading '?', and the setter adds one
                // back, so Substring(1) keeps the '?' from doubling: "?a=1" plus ("b", "2")
                // becomes "a=1&b=2".
                builder.Query = builder.Query.Substring(1) + "&" + name + "=" + value;
            }
            else
            {
                builder.Query = name + "=" + value;
            }
        }

        public static void AddParameter(this UriBuilder builder, UriParameter parameter)
        {
            if (!String.IsNullOrEmpty(builder.Query))
            {
                // The pair's text comes from UriParameter's own ToString.
                builder.Query = builder.Query.Substring(1) + "&" + parameter;
            }
            else
            {
                builder.Query = parameter.ToString();
            }
        }

        public static Cookie ToNetCookie(this HttpCookie httpCookie)
        {
            var cookie = new Cookie(httpCookie.Name, httpCookie.Value) { Domain = httpCookie.Domain };
            // The expiry is always one day from local now; the HttpCookie's own Expires is not
            // carried over, though Domain is.
            cookie.Expires = DateTime.Now.AddDays(1);
            return cookie;
        }

        public static Task<Stream> GetRequestStreamAsync(this WebRequest request)
        {
            // FromAsync adapts the Begin/End pair to a Task, passing no state object.
            return Task.Factory.FromAsync(
                request.BeginGetRequestStream,
                request.EndGetRequestStream,
                null);
        }

        public static Task<WebResponse> GetResponseAsync(this WebRequest request)
        {
            return Task.Factory.FromAsync(
                request.BeginGetResponse,
                request.EndGetResponse,
                null);
        }
    }
}
