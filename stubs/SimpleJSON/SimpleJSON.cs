// Replacement of the SimpleJSON library, written from the calls in src/; parsing handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    // A JSON value. A plain JSONNode acts as an empty object that keys can be set on.
    public class JSONNode
    {
        internal OrderedDictionary<string, JSONNode> fields;

        // A missing key gives a node that equals null.
        public virtual JSONNode this[string key]
        {
            get { return fields != null && fields.TryGetValue(key, out JSONNode v) ? v : new JSONMissing(); }
            set { (fields ??= new OrderedDictionary<string, JSONNode>())[key] = value ?? new JSONMissing(); }
        }

        public virtual JSONNode this[int index]
        {
            get { return fields != null && index >= 0 && index < fields.Count ? fields.GetAt(index).Value : new JSONMissing(); }
            set { if (fields != null && index >= 0 && index < fields.Count) fields.SetAt(index, value); }
        }

        public virtual int Count { get { return fields == null ? 0 : fields.Count; } }
        public virtual string Value { get { return ""; } }

        public virtual void Add(string key, JSONNode item) { this[key] = item; }

        /// <summary>
        /// The value goes through AsDouble and is truncated, so "2.7" gives 2 and "1e3" gives 1000.
        /// SimpleJSON parses with int.TryParse instead and gives 0 for any text that is not a plain
        /// integer.
        /// </summary>
        public int AsInt { get { return (int)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }
        public double AsDouble { get { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0; } }
        /// <summary>
        /// Text that is neither true nor false counts as true here only when it reads as a nonzero
        /// number, so "0" and "yes" both give false. SimpleJSON instead gives true for any value
        /// that is not empty.
        /// </summary>
        public bool AsBool { get { return bool.TryParse(Value, out bool b) ? b : AsDouble != 0; } }
        public JSONArray AsArray { get { return this as JSONArray; } }
        public JSONClass AsObject { get { return this as JSONClass; } }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb)
        {
            sb.Append('{');
            if (fields != null)
            {
                bool first = true;
                foreach (KeyValuePair<string, JSONNode> kv in fields)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    sb.Append(Quote(kv.Key)).Append(':');
                    kv.Value.Write(sb);
                }
            }
            sb.Append('}');
        }

        internal static string Quote(string s)
        {
            return "\"" + JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString() + "\"";
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null) return ReferenceEquals(a, null) || a is JSONMissing;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
        public static implicit operator JSONNode(int n) { return new JSONData(n); }
        public static implicit operator JSONNode(float n) { return new JSONData(n); }
        public static implicit operator JSONNode(double n) { return new JSONData(n); }
        public static implicit operator JSONNode(bool b) { return new JSONData(b); }
        public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }
        public static implicit operator int(JSONNode n) { return n == null ? 0 : n.AsInt; }
        public static implicit operator float(JSONNode n) { return n == null ? 0 : n.AsFloat; }
        public static implicit operator double(JSONNode n) { return n == null ? 0 : n.AsDouble; }
        public static implicit operator bool(JSONNode n) { return n != null && n.AsBool; }
    }

    // A missing key (or a JSON null): equals null, reads as empty / 0 / false.
    internal class JSONMissing : JSONNode
    {
        internal override void Write(StringBuilder sb) { sb.Append("null"); }
    }

    // A JSON object; enumerates its key/value pairs in insertion order.
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        public JSONClass() { fields = new OrderedDictionary<string, JSONNode>(); }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return fields.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONMissing(); }
            set { if (index >= 0 && index < list.Count) list[index] = value; else list.Add(value); }
        }

        public override JSONNode this[string key]
        {
            get { return new JSONMissing(); }
            set { list.Add(value); }
        }

        public override int Count { get { return list.Count; } }
        public void Add(JSONNode item) { list.Add(item ?? new JSONMissing()); }
        public override void Add(string key, JSONNode item) { Add(item); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }

        public IEnumerator<JSONNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // A string, number or bool value; numbers and bools are written unquoted.
    public class JSONData : JSONNode
    {
        private readonly string value;
        private readonly bool quoted;

        public JSONData(string s) { value = s ?? ""; quoted = true; }
        public JSONData(int n) { value = n.ToString(CultureInfo.InvariantCulture); }
        public JSONData(float n) { value = n.ToString(CultureInfo.InvariantCulture); }
        public JSONData(double n) { value = n.ToString(CultureInfo.InvariantCulture); }
        public JSONData(bool b) { value = b ? "true" : "false"; }
        internal JSONData(string raw, bool quoted) { value = raw; this.quoted = quoted; }

        public override string Value { get { return value; } }
        public override int Count { get { return 0; } }
        public override JSONNode this[string key] { get { return new JSONMissing(); } set { } }

        internal override void Write(StringBuilder sb) { sb.Append(quoted ? Quote(value) : value); }
    }

    public static class JSON
    {
        // Returns null for text that is not JSON.
        public static JSONNode Parse(string text)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    return From(doc.RootElement);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass o = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) o.Add(p.Name, From(p.Value));
                    return o;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Number: return new JSONData(e.GetRawText(), false);
                case JsonValueKind.True: return new JSONData(true);
                case JsonValueKind.False: return new JSONData(false);
                default: return new JSONMissing();
            }
        }
    }
}
