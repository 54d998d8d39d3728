/*
 * Builds the query string for one analytics event. The constructor seeds fixed fields, a new GUID
 * event id and one timestamp that is used for both the dtm and stm fields. The chained Add methods
 * put plain key/value pairs into _parameters or JSON objects keyed by schema id into _contexts.
 * ToString escapes and joins the pairs, and when any context exists it wraps all contexts in an
 * envelope. That envelope is serialized to JSON, Base64-encoded and appended as cx, so every Add
 * call must come before ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Core.Services.TorlafenMetrica
{
    public class MetricaParameters
    {
        private const string CategoryKey = "se_ca";
        private const string ActionKey = "se_ac";
        private const string LabelKey = "se_la";
        private const string ApplicationIdKey = "aid";
        private const string VersionContextId = "iglu:com.snowplowanalytics.mobile/application";
        private const string MobileContextId = "iglu:com.snowplowanalytics.snowplow/mobile_context/jsonschema/1-0-1";
        private const string MainContextId = "iglu:com.snowplowanalytics.snowplow/contexts/jsonschema/1-0-1";
        private const string DimensionContextId = "iglu:com.taltato/custom_dimension/jsonschema/1-0-0";

        private readonly string _deviceId;
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so calling AddEvent, AddLabel, AddAppId or
        /// AddUserId a second time on the same instance throws ArgumentException.
        /// </summary>
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();
        /// <summary>
        /// Contexts are written through the indexer, so repeated AddVersion or AddOsInfo calls
        /// overwrite the earlier value instead of throwing.
        /// </summary>
        private readonly Dictionary<string, dynamic> _contexts = new Dictionary<string, dynamic>();

        public MetricaParameters(string deviceId)
        {
            _deviceId = deviceId;
            AddDefaultParameters();
        }

        private void AddDefaultParameters()
        {
            var timestamp = Utils.GetUnixDate(DateTime.UtcNow);
            _parameters.Add("e", "se");
            _parameters.Add("eid", Guid.NewGuid().ToString());
            _parameters.Add("dtm", timestamp);
            _parameters.Add("stm", timestamp);
            _parameters.Add("p", "app");
            _parameters.Add("duid", _deviceId);
        }

        public MetricaParameters AddUserPin(string pin)
        {
            // Stored under dimension key "18". A null or empty pin adds nothing.
            return AddDimension(18, pin);
        }

        public MetricaParameters AddAppId(string appId)
        {
            _parameters.Add(ApplicationIdKey, appId);
            return this;
        }

        public MetricaParameters AddUserId(string login)
        {
            _parameters.Add("uid", login);
            return this;
        }

        public MetricaParameters AddEvent(string category, string action)
        {
            _parameters.Add(CategoryKey, category);
            _parameters.Add(ActionKey, action);
            return this;
        }

        public MetricaParameters AddLabel(string label)
        {
            _parameters.Add(LabelKey, label);
            return this;
        }

        public MetricaParameters AddVersion(string version, string build)
        {
            // Serialized as a JSON object with the properties version and build.
            _contexts[VersionContextId] = new { version, build = build };
            return this;
        }

        public MetricaParameters AddOsInfo(string os, string osVersion)
        {
            _contexts[MobileContextId] = new { osType = os, osVersion = osVersion };
            return this;
        }

        public MetricaParameters AddDimension(int dimension, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            // The dimension dictionary is created only on the first non-empty value, so no empty
            // dimension context is ever emitted.
            if (!_contexts.ContainsKey(DimensionContextId))
            {
                _contexts.Add(DimensionContextId, new Dictionary<string, string>());
            }

            var valueContext = _contexts[DimensionContextId] as Dictionary<string, string>;
            // The indexer overwrites earlier values: AddDimension(18,"x") followed by
            // AddDimension(18,"y") leaves "18":"y".
            valueContext[dimension.ToString()] = value;

            return this;
        }

        public override string ToString()
        {
            // Keys and values are escaped, so a value "a b" becomes "a%20b". A null value, such as
            // one from AddUserId(null), makes Uri.EscapeDataString throw here.
            var withoutContextsPayload = string.Join("&", _parameters.Select(x => $"{Uri.EscapeDataString(x.Key)}={Uri.EscapeDataString(x.Value)}"));

            if (_contexts.Any())
            {
                // The envelope takes the form
                // {"schema":MainContextId,"data":[{"schema":id,"data":context},...]}, with one
                // entry for each stored context.
                var payload = new
                {
                    schema = MainContextId,
                    data = _contexts.Select(c => new {schema = c.Key, data = c.Value}).ToArray()
                };

                var json = JsonConvert.SerializeObject(payload);
                var jsonEncodedInBase64 = Utils.Base64EncodeString(json);
                // The Base64 text is escaped again because it can contain '+', '/' and '=', which
                // are not plain characters in a query value.
                withoutContextsPayload += $"&cx={Uri.EscapeDataString(jsonEncodedInBase64)}";
            }
            
            return withoutContextsPayload;
        }
    }
}
