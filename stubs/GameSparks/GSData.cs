// Stand-in for the game-server SDK's core: GS (is the server reachable) and GSData /
// GSRequestData, the key-value data sent to and received from the server (JSON objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameSparks.Core
{
    /// <summary>
    /// In this stub, Available depends only on an environment variable and not on any connection,
    /// unlike the GameSparks SDK, where it tells whether the client is connected to the service.
    /// </summary>
    public static class GS
    {
        // Read on each access: TILES_OFFLINE=1 makes the server unreachable.
        public static bool Available => Environment.GetEnvironmentVariable("TILES_OFFLINE") != "1";
    }

    // Values: string, bool, long/int/double, GSData (objects), lists (List<GSData> or of values).
    public class GSData
    {
        public IDictionary<string, object> BaseData { get; }

        public GSData() : this(new Dictionary<string, object>()) { }

        public GSData(IDictionary<string, object> data)
        {
            BaseData = new Dictionary<string, object>(data);
        }

        protected internal GSData(string json) : this(Parse(json)) { }

        public bool ContainsKey(string key) => BaseData.ContainsKey(key);

        object get(string key) => BaseData.TryGetValue(key, out object v) ? v : null;

        public string GetString(string key) => get(key) as string;

        public double? GetNumber(string key)
        {
            object v = get(key);
            return v is IConvertible c && !(v is string) && !(v is bool) ? c.ToDouble(null) : null;
        }

        public int? GetInt(string key) => (int?)GetNumber(key);

        public long? GetLong(string key) => get(key) is long l ? l : (long?)GetNumber(key);

        public bool? GetBoolean(string key) => get(key) is bool b ? b : null;

        public GSData GetGSData(string key) => get(key) as GSData;

        public List<GSData> GetGSDataList(string key) =>
            (get(key) as IEnumerable)?.Cast<object>().Select(o => o as GSData).ToList();

        public string JSON
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    write(w, this);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case GSData d:
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in d.BaseData) { w.WritePropertyName(kv.Key); write(w, kv.Value); }
                    w.WriteEndObject();
                    break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (object o in list) write(w, o);
                    w.WriteEndArray();
                    break;
                case double dv: w.WriteNumberValue(dv); break;
                case float f: w.WriteNumberValue(f); break;
                default: w.WriteNumberValue(Convert.ToInt64(v)); break;
            }
        }

        static IDictionary<string, object> Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return ((GSData)fromJson(doc.RootElement)).BaseData;
        }

        static object fromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    GSData d = new GSData();
                    foreach (JsonProperty p in e.EnumerateObject()) d.BaseData[p.Name] = fromJson(p.Value);
                    return d;
                case JsonValueKind.Array:
                    List<object> items = e.EnumerateArray().Select(fromJson).ToList();
                    return items.All(o => o is GSData) && items.Count > 0 ? items.Cast<GSData>().ToList() : items;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData() { }
        public GSRequestData(string json) : base(json) { }
        public GSRequestData(GSData data) : base(data.BaseData) { }
        public GSRequestData(IDictionary<string, object> data) : base(data) { }

        public GSRequestData Add(string key, object value) { BaseData[key] = value; return this; }
        public GSRequestData AddNumber(string key, long value) => Add(key, value);
        public GSRequestData AddNumber(string key, int value) => Add(key, (long)value);
        public GSRequestData AddNumber(string key, double value) => Add(key, value);
        public GSRequestData AddString(string key, string value) => Add(key, value);
        public GSRequestData AddBoolean(string key, bool value) => Add(key, value);
        public GSRequestData AddObjectList(string key, List<GSData> value) => Add(key, value);
    }
}
