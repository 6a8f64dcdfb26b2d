// Stand-in for the GameSparks SDK (local backend), written from the game's callers: the data bag and the sign-in flag.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameSparks.Core
{
    /// <summary>
    /// A JSON-like object: values are strings, bools, numbers (long/double as parsed, or whatever
    /// a caller added), nested GSData and lists (List&lt;object&gt;). Getters answer null when absent.
    /// </summary>
    public class GSData
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public GSData() : this(new Dictionary<string, object>()) { }

        internal GSData(IDictionary<string, object> data) { BaseData = data; }

        public IDictionary<string, object> BaseData { get; private set; }

        public bool ContainsKey(string key) { return BaseData.ContainsKey(key); }

        object Get(string key)
        {
            object value;
            return BaseData.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key) { object v = Get(key); return v == null ? null : Convert.ToString(v, Inv); }
        public int? GetInt(string key) { object v = Get(key); return v == null ? (int?)null : Convert.ToInt32(v, Inv); }
        public long? GetLong(string key) { object v = Get(key); return v == null ? (long?)null : Convert.ToInt64(v, Inv); }
        public float? GetFloat(string key) { object v = Get(key); return v == null ? (float?)null : Convert.ToSingle(v, Inv); }
        public bool? GetBoolean(string key) { object v = Get(key); return v == null ? (bool?)null : Convert.ToBoolean(v, Inv); }
        public GSData GetGSData(string key) { return Get(key) as GSData; }

        public List<GSData> GetGSDataList(string key)
        {
            var list = Get(key) as IEnumerable<object>;
            return list == null ? null : list.Select(x => x as GSData).ToList();
        }

        public List<string> GetStringList(string key)
        {
            var list = Get(key) as IEnumerable<object>;
            return list == null ? null : list.Select(x => Convert.ToString(x, Inv)).ToList();
        }

        public List<int> GetIntList(string key)
        {
            var list = Get(key) as IEnumerable<object>;
            return list == null ? null : list.Select(x => Convert.ToInt32(x, Inv)).ToList();
        }

        internal string JSON
        {
            get
            {
                var stream = new MemoryStream();
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    Write(w, this);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public override string ToString() { return JSON; }

        static void Write(Utf8JsonWriter w, object v)
        {
            if (v == null) w.WriteNullValue();
            else if (v is string s) w.WriteStringValue(s);
            else if (v is bool b) w.WriteBooleanValue(b);
            else if (v is GSData d)
            {
                w.WriteStartObject();
                foreach (var kv in d.BaseData) { w.WritePropertyName(kv.Key); Write(w, kv.Value); }
                w.WriteEndObject();
            }
            else if (v is IEnumerable e)
            {
                w.WriteStartArray();
                foreach (object x in e) Write(w, x);
                w.WriteEndArray();
            }
            else if (v is float || v is double || v is decimal) w.WriteNumberValue(Convert.ToDouble(v, Inv));
            else if (v is IConvertible) w.WriteNumberValue(Convert.ToInt64(v, Inv));
            else w.WriteStringValue(v.ToString());
        }

        /// <summary>Turns parsed JSON into GSData / List&lt;object&gt; / string / bool / long / double.</summary>
        internal static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = FromJson(p.Value);
                    return new GSData(d);
                case JsonValueKind.Array: return e.EnumerateArray().Select(FromJson).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        internal static GSData Parse(string json)
        {
            using (var doc = JsonDocument.Parse(json)) return (GSData)FromJson(doc.RootElement);
        }

        /// <summary>Deep copy, so answers never share objects with the backend's state.</summary>
        internal static object Clone(object v)
        {
            if (v is GSData d) return new GSData(d.BaseData.ToDictionary(kv => kv.Key, kv => Clone(kv.Value)));
            if (v is IEnumerable<object> list && !(v is string)) return list.Select(Clone).ToList();
            return v;
        }

        /// <summary>Builds a GSData from key/value pairs (handlers' answers).</summary>
        internal static GSData Of(params object[] pairs)
        {
            var d = new GSData();
            for (int i = 0; i + 1 < pairs.Length; i += 2) d.BaseData[(string)pairs[i]] = pairs[i + 1];
            return d;
        }
    }

    /// <summary>Session state the game reads before touching the backend.</summary>
    public static class GS
    {
        /// <summary>True after a DeviceAuthenticationRequest succeeded (until GSBackend.Reset).</summary>
        public static bool Authenticated { get { return GSBackend.Authenticated; } }
    }
}
