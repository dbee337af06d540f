// Stand-in for MiniJSON (Calvin Rien / darktable, namespace MiniJSON): Json.Deserialize reads through System.Text.Json into MiniJSON's shapes; Json.Serialize writes them back as MiniJSON does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    /// JSON to plain objects and back, with MiniJSON's shapes: objects become Dictionary&lt;string, object&gt;,
    /// arrays List&lt;object&gt;, integers long, other numbers double, then bool, string and null.
    /// </summary>
    public static class Json
    {
        static readonly JsonReaderOptions s_ReaderOptions = new JsonReaderOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Disallow };
        static readonly JsonSerializerOptions s_TypedOptions = new JsonSerializerOptions { IncludeFields = true, AllowTrailingCommas = true };

        /// <summary>
        /// Parses <paramref name="json"/> into MiniJSON's shapes, or null when it is null, empty or not JSON.
        /// As MiniJSON: only the first value is read (anything after it is ignored), trailing commas are accepted,
        /// and raw control characters inside strings (such as a newline) are kept as they are.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = ParseFirstValue(json)) return ToMiniJson(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        /// <summary>
        /// The game's typed form. When the parsed value already is a <typeparamref name="T"/> (IDictionary, IList, string, long,
        /// object ...) it is returned as is; null for null or invalid JSON. A value of the wrong MiniJSON shape (an array asked
        /// for as IDictionary) throws InvalidCastException, as a cast of the result would. Any other type (a game class or a typed
        /// collection) is handed to System.Text.Json, filling public properties and fields named after the JSON keys.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            var value = Deserialize(json);
            if (value == null) return default(T);
            if (value is T same) return same;
            var type = typeof(T);
            if (type.IsInterface || type == typeof(Dictionary<string, object>) || type == typeof(List<object>)
                || type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
                throw new InvalidCastException("MiniJSON: the JSON is " + value.GetType().Name + ", not " + type.Name);
            return JsonSerializer.Deserialize<T>(Sanitize(json.TrimStart('\uFEFF')), s_TypedOptions);
        }

        /// <summary>Writes an object as JSON the way MiniJSON does (non-ASCII characters as \u escapes); null gives "null".</summary>
        public static string Serialize(object obj)
        {
            var builder = new StringBuilder();
            SerializeValue(obj, builder);
            return builder.ToString();
        }

        // --- reading -----------------------------------------------------------------------

        static JsonDocument ParseFirstValue(string json)
        {
            var bytes = Encoding.UTF8.GetBytes(Sanitize(json.TrimStart('\uFEFF')));
            var reader = new Utf8JsonReader(bytes, s_ReaderOptions);
            return JsonDocument.ParseValue(ref reader);
        }

        /// <summary>Escapes raw control characters inside string literals, which MiniJSON keeps and System.Text.Json refuses.</summary>
        static string Sanitize(string json)
        {
            StringBuilder sb = null;
            bool inString = false, escaped = false;
            for (int i = 0; i < json.Length; i++)
            {
                char c = json[i];
                if (inString)
                {
                    if (escaped) escaped = false;
                    else if (c == '\\') escaped = true;
                    else if (c == '"') inString = false;
                    else if (c < ' ')
                    {
                        if (sb == null) sb = new StringBuilder(json, 0, i, json.Length + 16);
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                        continue;
                    }
                }
                else if (c == '"') inString = true;
                if (sb != null) sb.Append(c);
            }
            return sb == null ? json : sb.ToString();
        }

        static object ToMiniJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) table[p.Name] = ToMiniJson(p.Value);
                    return table;
                case JsonValueKind.Array:
                    var array = new List<object>();
                    foreach (var item in e.EnumerateArray()) array.Add(ToMiniJson(item));
                    return array;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    var raw = e.GetRawText();
                    if (raw.IndexOf('.') < 0 && raw.IndexOf('e') < 0 && raw.IndexOf('E') < 0 && e.TryGetInt64(out var l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        // --- writing (as MiniJSON's Serializer) -----------------------------------------------

        static void SerializeValue(object value, StringBuilder builder)
        {
            IList asList;
            IDictionary asDict;
            string asStr;
            if (value == null) builder.Append("null");
            else if ((asStr = value as string) != null) SerializeString(asStr, builder);
            else if (value is bool) builder.Append((bool)value ? "true" : "false");
            else if ((asList = value as IList) != null) SerializeArray(asList, builder);
            else if ((asDict = value as IDictionary) != null) SerializeObject(asDict, builder);
            else if (value is char) SerializeString(new string((char)value, 1), builder);
            else SerializeOther(value, builder);
        }

        static void SerializeObject(IDictionary obj, StringBuilder builder)
        {
            bool first = true;
            builder.Append('{');
            foreach (object key in obj.Keys)
            {
                if (!first) builder.Append(',');
                SerializeString(key.ToString(), builder);
                builder.Append(':');
                SerializeValue(obj[key], builder);
                first = false;
            }
            builder.Append('}');
        }

        static void SerializeArray(IList array, StringBuilder builder)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in array)
            {
                if (!first) builder.Append(',');
                SerializeValue(item, builder);
                first = false;
            }
            builder.Append(']');
        }

        static void SerializeString(string str, StringBuilder builder)
        {
            builder.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        int codepoint = c;
                        if (codepoint >= 32 && codepoint <= 126) builder.Append(c);
                        else builder.Append("\\u").Append(codepoint.ToString("x4"));
                        break;
                }
            }
            builder.Append('"');
        }

        static void SerializeOther(object value, StringBuilder builder)
        {
            var inv = CultureInfo.InvariantCulture;
            if (value is Enum)
            {
                var number = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), inv);
                builder.Append(((IFormattable)number).ToString(null, inv));
            }
            else if (value is float)
                builder.Append(((float)value).ToString("R", inv));
            else if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort || value is ulong)
                builder.Append(((IFormattable)value).ToString(null, inv));
            else if (value is double || value is decimal)
                builder.Append(Convert.ToDouble(value, inv).ToString("R", inv));
            else
                SerializeString(value.ToString(), builder);
        }
    }
}
